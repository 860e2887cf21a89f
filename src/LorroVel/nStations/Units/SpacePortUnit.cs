/*
 * Pins the general port unit to the SpacePort unit type and passes the position, path keys and
 * every callback, including the floor-added handler, straight to the GeneralPortUnit base, adding
 * nothing else.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class SpacePortUnit : GeneralPortUnit
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SpacePortUnit(Vector3 destination,
                Vector3 origin,
                List<int> uiPathKeys,
                System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
                System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                System.EventHandler<StateChangeArgs> onChangingState,
                System.EventHandler<StateChangeArgs> onChangedState,
                System.EventHandler onAddedFloor) : base(UnitManager.UnitTypes.SpacePort, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState, onAddedFloor)
        {
        }
    }
}
