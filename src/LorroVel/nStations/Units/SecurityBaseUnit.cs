/*
 * Multi-floor unit for security buildings that forwards its unit type and every callback,
 * including the floor-added handler, and fixes the group to HealthCare with 100 steps, so all
 * floor logic comes from MultiFloorUnit.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class SecurityBaseUnit : MultiFloorUnit
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SecurityBaseUnit(LorroVel.nStations.Controllers.UnitManager.UnitTypes unitType,
                Vector3 destination,
                Vector3 origin,
                List<int> uiPathKeys,
                System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
                System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                System.EventHandler<StateChangeArgs> onChangingState,
                System.EventHandler<StateChangeArgs> onChangedState,
                System.EventHandler onAddedFloor) : base(unitType, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState, onAddedFloor, LorroVel.nStations.Controllers.UnitManager.GroupTypes.HealthCare, 100)
        {
        }
    }
}
