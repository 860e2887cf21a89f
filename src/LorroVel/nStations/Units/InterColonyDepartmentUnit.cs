/*
 * Inter-colony department unit: a DepartmentBaseUnit that fixes both the unit type and the
 * department kind. The unit type, InterColonyDepartment, is the key for its department settings,
 * and the department kind is InterColony. The other constructor arguments are forwarded unchanged,
 * and no members are added.
 */
using LorroVel.nStations.Controllers;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class InterColonyDepartmentUnit : DepartmentBaseUnit
    {
        public InterColonyDepartmentUnit(
            Vector3 destination,
            Vector3 origin,
            System.Collections.Generic.List<int> uiPathKeys,
            System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
            System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
            System.EventHandler<StateChangeArgs> onChangingState,
            System.EventHandler<StateChangeArgs> onChangedState
        ) : base(
                UnitManager.UnitTypes.InterColonyDepartment,
                destination, origin,
                uiPathKeys,
                onRequestGameObject, onRequestGameObjectDestruction,
                onChangingState, onChangedState,
                DepartmentTypes.InterColony
            )
        { }
    }
}
