/*
 * Base for multi-floor education units. The constructor takes the allowed schooling levels for its
 * unit type from the educational settings in DefaultUnitSettings. The unit also keeps a public
 * list of students, and TotalStudents reports its size. The list is public, so callers add and
 * remove students directly.
 */
using LorroVel.nStations.Controllers;
using LorroVel.nStations.Persons;
using System.Collections.Generic;
using UnityEngine;
namespace LorroVel.nStations.Units
{
    public class EducationUnit : MultiFloorUnit
    {
        public List<Human.Schooling> m_AllowedSchooling { get; set; }

        public int TotalStudents { get { return m_Students.Count; } }

        /// <summary>
        /// The list starts empty. TotalStudents reads its Count, so it reports 0 until students are
        /// added.
        /// </summary>
        public List<Human> m_Students = new List<Human>();

        public EducationUnit(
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
                UnitManager.GroupTypes.Education,
                100
            )
        {
            m_AllowedSchooling = DefaultUnitSettings
                .GetInstance()
                .m_EducationalSettings[unitType].m_AllowedSchooling;
        }
    }
}
