/*
 * Health clinic unit: a HealthCareUnit that fixes the unit type to HealthClinic and forwards
 * everything else, including the floor-added handler. Its HealthCare group and the value 100 come
 * from HealthCareUnit, and it adds no members of its own.
 */
using LorroVel.nStations.Controllers;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class HealthClinicUnit : HealthCareUnit
    {
        public HealthClinicUnit(
            Vector3 destination,
            Vector3 origin,
            System.Collections.Generic.List<int> uiPathKeys,
            System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
            System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
            System.EventHandler<StateChangeArgs> onChangingState,
            System.EventHandler<StateChangeArgs> onChangedState,
            System.EventHandler onAddedFloor
        ) : base(
                UnitManager.UnitTypes.HealthClinic,
                destination, origin,
                uiPathKeys,
                onRequestGameObject, onRequestGameObjectDestruction,
                onChangingState, onChangedState,
                onAddedFloor
        ) { }
    }
}
