/*
 * Maintenance department unit: a DepartmentBaseUnit that fixes the unit type to
 * MaintenanceDepartment, which keys its department settings, and the department kind to
 * Maintenance. The placement, UI path keys and four event handlers are forwarded unchanged, and it
 * adds no members.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class MaintenanceDepartmentUnit : DepartmentBaseUnit
    {
        public MaintenanceDepartmentUnit(
            Vector3 destination,
            Vector3 origin,
            System.Collections.Generic.List<int> uiPathKeys,
            System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
            System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
            System.EventHandler<StateChangeArgs> onChangingState,
            System.EventHandler<StateChangeArgs> onChangedState
        ) : base(
                UnitManager.UnitTypes.MaintenanceDepartment,
                destination, origin,
                uiPathKeys,
                onRequestGameObject, onRequestGameObjectDestruction,
                onChangingState, onChangedState,
                DepartmentTypes.Maintenance
            )
        { }
    }
}
