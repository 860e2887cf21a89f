/*
 * A department unit whose constructor fixes the unit type to CommunicationTower and the department
 * type to Communication. It forwards position, path keys and the four event handlers to the
 * department base and adds no behavior of its own.
 */
using System.Collections.Generic;
using UnityEngine;
using LorroVel.nStations.Controllers;

namespace LorroVel.nStations.Units
{
    public class CommunicationTowerUnit : DepartmentBaseUnit
    {
        public CommunicationTowerUnit(Vector3 destination, Vector3 origin, List<int> uiPathKeys,
                        System.EventHandler<RequestGameObjectArgs> onRequestGameObject, System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                        System.EventHandler<StateChangeArgs> onChangingState, System.EventHandler<StateChangeArgs> onChangedState) :
            base(UnitManager.UnitTypes.CommunicationTower, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState,
                 onChangedState, DepartmentTypes.Communication)
        {
        }
    }
}
