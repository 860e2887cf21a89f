/*
 * Pins the extraction unit to the SoilProcessor unit type and passes the position, path keys and
 * every callback unchanged to the ExtractionUnit base; it adds no members.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class SoilProcessorUnit : ExtractionUnit
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SoilProcessorUnit(Vector3 destination,
                Vector3 origin,
                List<int> uiPathKeys,
                System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
                System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                System.EventHandler<StateChangeArgs> onChangingState,
                System.EventHandler<StateChangeArgs> onChangedState) : base(UnitManager.UnitTypes.SoilProcessor, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState)
        {
        }
    }
}
