/*
 * Pins the education unit to the Preschool unit type and passes the position, path keys and every
 * callback, including the floor-added handler, straight to the EducationUnit base; it adds no
 * state or behavior.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class PreschoolUnit : EducationUnit
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PreschoolUnit(Vector3 destination,
                Vector3 origin,
                List<int> uiPathKeys,
                System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
                System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                System.EventHandler<StateChangeArgs> onChangingState,
                System.EventHandler<StateChangeArgs> onChangedState,
                System.EventHandler onAddedFloor) : base(UnitManager.UnitTypes.Preschool, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState, onAddedFloor)
        {
        }
    }
}
