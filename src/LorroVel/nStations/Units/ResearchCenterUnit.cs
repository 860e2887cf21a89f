/*
 * Single-floor unit fixed to the ResearchCenter type; since no group or step count is passed, the
 * SingleFloorUnit defaults apply: the Others group and 100 steps.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class ResearchCenterUnit : SingleFloorUnit
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ResearchCenterUnit(Vector3 destination,
                Vector3 origin,
                List<int> uiPathKeys,
                System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
                System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                System.EventHandler<StateChangeArgs> onChangingState,
                System.EventHandler<StateChangeArgs> onChangedState) : base(UnitManager.UnitTypes.ResearchCenter, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState)
        {
        }
    }
}
