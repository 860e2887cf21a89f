/*
 * Fire station unit: a FireControlBaseUnit whose constructor fixes the unit type to FireStation.
 * The remaining arguments, including the floor-added handler, pass straight through. The group and
 * the value 100 are supplied by FireControlBaseUnit.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class FireStationUnit : FireControlBaseUnit
    {
        public FireStationUnit(
            Vector3 destination,
            Vector3 origin,
            System.Collections.Generic.List<int> uiPathKeys,
            System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
            System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
            System.EventHandler<StateChangeArgs> onChangingState,
            System.EventHandler<StateChangeArgs> onChangedState,
            System.EventHandler onAddedFloor
        ) : base(
                UnitManager.UnitTypes.FireStation,
                destination, origin,
                uiPathKeys,
                onRequestGameObject, onRequestGameObjectDestruction,
                onChangingState, onChangedState,
                onAddedFloor
        ) { }
    }
}
