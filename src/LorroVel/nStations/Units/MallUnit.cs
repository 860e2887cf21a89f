/*
 * Mall unit: a CommerceUnit subclass that fixes the unit type to Mall. It forwards placement, UI
 * path keys, the four event handlers and the floor-added handler unchanged. It adds no state or
 * behavior of its own.
 */
using LorroVel.nStations.Controllers;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class MallUnit : CommerceUnit
    {
        public MallUnit(
            Vector3 destination,
            Vector3 origin,
            System.Collections.Generic.List<int> uiPathKeys,
            System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
            System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
            System.EventHandler<StateChangeArgs> onChangingState,
            System.EventHandler<StateChangeArgs> onChangedState,
            System.EventHandler onAddedFloor
        ) : base(
                UnitManager.UnitTypes.Mall,
                destination, origin,
                uiPathKeys,
                onRequestGameObject, onRequestGameObjectDestruction,
                onChangingState, onChangedState,
                onAddedFloor
        ) { }
    }
}
