/*
 * Pins the extraction unit to the RockExtractor unit type and forwards the position, path keys and
 * every callback unchanged to the ExtractionUnit base; it has no members of its own.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class RockExtractorUnit : ExtractionUnit
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RockExtractorUnit(Vector3 destination,
                Vector3 origin,
                List<int> uiPathKeys,
                System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
                System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                System.EventHandler<StateChangeArgs> onChangingState,
                System.EventHandler<StateChangeArgs> onChangedState) : base(UnitManager.UnitTypes.RockExtractor, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState)
        {
        }
    }
}
