/*
 * Fixes the security base unit to the SecurityStation type and passes the floor-added handler
 * through, so it inherits the HealthCare group, the 100 steps and the multi-floor behavior.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class SecurityStationUnit : SecurityBaseUnit
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SecurityStationUnit(Vector3 destination,
                Vector3 origin,
                List<int> uiPathKeys,
                System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
                System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                System.EventHandler<StateChangeArgs> onChangingState,
                System.EventHandler<StateChangeArgs> onChangedState,
                System.EventHandler onAddedFloor) : base(UnitManager.UnitTypes.SecurityStation, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState, onAddedFloor)
        {
        }
    }
}
