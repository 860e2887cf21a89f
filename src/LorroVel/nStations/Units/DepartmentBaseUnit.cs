/*
 * Base for single-floor department units. The constructor stores the department kind it is given
 * and looks up the department settings for the unit type in the shared DefaultUnitSettings
 * instance. m_AjustedDepartment scales the boost in those settings by the operating factor.
 * Subclasses fix both the unit type and the matching department kind.
 */
using LorroVel.nStations.Controllers;
using UnityEngine;
using static LorroVel.nStations.Units.DefaultUnitSettings;

namespace LorroVel.nStations.Units
{
    public class DepartmentBaseUnit : SingleFloorUnit
    {
        public enum DepartmentTypes
        {
            Maintenance,
            InterColony,
            Communication,
            MarketPlace
        }
        public DepartmentTypes m_DepartmentType { get; set; }
        public DepartmentSettings m_DepartmentSettings { get; set; }
        public int m_AjustedDepartment
        {
            get
            {
                // The result is rounded to the nearest integer. For example, a boost of 10 at an
                // operating factor of 0.64 gives 6.4, which rounds to 6.
                return Mathf.RoundToInt(m_DepartmentSettings.m_Boost * m_OpFactor);
            }
        }

        public DepartmentBaseUnit(
            UnitManager.UnitTypes unitType,
            Vector3 destination,
            Vector3 origin,
            System.Collections.Generic.List<int> uiPathKeys,
            System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
            System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
            System.EventHandler<StateChangeArgs> onChangingState,
            System.EventHandler<StateChangeArgs> onChangedState,
            DepartmentTypes departmentType
        ) : base(
                unitType,
                destination, origin,
                uiPathKeys,
                onRequestGameObject, onRequestGameObjectDestruction,
                onChangingState, onChangedState,
                UnitManager.GroupTypes.Department,
                100
            )
        {
            m_DepartmentType = departmentType;
            // The unit type is the key for this lookup; the department kind plays no part in it.
            m_DepartmentSettings = GetInstance().m_DepartmentSettings[unitType];
        }
    }
}
