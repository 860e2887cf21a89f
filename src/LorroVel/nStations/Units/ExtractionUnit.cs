/*
 * Single-floor extraction unit. On construction it copies the resource kind and the maximum yield
 * for its unit type out of the extractor settings. ExtractionCapacity and DoExtraction both scale
 * that maximum by the operating factor and round to an integer, so for the same factor they return
 * the same number.
 */
using LorroVel.nStations.Controllers;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class ExtractionUnit : SingleFloorUnit
    {
        public ColonyResources m_ResourceType;

        public int m_MaxExtraction;

        /// <summary>
        /// For example, a maximum of 50 at an operating factor of 0.5 gives 25.
        /// </summary>
        public int ExtractionCapacity{ get { return Mathf.RoundToInt(m_MaxExtraction * m_OpFactor); } }

        public ExtractionUnit(UnitManager.UnitTypes unitType,
            Vector3 destination,
            Vector3 origin,
            System.Collections.Generic.List<int> uiPathKeys,
            System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
            System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
            System.EventHandler<StateChangeArgs> onChangingState,
            System.EventHandler<StateChangeArgs> onChangedState
        ) : base(
                unitType,
                destination, origin,
                uiPathKeys,
                onRequestGameObject, onRequestGameObjectDestruction,
                onChangingState, onChangedState,
                UnitManager.GroupTypes.Extraction,
                100
            )
        {
            m_ResourceType = DefaultUnitSettings.GetInstance().m_ExtractorSettings[unitType].m_Resource;
            m_MaxExtraction = DefaultUnitSettings.GetInstance().m_ExtractorSettings[unitType].m_MaxResource;
        }

        /// <summary>
        /// This changes no state; it only reports the yield for the current operating factor.
        /// </summary>
        public int DoExtraction()
        {
            return Mathf.RoundToInt(m_MaxExtraction * m_OpFactor);
        }
    }
}
