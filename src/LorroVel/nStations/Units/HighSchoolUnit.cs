/*
 * High school unit: an EducationUnit that fixes the unit type to HighSchool. Its allowed schooling
 * levels are therefore read from the HighSchool entry of the educational settings. Placement, UI
 * path keys and all handlers are passed through unchanged.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class HighSchoolUnit : EducationUnit
    {
        public HighSchoolUnit(
            Vector3 destination,
            Vector3 origin,
            System.Collections.Generic.List<int> uiPathKeys,
            System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
            System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
            System.EventHandler<StateChangeArgs> onChangingState,
            System.EventHandler<StateChangeArgs> onChangedState,
            System.EventHandler onAddedFloor
        ) : base(
                UnitManager.UnitTypes.HighSchool,
                destination, origin,
                uiPathKeys,
                onRequestGameObject, onRequestGameObjectDestruction,
                onChangingState, onChangedState,
                onAddedFloor
        ) { }
    }
}
