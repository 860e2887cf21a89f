/*
 * Runs the mission queue for a scene and keeps its on-screen panel in step. Awake collects the
 * other managers from the parent hierarchy, takes a fresh locked-mission table and releases the
 * missions filed under Trophy.Ids.None; Start then applies the saved completed, dismissed and
 * current missions. Trophies reported through HandleNewTrophies move missions from
 * m_LockedMissions to m_UnlockedMissions, and Update, on a half-second timer, measures the current
 * mission, retires it on completion with OnMissionCompleted and starts the next queued one. Only
 * one mission is tracked at a time, and each of its targets owns one arrow and text row of the
 * panel.
 */
using LorroVel.nStations.Controllers;
using LorroVel.nStations.DataManagement;
using LorroVel.nStations.FrameWork;
using static LorroVel.nStations.Localization.LocalizationData;
using static LorroVel.nStations.Localization.LocalizationData.Message;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace LorroVel.nStations.Achievements
{
    public class MissionsManager : MonoBehaviour
    {
        /// <summary>
        /// The one mission being tracked; null between missions, until Update takes the next one
        /// from m_UnlockedMissions.
        /// </summary>
        public Mission m_Current { get; set; }
        [HideInInspector]
        public UnitManager m_UnitManager;
        [HideInInspector]
        public PopulationManager m_PopulationManager;
        [HideInInspector]
        public GameManager m_GameManager;
        [HideInInspector]
        public GameData m_GameData;
        [HideInInspector]
        public TrophiesManager m_TrophiesManager;
        [HideInInspector]
        public Dictionary<Trophy.Ids, List<Mission>> m_LockedMissions = new Dictionary<Trophy.Ids, List<Mission>>();
        [HideInInspector]
        public List<Mission> m_UnlockedMissions = new List<Mission>();
        [HideInInspector]
        public List<Mission> m_DismissedMissions = new List<Mission>();
        [HideInInspector]
        public List<Mission> m_CompletedMissions = new List<Mission>();
        public event System.EventHandler<Mission> OnMissionCompleted;

        /// <summary>
        /// Panel row count; ShowMission and UpdateMission index m_Arrows and m_Text by target slot,
        /// so a mission may have at most this many targets, and the largest goals in
        /// Mission.m_Missions have four.
        /// </summary>
        private const int MAX_NUM_REQUERIMENTS = 4;
        public GameObject m_MissionPanel;
        public GameObject[] m_Arrows = new GameObject[MAX_NUM_REQUERIMENTS];
        public GameObject[] m_Text = new GameObject[MAX_NUM_REQUERIMENTS];
        public ScaleFromZeroTrigger sZT_Missions;
        public ScaleFromZeroTrigger sZT_Trophy;


        /// <summary>
        /// Time of Awake; the trophy and mission animations are held back during the first second
        /// after it.
        /// </summary>
        float inittime;
        
        private void Awake()
        {
            m_UnitManager = GetComponentInParent<UnitManager>();
            m_PopulationManager = GetComponentInParent<PopulationManager>();
            m_GameManager = GetComponentInParent<GameManager>();
            m_TrophiesManager = GetComponentInParent<TrophiesManager>();
            // A new mission table for this scene; unlocking removes entries from it.
            m_LockedMissions = Mission.m_Missions;
            // m_GameData is assigned only after this call, so the save is not consulted here and
            // every None mission goes to the unlocked queue; Start then moves the saved completed
            // and dismissed ones out.
            UnLock(Trophy.Ids.None);
            m_Current = null;
            m_GameData = GameData.m_CurrentData;
            inittime = Time.time;
        }

        private void Start()
        {
            if (m_GameData != null)
            {
                if(m_GameData.m_CompletedMissions.Count > 0)
                {
                    // Saved ids are matched against the unlocked queue only; missions still
                    // locked at this point are moved by UnLock when their trophy is restored.
                    foreach (var compMissionID in m_GameData.m_CompletedMissions)
                    {

                        Mission found = null;
                        foreach (var uMission in m_UnlockedMissions)
                        {
                            if (uMission.m_Id == compMissionID)
                            {
                                found = uMission;
                                break;
                            }
                        }
                        if (found != null)
                        {
                            m_UnlockedMissions.Remove(found);
                            m_CompletedMissions.Add(found);
                        }
                    }
                }


                if (m_GameData.m_DismissedMissions.Count > 0)
                {
                    foreach (var dismissedMissionId in m_GameData.m_DismissedMissions)
                    {

                        Mission found = null;
                        foreach (var uMission in m_UnlockedMissions)
                        {
                            if (uMission.m_Id == dismissedMissionId)
                            {
                                found = uMission;
                                break;
                            }
                        }
                        if (found != null)
                        {
                            m_UnlockedMissions.Remove(found);
                            m_DismissedMissions.Add(found);
                        }
                    }
                }

                if (m_GameData.m_CurrentMission != null)
                {
                    // The saved mission is a different object from the queued one: removed by id.
                    m_UnlockedMissions.RemoveAll(m => m.m_Id == m_GameData.m_CurrentMission.m_Id);
                    m_Current = m_GameData.m_CurrentMission;
                    // Mission.Start is not called on the loaded mission; it is shown as loaded,
                    // and Update measures it only if its m_Started is set.
                    ShowMission();
                }
            }
        }

        float m_TimeToUpdate = 0.5f;
        float m_AccumulatedTime = 0;
        /// <summary>
        /// Every half second: refresh the current mission, retire it if finished, then in the same
        /// tick start the next queued mission so its starting counts are taken at that moment. The
        /// accumulator is reset to 0, so time beyond the half second is dropped.
        /// </summary>
        private void Update()
        {
            m_AccumulatedTime += Time.deltaTime;

            if(m_AccumulatedTime > m_TimeToUpdate)
            {
                if(m_Current != null)
                {
                    m_Current.Update(m_GameManager, m_UnitManager, m_PopulationManager);
                    UpdateMission();

                    if (m_Current.IsFinished)
                    {
                        // Recorded in m_CompletedMissions before OnMissionCompleted is raised, and
                        // cleared from m_Current only afterwards.
                        m_CompletedMissions.Add(m_Current);
                        OnMissionCompleted?.Invoke(this, m_Current);
                        m_Current = null;
                    }
                }

                if(m_Current == null)
                {
                    if (m_UnlockedMissions.Count > 0)
                    {
                        m_Current = m_UnlockedMissions[0];
                        m_UnlockedMissions.RemoveAt(0);
                        m_Current.Start(m_GameManager, m_UnitManager, m_PopulationManager);
                        ShowMission();
                    }
                    else HideMission();
                }
                


                m_AccumulatedTime = 0;
            }
        }

        /// <summary>
        /// Called with each batch from TrophiesManager; trophies with no missions filed under them
        /// are skipped. The trophy animation is not played within a second of Awake, as with
        /// trophies restored from the save at load.
        /// </summary>
        public void HandleNewTrophies(List<Trophy> trophies)
        {
            foreach (var trophy in trophies)
            {
                if (m_LockedMissions.ContainsKey(trophy.m_Id))
                {
                    UnLock(trophy.m_Id);
                    if (Time.time - inittime > 1f)
                    {
                        sZT_Trophy.PlayAnimation();
                    }
                }
            }
        }

        /// <summary>
        /// Unlock a List of missions accordingly with the passing trophy id
        /// </summary>
        /// <param name="id">Achivement id</param>
        public void UnLock(Trophy.Ids id)
        {
            if (m_LockedMissions.ContainsKey(id))
            {
                // A mission the save holds as completed, dismissed or current is not queued again.
                foreach (Mission mission in m_LockedMissions[id])
                {
                    if (m_GameData != null && m_GameData.m_CompletedMissions.Contains(mission.m_Id)) m_CompletedMissions.Add(mission);
                    else if (m_GameData != null && m_GameData.m_DismissedMissions.Contains(mission.m_Id)) m_DismissedMissions.Add(mission);
                    else if (m_GameData?.m_CurrentMission?.m_Id != mission.m_Id) m_UnlockedMissions.Add(mission);
                }
                // Removing the key makes any later unlock for the same trophy do nothing, so no
                // mission is queued twice.
                m_LockedMissions.Remove(id);
            }
        }

        /// <summary>
        /// Shows one arrow and text row per target slot and hides the rest; the tutorial's three
        /// targets leave the fourth row hidden.
        /// </summary>
        public void ShowMission()
        {
            m_MissionPanel.SetActive(true);
            for (int i = 0; i < MAX_NUM_REQUERIMENTS; i++)
            {
                m_Arrows[i].SetActive(i < m_Current.m_AchievedTargets.Count);
                m_Text[i].SetActive(i < m_Current.m_AchievedTargets.Count);
            }
            UpdateMission();
        }

        public void HideMission()
        {
            m_MissionPanel.SetActive(false);
        }

        private void UpdateMission()
        {
            // Rows exist only after Mission.Start, so nothing is drawn before it.
            if (m_Current == null || m_Current.m_Started == false) return;

            for (int i = 0; i < m_Current.m_AchievedTargets.Count; i++)
            {
                // Achieved rows are drawn struck through; achievedFlag makes the block below run
                // once per row.
                if (m_Current.m_AchievedTargets[i].m_Achieved)
                {
                    m_Text[i].GetComponent<Text>().text = VisualFX.StrikeThrough(m_Current.m_AchievedTargets[i].m_Message);
                    if (m_Current.m_AchievedTargets[i].achievedFlag == false)
                    {
                        m_Current.m_AchievedTargets[i].achievedFlag = true;
                        bool localCompleted = true;
                        for (int j = 0; j < m_Current.m_AchievedTargets.Count; j++)
                        {
                            if(m_Current.m_AchievedTargets[j].achievedFlag == false)
                            {
                                localCompleted = false;
                                break;
                            }
                        }
                        // The missions animation plays when the last row becomes achieved, unless
                        // that happens within a second of Awake.
                        if(localCompleted && Time.time - inittime > 1f)
                        {
                            sZT_Missions.PlayAnimation();
                        }
                    }
                }
                else m_Text[i].GetComponent<Text>().text = m_Current.m_AchievedTargets[i].m_Message;
            }
        }

        /// <summary>
        /// Dismisses the current mission without completing it; the next Update tick takes the next
        /// queued mission.
        /// </summary>
        public void QuitMission()
        {
            HideMission();
            m_DismissedMissions.Add(m_Current);
            m_Current = null;
        }
    }
}
