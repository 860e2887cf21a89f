/*
 * Turns a single-floor unit into a power source in the Power group with 100 steps. The base output
 * for the unit type is read once from the power production settings, and each production cycle
 * reports that output scaled by the operation factor.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class PowerPlantUnit : SingleFloorUnit
    {
        /// <summary>
        /// Base output for this unit type, before the operation factor is applied.
        /// </summary>
        int m_ProducedPower;

        /// <summary>
        /// Constructor
        /// </summary>
        public PowerPlantUnit(LorroVel.nStations.Controllers.UnitManager.UnitTypes unitType,
                Vector3 destination,
                Vector3 origin,
                List<int> uiPathKeys,
                System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
                System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                System.EventHandler<StateChangeArgs> onChangingState,
                System.EventHandler<StateChangeArgs> onChangedState) : base(unitType, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState, LorroVel.nStations.Controllers.UnitManager.GroupTypes.Power, 100)
        {
            m_ProducedPower = DefaultUnitSettings.GetInstance().m_PowerProductionSettings[unitType];
        }

        /// <summary>
        /// Output times m_OpFactor, rounded; e.g. 200 at a factor of 0.75 gives 150.
        /// </summary>
        public int m_PowerCapacity { get => Mathf.RoundToInt(m_ProducedPower * m_OpFactor); }

        /// <summary>
        /// Returns the power produced in a cycle, proportional to the operation factor.
        /// </summary>
        public int DoPowerProduction()
        {
            // The value is recomputed on every call, so a change to the operation factor shows up
            // in the next cycle.
            return m_PowerCapacity;
        }
    }
}
