/*
 * Pins the joy unit to the RecreationPark unit type and hands the position, path keys and state
 * and object callbacks unchanged to the JoyUnit base, adding nothing else.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class RecreationParkUnit : JoyUnit
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RecreationParkUnit(Vector3 destination,
                Vector3 origin,
                List<int> uiPathKeys,
                System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
                System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                System.EventHandler<StateChangeArgs> onChangingState,
                System.EventHandler<StateChangeArgs> onChangedState) : base(UnitManager.UnitTypes.RecreationPark, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState)
        {
        }
    }
}
