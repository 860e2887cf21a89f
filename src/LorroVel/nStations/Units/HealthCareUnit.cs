/*
 * Multi-floor base for health-care units. It holds no state and only forwards the given unit type,
 * placement, UI path keys, event handlers and floor-added handler to MultiFloorUnit. The group is
 * fixed to HealthCare, with 100 as the final argument. Subclasses choose the unit type.
 */
using LorroVel.nStations.Controllers;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class HealthCareUnit : MultiFloorUnit
    {
        public HealthCareUnit(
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
