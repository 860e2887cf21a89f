/*
 * Multi-floor base for fire-control units. It adds no state or behavior of its own. It only
 * forwards the given unit type, placement, UI path keys and event handlers to MultiFloorUnit,
 * together with a fixed HealthCare group and the value 100.
 */
using LorroVel.nStations.Controllers;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class FireControlBaseUnit : MultiFloorUnit
    {
        public FireControlBaseUnit(
            UnitManager.UnitTypes unitType,
            Vector3 destination,
            Vector3 origin,
            System.Collections.Generic.List<int> uiPathKeys,
            System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
            System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
            System.EventHandler<StateChangeArgs> onChangingState,
            System.EventHandler<StateChangeArgs> onChangedState,
            System.EventHandler onAddedFloor
        ) : base(
                unitType,
                destination, origin,
                uiPathKeys,
                onRequestGameObject, onRequestGameObjectDestruction,
                onChangingState, onChangedState,
                onAddedFloor,
                UnitManager.GroupTypes.HealthCare,
                100
            )
        { }
    }
}
