/*
 * Defines a mission as a set of growth targets and tracks progress toward them. Start records a
 * snapshot of population, money and unit counts from the managers, then Update compares current
 * counts against that snapshot, so each target asks for a gain, not a total. Each goal entry gets
 * an AchievedTarget row at a sequential slot, and Start and Update must visit the entries in the
 * same order for the slots to match. The static m_Missions table lists the missions keyed by the
 * trophy that unlocks them, and MissionsManager takes its queue from it.
 */
using LorroVel.nStations.Controllers;
using LorroVel.nStations.Localization;
using static LorroVel.nStations.Localization.LocalizationData.Message;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Achievements
{
    [Serializable]
    public class Mission
    {
        /// <summary>
        /// Mission identifiers; None (-1) is not used by any mission in the m_Missions catalogue,
        /// and MissionsManager matches saved missions against m_Id values of this type.
        /// </summary>
        public enum Ids
        {
            None = -1,
            TutorialMission = 0,
            FirstStructures = 1,
            APlaceToLive = 2,
            GrowUp = 3
        };

        /// <summary>
        /// One progress row of a mission: a localized label plus a current/target count, refreshed
        /// by Mission.Update through its slot index.
        /// </summary>
        [Serializable]
        public class AchievedTarget
        {
            public AchievedTarget(Messages idLocalization) => m_IdLocalization = idLocalization;
            public Messages m_IdLocalization { get; set; }
            public string m_Message { get; set; }
            public bool m_Achieved { get; set; }
            /// <summary>
            /// Set by MissionsManager.UpdateMission the first time it sees the row achieved, so its
            /// all-rows check and animation run once per row.
            /// </summary>
            public bool achievedFlag = false;
            /// <summary>
            /// Clamps progress so overshooting reads as complete: current 7 with target 5 gives the
            /// text ending "5/5" and sets m_Achieved. m_Achieved is never cleared here, so a row
            /// stays achieved if the count later drops; a count below zero is not clamped and is
            /// printed as it is.
            /// </summary>
            public void Update(int current, int target)
            {
                if (current > target) current = target;
                if (current == target) m_Achieved = true;
                m_Message = LocalizationData.GetInstance().GetMessage(m_IdLocalization, false).Text + " " + current + "/" + target;
            }
        }

        /// <summary>
        /// Serves twice per mission: as m_Goal it holds the amounts to gain, as m_InitialState the
        /// amounts counted when the mission starts. Each setter returns this so goal entries can be
        /// chained.
        /// </summary>
        [Serializable]
        public class RequerimentsAndStates
        {
            public int m_Population;
            public int m_Units;
            public int m_Money;

            public Dictionary<UnitManager.UnitTypes, int> m_UnitQtByType = new Dictionary<UnitManager.UnitTypes, int>();
            public Dictionary<UnitManager.GroupTypes, int> m_UnitQtByGroup = new Dictionary<UnitManager.GroupTypes, int>();

            public RequerimentsAndStates SetMoney(int money)
            {
                m_Money = money;
                return this;
            }

            public RequerimentsAndStates SetPopulation(int population)
            {
                m_Population = population;
                return this;
            }

            public RequerimentsAndStates SetUnitQt(int qt)
            {
                m_Units = qt;
                return this;
            }

            /// <summary>
            /// Adding or overwriting keeps a repeated type from throwing; the last value set for a
            /// type wins.
            /// </summary>
            public RequerimentsAndStates SetUnitQt(UnitManager.UnitTypes unitType, int qt)
            {
                
                if(!m_UnitQtByType.ContainsKey(unitType)) m_UnitQtByType.Add(unitType, qt);
                else m_UnitQtByType[unitType] = qt;
                return this;
            }

            public RequerimentsAndStates SetUnitQt(UnitManager.GroupTypes grpType, int qt)
            {

                if (!m_UnitQtByGroup.ContainsKey(grpType)) m_UnitQtByGroup.Add(grpType, qt);
                else m_UnitQtByGroup[grpType] = qt;
                return this;
            }
        }

        public int m_Reward;
        public Ids m_Id;
        public Trophy.Ids m_Requirement;
        public bool m_Started;

        public RequerimentsAndStates m_InitialState = new RequerimentsAndStates();
        public RequerimentsAndStates m_Goal = new RequerimentsAndStates();
        /// <summary>
        /// Keys are consecutive slots from 0, given by Start in the order population, money, unit
        /// types, unit groups; Update and MissionsManager read rows by the same index.
        /// </summary>
        public Dictionary<int, AchievedTarget> m_AchievedTargets = new Dictionary<int, AchievedTarget>();
        private static Dictionary<Trophy.Ids, List<Mission>> missions;

        public Mission(Ids id, Trophy.Ids requirements)
        {
            m_Started = false;
            IsFinished = false;
            m_Id = id;
        }

        public Mission SetReward(int reward)
        {
            m_Reward = reward;
            return this;
        }

        public bool IsFinished { get; set; }

        /// <summary>
        /// Builds one AchievedTarget per goal entry and snapshots the current counts, so progress
        /// is measured as growth from this moment. It uses Dictionary.Add on m_AchievedTargets and
        /// m_InitialState, so calling Start a second time on the same object throws on the
        /// duplicate keys.
        /// </summary>
        public void Start(GameManager gameManager, UnitManager unitManager, PopulationManager populationManager)
        {
            int idx = 0;
            
            if (m_Goal.m_Population > 0)
            {
                m_AchievedTargets.Add(idx, new AchievedTarget(Messages.Mission_PopulationIncrease));
                idx++;
                m_InitialState.m_Population = populationManager.m_TotalPopulation;
            }

            if (m_Goal.m_Money > 0)
            {
                m_AchievedTargets.Add(idx, new AchievedTarget(Messages.Mission_MoneyIncrease));
                idx++;
                m_InitialState.m_Money = gameManager.m_Money;
            }

            foreach (var item in m_Goal.m_UnitQtByType)
            {
                // The message id is the unit type's enum value plus 1001, so a type with value 3
                // reads message 1004; the Messages enum needs a matching entry for every type used
                // in a goal.
                m_AchievedTargets.Add(idx, new AchievedTarget((Messages)(((int)item.Key) + 1001)));
                idx++;
                // A type with no entry in unitManager.m_Units counts as 0 at start.
                m_InitialState.m_UnitQtByType.Add(item.Key, unitManager.m_Units.ContainsKey(item.Key) ? unitManager.m_Units[item.Key].Count : 0);
            }

            foreach (var item in m_Goal.m_UnitQtByGroup)
            {
                // Group messages use another offset: enum value minus 1 plus 2100, so a group with
                // value 2 reads message 2101.
                m_AchievedTargets.Add(idx, new AchievedTarget((Messages)(((int)item.Key) - 1 + 2100)));
                idx++;
                m_InitialState.m_UnitQtByGroup.Add(item.Key, unitManager.m_UnitGroups.ContainsKey(item.Key) ? unitManager.m_UnitGroups[item.Key].Count : 0);
            }


            m_Started = true;
            // Fills the row messages at once so the panel has text before the next timed update.
            Update(gameManager, unitManager, populationManager);
        }

        /// <summary>
        /// Walks the goal in the same order as Start, so each idx lands on the row Start made for
        /// that entry; the same unchanged dictionaries enumerate in the same order. A target passes
        /// when the gain since start reaches the goal, e.g. a population goal of 5000 from a start
        /// of 1200 passes at 6200; any target still short keeps IsFinished false.
        /// </summary>
        public void Update(GameManager gameManager, UnitManager unitManager, PopulationManager populationManager)
        {
            // Before Start there are no rows to index, so nothing is measured.
            if (m_Started == false) return;
            bool allTargetsReached = true;
            int idx = 0;

            if (m_Goal.m_Population > 0)
            {
                m_AchievedTargets[idx].Update((populationManager.m_TotalPopulation - m_InitialState.m_Population), m_Goal.m_Population);
                idx++;
                if (populationManager.m_TotalPopulation - m_InitialState.m_Population < m_Goal.m_Population) allTargetsReached = false;
            }

            if (m_Goal.m_Money > 0)
            {
                m_AchievedTargets[idx].Update((gameManager.m_Money - m_InitialState.m_Money), m_Goal.m_Money);
                idx++;
                if (gameManager.m_Money - m_InitialState.m_Money < m_Goal.m_Money) allTargetsReached = false;
            }

            foreach (var item in m_Goal.m_UnitQtByType)
            {
                // A type missing from the unit manager counts as no gain, and the target is
                // treated as not reached.
                if (unitManager.m_Units.ContainsKey(item.Key) == false)
                {
                    m_AchievedTargets[idx].Update(0, m_Goal.m_UnitQtByType[item.Key]);
                    allTargetsReached = false;
                }
                else
                {
                    m_AchievedTargets[idx].Update((unitManager.m_Units[item.Key].Count - m_InitialState.m_UnitQtByType[item.Key]), m_Goal.m_UnitQtByType[item.Key]);
                    if (unitManager.m_Units[item.Key].Count - m_InitialState.m_UnitQtByType[item.Key] < m_Goal.m_UnitQtByType[item.Key]) allTargetsReached = false;
                }
                idx++;
            }

            foreach (var item in m_Goal.m_UnitQtByGroup)
            {
                if (unitManager.m_UnitGroups.ContainsKey(item.Key) == false)
                {
                    m_AchievedTargets[idx].Update(0, m_Goal.m_UnitQtByGroup[item.Key]);
                    allTargetsReached = false;
                }
                else
                {
                    m_AchievedTargets[idx].Update((unitManager.m_UnitGroups[item.Key].Count - m_InitialState.m_UnitQtByGroup[item.Key]), m_Goal.m_UnitQtByGroup[item.Key]);
                    if (unitManager.m_UnitGroups[item.Key].Count - m_InitialState.m_UnitQtByGroup[item.Key] < m_Goal.m_UnitQtByGroup[item.Key]) allTargetsReached = false;
                }
                idx++;
            }

            // Recomputed on each call, so IsFinished goes back to false if counts fall below a
            // goal.
            IsFinished = allTargetsReached;
        }

        /// <summary>
        /// Built anew on each read, so each scene's manager gets missions of its own to start
        /// and to remove keys from.
        /// </summary>
        public static Dictionary<Trophy.Ids, List<Mission>> m_Missions
        {
            // Missions are keyed by the trophy id that unlocks them; a key holding several
            // missions has them queued in list order.
            get
            {
                {
                    missions = new Dictionary<Trophy.Ids, List<Mission>>();

                    Mission firstMission = new Mission(Ids.TutorialMission, Trophy.Ids.None);
                    // SetReward returns the Mission, but after .m_Goal the chain continues on the
                    // goal object, so the reward has to be set first.
                    firstMission
                        .SetReward(5)
                        .m_Goal.SetUnitQt(UnitManager.UnitTypes.Ground, 2)
                        .SetUnitQt(UnitManager.UnitTypes.WaterTower, 1)
                        .SetUnitQt(UnitManager.UnitTypes.WindPowerPlant, 1);
                    // Filed under Trophy.Ids.None, so it unlocks at the first UnLock(None) call.
                    missions.Add(Trophy.Ids.None, new List<Mission> { firstMission });

                    Mission secondMission = new Mission(Ids.FirstStructures, Trophy.Ids.MyFirstGround);
                    secondMission
                        .SetReward(10)
                        .m_Goal.SetUnitQt(UnitManager.UnitTypes.Administration, 1)
                        .SetUnitQt(UnitManager.UnitTypes.Apartments, 1);
                    missions.Add(Trophy.Ids.MyFirstGround, new List<Mission> { secondMission });

                    // Its goal has four targets, population first and then the three groups; it is
                    // filed with fourthMission under ImAlive and is queued ahead of it.
                    Mission thirdMission = new Mission(Ids.APlaceToLive, Trophy.Ids.ImAlive);
                    thirdMission
                        .SetReward(100)
                        .m_Goal.SetUnitQt(UnitManager.GroupTypes.Liveable, 2)
                        .SetUnitQt(UnitManager.GroupTypes.Joy, 1)
                        .SetUnitQt(UnitManager.GroupTypes.Education, 3)
                        .SetPopulation(5000);


                    Mission fourthMission = new Mission(Ids.GrowUp, Trophy.Ids.ImAlive);
                    fourthMission
                        .SetReward(100)
                        .m_Goal.SetPopulation(10000)
                        .SetUnitQt(UnitManager.GroupTypes.Joy, 2)
                        .SetUnitQt(UnitManager.GroupTypes.Extraction, 10)
                        .SetUnitQt(UnitManager.GroupTypes.Power, 5);

                    missions.Add(Trophy.Ids.ImAlive, new List<Mission> { thirdMission, fourthMission });
                }

                return missions;
            }
        }

        /// <summary>
        /// The hash follows the mission id, so two Mission objects built from the same catalogue
        /// entry hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return m_Id.GetHashCode();
        }

        public override string ToString()
        {
            return m_Id.ToString();
        }
    }
}
