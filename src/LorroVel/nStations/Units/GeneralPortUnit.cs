/*
 * Multi-floor port unit that periodically adds workers to the population. Its port settings are
 * looked up by unit type at construction. The derived properties scale transport quality and
 * capacity up, and cycle length down, by the operating factor and by m_AjustedConsumeAndCost. Each
 * call to HandleTransportation counts as one frame. In the Idle state, once a full cycle has
 * passed, it resets the count and asks the PopulationManager to create m_BroughtPeople workers.
 */
using UnityEngine;
using LorroVel.nStations.Controllers;

namespace LorroVel.nStations.Units
{
    public class GeneralPortUnit : MultiFloorUnit
    {
        public enum PortStates
        {
            Idle,
            Landing,
            People,
            TakeOff
        }
        private DefaultUnitSettings.PortSettings m_PortSettings { get; set; }
        public int m_TransportPoints
        {
            get
            {
                return Mathf.RoundToInt(m_PortSettings.m_TranspQuality * m_OpFactor * m_AjustedConsumeAndCost);
            }
        }
        public int m_BroughtPeople
        {
            get
            {
                // For example, a capacity of 20 with an operating factor of 0.5 and
                // m_AjustedConsumeAndCost of 1.5 gives 15 people per cycle.
                return Mathf.RoundToInt(m_PortSettings.m_Capacity * m_OpFactor * m_AjustedConsumeAndCost);
            }
        }
        public int m_FramesPerAction
        {
            get
            {
                // Dividing shortens cycles as the factor rises. A cycle length of 300 with a
                // factor of 1.5 gives 200 frames between arrivals.
                return Mathf.RoundToInt(m_PortSettings.m_CycleLength / m_AjustedConsumeAndCost);
            }
        }

        /// <summary>
        /// Counts the frames since the last arrival; it starts at 0.
        /// </summary>
        private int m_FramesLastAct;
        /// <summary>
        /// Defaults to Idle, the first enum member.
        /// </summary>
        private PortStates m_CurrentTranspState;

        public GeneralPortUnit(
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
                destination,
                origin,
                uiPathKeys,
                onRequestGameObject,
                onRequestGameObjectDestruction,
                onChangingState,
                onChangedState,
                onAddedFloor,
                UnitManager.GroupTypes.Ports,
                100
            )
        {
            m_PortSettings = DefaultUnitSettings
                .GetInstance()
                .m_PortSettings[unitType];
        }

        public void HandleTransportation(UnitManager unitManager, PopulationManager populationManager)
        {
            switch (this.m_CurrentTranspState)
            {
                case PortStates.Idle:
                    m_FramesLastAct++;
                    // Uses >= so that a cycle which shrinks below the current count still fires on
                    // the next call instead of being missed.
                    if (m_FramesLastAct >= m_FramesPerAction)
                    {
                        m_FramesLastAct = 0;
                        BringPeople(unitManager, populationManager, m_BroughtPeople);
                    }
                    break;

                case PortStates.Landing:
                    break;

                case PortStates.People:
                    break;

                case PortStates.TakeOff:
                    break;
            }
        }

        private void BringPeople(UnitManager unitManager, PopulationManager populationManager, int numOfPeople)
        {
            populationManager.CreateWorkers(numOfPeople);
        }
    }
}
