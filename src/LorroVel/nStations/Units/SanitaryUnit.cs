/*
 * Single-floor unit in the Sanitary group with 100 steps that records which sanitary job it does
 * and derives a capacity that grows with its level.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class SanitaryUnit : SingleFloorUnit
    {
        /// <summary>
        /// Reflect what each sanitary facility does.
        /// </summary>
        public enum SanitaryTypes
        {
            /// <summary>
            /// The members have no explicit values, so Sewer, Trash and Recycle are 0, 1 and 2.
            /// </summary>
            Sewer,
            Trash,
            Recycle
        }

        /// <summary>
        /// Set from the constructor argument; SewerProcessorUnit, for instance, passes Sewer.
        /// </summary>
        public SanitaryTypes m_SanitaryType { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public SanitaryUnit(LorroVel.nStations.Controllers.UnitManager.UnitTypes unitType,
                Vector3 destination,
                Vector3 origin,
                List<int> uiPathKeys,
                SanitaryTypes sanitaryType,
                System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
                System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                System.EventHandler<StateChangeArgs> onChangingState,
                System.EventHandler<StateChangeArgs> onChangedState) : base(unitType, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState, LorroVel.nStations.Controllers.UnitManager.GroupTypes.Sanitary, 100)
        {
            m_SanitaryType = sanitaryType;
        }

        /// <summary>
        /// Capacity is read from the multi-floor capacity settings for the type; level 1 keeps it
        /// whole, and any other level scales it by level / 2, so 100 stays 100 at level 2 and
        /// becomes 150 at level 3 and 200 at level 4.
        /// </summary>
        public int AjustedCapacity { get => Mathf.RoundToInt(DefaultUnitSettings.GetInstance().m_MultiFloorCapacitySettings[m_UnitType].m_Capacity * (m_Level == 1 ? 1f : m_Level / 2f)); }
    }
}
