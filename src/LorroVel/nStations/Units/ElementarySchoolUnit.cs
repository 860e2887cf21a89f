/*
 * Elementary school unit: a thin EducationUnit subclass that fixes the unit type to
 * ElementarySchool. Every other constructor argument is passed through unchanged, so its allowed
 * schooling levels come from the ElementarySchool entry of the educational settings.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class ElementarySchoolUnit : EducationUnit
    {
        public ElementarySchoolUnit(
            Vector3 destination,
            Vector3 origin,
            System.Collections.Generic.List<int> uiPathKeys,
            System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
            System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
            System.EventHandler<StateChangeArgs> onChangingState,
            System.EventHandler<StateChangeArgs> onChangedState,
            System.EventHandler onAddedFloor
        ) : base(
                UnitManager.UnitTypes.ElementarySchool,
                destination, origin,
                uiPathKeys,
                onRequestGameObject, onRequestGameObjectDestruction,
                onChangingState, onChangedState,
                onAddedFloor
        ) { }
    }
}
