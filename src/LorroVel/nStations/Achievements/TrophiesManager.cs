/*
 * Keeps trophies split into unachieved and achieved-by-type, checks the unachieved ones on a
 * half-second timer and passes every newly earned trophy to MissionsManager so the missions filed
 * under it unlock. Saved trophy ids are moved over in Start and handed on the same way, so
 * missions tied to them unlock on load.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Achievements
{
    public class TrophiesManager : MonoBehaviour
    {
        UnitManager m_UnitManager;
        PopulationManager m_PopulationManager;
        GameManager m_GameManager;
        MissionsManager m_MissionsManager;


        [HideInInspector]
        public Dictionary<Trophy.Types, List<Trophy>> m_Achieved;
        [HideInInspector]
        public List<Trophy> m_Unachieved;

        public event System.EventHandler<Trophy> OnNewTrophyAchieved;

        private void Awake()
        {
            m_UnitManager = GetComponentInParent<UnitManager>();
            m_PopulationManager = GetComponentInParent<PopulationManager>();
            m_GameManager = GetComponentInParent<GameManager>();
            m_MissionsManager = GetComponentInParent<MissionsManager>();

            m_Unachieved = new List<Trophy>();
            m_Unachieved.AddRange(Trophy.m_Trophies);

            m_Achieved = new Dictionary<Trophy.Types, List<Trophy>>();
            foreach (Trophy.Types type in System.Enum.GetValues(typeof(Trophy.Types)))
            {
                m_Achieved.Add(type, new List<Trophy>());
            } 

        }

        /// <summary>
        /// Restores saved trophies and unlocks their missions; Unity runs Start after Awake, so
        /// MissionsManager already holds its locked table.
        /// </summary>
        private void Start()
        {
            List<Trophy> trophiesAchieved = new List<Trophy>();
            if (DataManagement.GameData.m_CurrentData != null && DataManagement.GameData.m_CurrentData.m_Trophies.Count > 0)
            {
                foreach (var achievedId in DataManagement.GameData.m_CurrentData.m_Trophies)
                {
                    trophiesAchieved.Add(MoveTrophy(achievedId));
                }

                // If MissionsManager.Awake already unlocked None, that key is gone and this call
                // does nothing.
                m_MissionsManager.UnLock(Trophy.Ids.None);
                m_MissionsManager.HandleNewTrophies(trophiesAchieved);
            }
        }

        float m_TimeToUpdate = 0.5f;
        float m_AccumulatedTime = 0;

        /// <summary>
        /// The removal inside the foreach is followed at once by return, so the enumeration never
        /// continues over the changed list. Returns null when the id is not in m_Unachieved, e.g.
        /// an id saved twice.
        /// </summary>
        private Trophy MoveTrophy(Trophy.Ids id)
        {
            foreach (var trophy in m_Unachieved)
            {
                if (trophy.m_Id == id)
                {
                    m_Achieved[trophy.m_TrophyType].Add(trophy);
                    m_Unachieved.Remove(trophy);
                    return trophy;
                }

            }
            return null;
        }

        private void Update()
        {
            m_AccumulatedTime += Time.deltaTime;

            if (m_AccumulatedTime > m_TimeToUpdate)
            {
                m_AccumulatedTime = 0;
                HandleTrophies();
            }
        }

        /// <summary>
        /// Passing trophies are collected first and moved afterwards, because MoveTrophy removes
        /// from m_Unachieved and that list cannot change while it is being enumerated.
        /// </summary>
        public void HandleTrophies()
        {
            List<Trophy> newestAchieveds = new List<Trophy>();
            foreach (var trophy in m_Unachieved)
            {
                if (trophy.Verify(m_UnitManager, m_PopulationManager))
                {
                    newestAchieveds.Add(trophy);
                }
            }

            foreach (var newBie in newestAchieveds)
            {
                MoveTrophy(newBie.m_Id);
                OnNewTrophyAchieved?.Invoke(this, newBie);
            }

            // Called even for an empty batch, which unlocks nothing.
            m_MissionsManager.HandleNewTrophies(newestAchieveds);
        }
    }
}
