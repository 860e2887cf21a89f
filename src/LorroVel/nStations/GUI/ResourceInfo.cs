/*
 * Drives a hover tooltip in the HUD with four panels: one resource, power, NCards (missions and
 * trophies) and population. Pointer-enter handlers call a Show method, which hides every panel,
 * records which kind of info is shown, marks the tooltip visible, primes the timer and activates
 * the panel. Update then starts, about once a second, a coroutine for the active kind. That
 * coroutine waits for the end of the frame and fills the panel's texts, icons and bars from
 * manager components found in the parent hierarchy. Showing population also turns on happiness
 * indicators over every building, and Hide turns them all off again.
 */
using LorroVel.nStations.Achievements;
using LorroVel.nStations.Controllers;
using LorroVel.nStations.FrameWork;
using LorroVel.nStations.Localization;
using LorroVel.nStations.Units;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LorroVel.nStations.GUI
{
    /// <summary>
    /// Needs UnitManager, MissionsManager, TrophiesManager, PopulationManager and GameManager on
    /// this object or an ancestor, because Awake looks them up only there.
    /// </summary>
    public class ResourceInfo : MonoBehaviour
    {

        /// <summary>
        /// Inspector references for the resource panel: title, remaining text, depletion slider,
        /// four value lines and three state icons, of which one at a time is active.
        /// </summary>
        public GameObject m_ResourcePanel;
        public Text m_ResourceNameText;
        public Text m_ResRemaining;
        public Slider m_ResSlider;
        public Text m_ResAvailableValue;
        public Text m_ResStoredValue;
        public Text m_ResExtractedValue;
        public Text m_ResRequiredValue;
        public Image m_ResStateOK;
        public Image m_ResStateWrn;
        public Image m_ResStateErr;

        /// <summary>
        /// Inspector references for the power panel, laid out like the resource panel but without a
        /// slider.
        /// </summary>
        public GameObject m_PowerPanel;
        public Text m_PowerText;
        public Text m_PowerProducedPerCycleValue;
        public Text m_PowerRequiredPerCycleValue;
        public Text m_PowerStoredValue;
        public Image m_PowerStateOK;
        public Image m_PowerStateWrn;
        public Image m_PowerStateErr;

        /// <summary>
        /// Inspector references for the NCard panel: title, completed mission count, one trophy
        /// count per tier and level-up points.
        /// </summary>
        public GameObject m_NCardPanel;
        public Text m_NCardText;
        public Text m_NCardAccomplished;
        public Text m_NCardBronze;
        public Text m_NCardSilver;
        public Text m_NCardGold;
        public Text m_NCardPlatinum;
        public Text m_NCardLevelUP;

        /// <summary>
        /// Inspector references for the population panel: counts as text plus three fill bars, each
        /// a share of the total population.
        /// </summary>
        public GameObject m_PopulationPanel;
        public Text m_PopulationText;
        public Text m_Unemployed;
        public Text m_Homeless;
        public Text m_TotalPopulation;
        public Text m_WorkersText;
        public BarLevelUtil m_HomelessBarUtil;
        public BarLevelUtil m_UnemployedBarUtil;
        public BarLevelUtil m_WorkersBarUtil;


        /// <summary>
        /// Resource shown by the resource panel; set only by ShowResourceInfo and read by
        /// UpdateResourcePanel as a key into UnitManager's per-resource tables.
        /// </summary>
        BaseUnit.ColonyResources m_Resource;
        /// <summary>
        /// Seconds since the last refresh. It keeps growing while hidden, but every Show method
        /// resets it before the panel appears.
        /// </summary>
        float m_AccumulatedTime;
        /// <summary>
        /// Refresh interval in seconds.
        /// </summary>
        const float m_TimeToUpdate = 1;
        /// <summary>
        /// Gates refreshing in Update; set by the Show methods and cleared only by Hide.
        /// </summary>
        bool m_Visible;
        UnitManager m_UnitManager;
        MissionsManager m_MissionsManager;
        TrophiesManager m_TrophiesManager;
        PopulationManager m_PopulationManager;
        GameManager m_GameManager;
        public RectTransform canvasRect;
        public Canvas thisCanvas;

        /// <summary>
        /// Anchors whose positions, scaled by TreatPosition, become the anchored position of the
        /// panel shown for that icon.
        /// </summary>
        public RectTransform waterPos;
        public RectTransform goldPos;
        public RectTransform soilPos;
        public RectTransform ironPos;
        public RectTransform rockPos;
        public RectTransform siliconPos;
        public RectTransform uraniumPos;
        public RectTransform powerPos;
        public RectTransform nCardPos;
        


        /// <summary>
        /// Selects which update coroutine Update starts.
        /// </summary>
        public enum InfoTypes { Resource, Power, NCard, Population };

        private InfoTypes m_InfoType;

        /// <summary>
        /// GetComponentInParent returns null when no such component exists up the hierarchy; the
        /// update coroutines dereference these managers without checks.
        /// </summary>
        void Awake()
        {
            m_UnitManager = GetComponentInParent<UnitManager>();
            m_MissionsManager = GetComponentInParent<MissionsManager>();
            m_TrophiesManager = GetComponentInParent<TrophiesManager>();
            m_PopulationManager = GetComponentInParent<PopulationManager>();
            m_GameManager = GetComponentInParent<GameManager>();
        }

        /// <summary>
        /// Starts with every panel closed. Hide also walks the building tree, which relies on
        /// m_UnitManager from Awake; Unity runs Awake before Start.
        /// </summary>
        private void Start()
        {
            Hide();
        }

        void Update()
        {

            // Time accumulates even while hidden; the visibility check below keeps hidden panels
            // from refreshing.
            m_AccumulatedTime += Time.deltaTime;
            if (m_Visible && (m_AccumulatedTime > m_TimeToUpdate))
            {
                // Reset before starting the coroutine, so one refresh is started per interval, not
                // one per frame.
                m_AccumulatedTime = 0;
                switch (m_InfoType)
                {
                    case InfoTypes.Resource:
                        StartCoroutine(UpdateResourcePanel());
                        break;
                    case InfoTypes.Power:
                        StartCoroutine(UpdatePowerPanel());
                        break;
                    case InfoTypes.NCard:
                        StartCoroutine(UpdateNCardPanel());
                        break;
                    case InfoTypes.Population:
                        StartCoroutine(UpdatePopulation());
                        break;
                    default:
                        break;
                }
            }

        }

        /// <summary>
        /// Fills the resource panel for m_Resource and sets the single matching state icon.
        /// </summary>
        IEnumerator UpdateResourcePanel()
        {
            
            // Defers the text writes to the end of the current frame.
            yield return new WaitForEndOfFrame();

            // Depends on the HUD message enum listing resource names in ColonyResources order,
            // starting at HUD_Water, so adding the resource's index picks its name.
            m_ResourceNameText.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Water + (int)m_Resource).Text;

            // Each mine counts as 0.001 of the resource (0.1% once multiplied by 100). The mine in
            // use counts only the fraction of its starting amount that is still available.
            float mineShare = 0.001f;
            float currentMineShare = ((float)m_UnitManager.m_Available[m_Resource] / (float)m_UnitManager.m_StartPoint[m_Resource]) * mineShare;
            // Example: if MAX_MINES minus used mines minus one is 5 and the current mine is half
            // left (Available/StartPoint = 0.5), the result is (0.001*5 + 0.0005)*100 = 0.55%.
            float remainingPercent = ((mineShare * ((ResourceUnit.MAX_MINES - m_UnitManager.m_UsedMines[m_Resource] - 1)) + currentMineShare)) * 100;
            m_ResRemaining.text = remainingPercent.ToString("n2") + "% " + LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Remaining).Text;
            // The slider shows the consumed share; in the example above 100 - 0.55 = 99.45.
            m_ResSlider.value = 100 - remainingPercent;
            m_ResRequiredValue.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_RequiredPerCycle).Text + " - " + UnityFmt.Res2Txt(m_UnitManager.m_RequiredPerCycle[m_Resource]);
            m_ResAvailableValue.text = "";
            m_ResStoredValue.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Stored).Text + " - " + UnityFmt.Res2Txt(m_UnitManager.m_Extracted[m_Resource]);
            m_ResExtractedValue.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_ExtractedPerCycle).Text + " - " + UnityFmt.Res2Txt(m_UnitManager.m_ExtractedPerCycle[m_Resource]);

            // Each handled state activates one icon and deactivates the other two. A state without
            // a case leaves the icons as they were.
            switch (m_UnitManager.GetResourceState(m_Resource))
            {
                case UnitManager.ResourceStates.OK:
                    m_ResStateOK.gameObject.SetActive(true);
                    m_ResStateWrn.gameObject.SetActive(false);
                    m_ResStateErr.gameObject.SetActive(false);
                    break;
                case UnitManager.ResourceStates.Warning:
                    m_ResStateOK.gameObject.SetActive(false);
                    m_ResStateWrn.gameObject.SetActive(true);
                    m_ResStateErr.gameObject.SetActive(false);
                    break;
                case UnitManager.ResourceStates.Error:
                    m_ResStateOK.gameObject.SetActive(false);
                    m_ResStateWrn.gameObject.SetActive(false);
                    m_ResStateErr.gameObject.SetActive(true);
                    break;
            }
            // Ends the coroutine one frame later; all work is already done.
            yield return null;
        }

        /// <summary>
        /// Fills the power panel from UnitManager's power totals and supply state.
        /// </summary>
        IEnumerator UpdatePowerPanel()
        {

            yield return new WaitForEndOfFrame();

            m_PowerText.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Power).Text;
            // The "Stored" line displays m_ProducedPower.
            m_PowerStoredValue.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Stored).Text + " - " + m_UnitManager.m_ProducedPower.ToString();
            m_PowerRequiredPerCycleValue.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_RequiredPerCycle).Text + " - " + m_UnitManager.m_PowerReqPerCycle.ToString();
            m_PowerProducedPerCycleValue.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_ProducedPerCycle).Text + " - " + m_UnitManager.m_PowerPerCycle.ToString();
            // Same one-icon-active rule as the resource panel, using the power supply state.
            switch (m_UnitManager.GetPowerSuplyState())
            {
                case UnitManager.ResourceStates.OK:
                    m_PowerStateOK.gameObject.SetActive(true);
                    m_PowerStateErr.gameObject.SetActive(false);
                    m_PowerStateWrn.gameObject.SetActive(false);
                    break;
                case UnitManager.ResourceStates.Warning:
                    m_PowerStateOK.gameObject.SetActive(false);
                    m_PowerStateErr.gameObject.SetActive(false);
                    m_PowerStateWrn.gameObject.SetActive(true);
                    break;
                case UnitManager.ResourceStates.Error:
                    m_PowerStateOK.gameObject.SetActive(false);
                    m_PowerStateErr.gameObject.SetActive(true);
                    m_PowerStateWrn.gameObject.SetActive(false);
                    break;
            }


            yield return null;
        }

        /// <summary>
        /// Fills the NCard panel with mission, trophy and level-point counts.
        /// </summary>
        IEnumerator UpdateNCardPanel()
        {

            yield return new WaitForEndOfFrame();

            // The title is a fixed literal, not a localized message.
            m_NCardText.text = "NCards";
            m_NCardAccomplished.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_CompletedMissions).Text + ": " + m_MissionsManager.m_CompletedMissions.Count;
            // Indexes m_Achieved by trophy tier; a tier missing from that collection would make
            // this lookup fail.
            m_NCardBronze.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_BronzeTrophies).Text + ": " + m_TrophiesManager.m_Achieved[Trophy.Types.Bronze].Count;
            m_NCardSilver.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_SilverTrophies).Text + ": " + m_TrophiesManager.m_Achieved[Trophy.Types.Silver].Count;
            m_NCardGold.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_GoldenTrophies).Text + ": " + m_TrophiesManager.m_Achieved[Trophy.Types.Golden].Count;
            m_NCardPlatinum.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_PlatinumTrophies).Text + ": " + m_TrophiesManager.m_Achieved[Trophy.Types.Platinum].Count;
            m_NCardLevelUP.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_LevelUpPoints).Text + ": " + m_GameManager.m_LevelPoints.ToString();

            yield return null;
        }

        /// <summary>
        /// Fills the population panel with counts and with bars that show each group's share of the
        /// total.
        /// </summary>
        IEnumerator UpdatePopulation()
        {

            yield return new WaitForEndOfFrame();

            m_PopulationText.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Population).Text;
            m_TotalPopulation.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_TotalPopulation).Text + ": " + m_PopulationManager.m_TotalPopulation;
            m_Unemployed.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Unemployed).Text + ": " + m_PopulationManager.m_UnEmployed.Count;
            m_Homeless.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Homeless).Text + ": " + m_PopulationManager.m_Homeless.Count;
            m_WorkersText.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Workers).Text + ": " + m_PopulationManager.m_EmployedCount;
            // Mathf.Max(1, total) keeps the divisor at least 1, so an empty colony gives 0 fill
            // instead of a division by zero. Example: 3 unemployed of 12 gives 0.25.
            m_UnemployedBarUtil.SetFillImage(((float)m_PopulationManager.m_UnEmployed.Count * 1f) / (float)Mathf.Max(1, m_PopulationManager.m_TotalPopulation));
            m_HomelessBarUtil.SetFillImage(((float)m_PopulationManager.m_Homeless.Count * 1f) / (float)Mathf.Max(1, m_PopulationManager.m_TotalPopulation));
            m_WorkersBarUtil.SetFillImage(((float)m_PopulationManager.m_EmployedCount * 1f) / (float)Mathf.Max(1, m_PopulationManager.m_TotalPopulation));

            yield return null;

        }

        /// <summary>
        /// Shows the resource panel for the given resource at the given anchored position.
        /// </summary>
        public void ShowResourceInfo(BaseUnit.ColonyResources resource, Vector3 resourcePosition)
        {
            // Hide runs first so panels for other kinds close and their building indicators switch
            // off.
            Hide();
            // Priming with the full interval makes the next Update exceed it and refresh at once,
            // so the panel does not show stale values for a second.
            m_AccumulatedTime = m_TimeToUpdate;
            m_InfoType = InfoTypes.Resource;
            m_Resource = resource;
            m_Visible = true;
            ShowPanel(m_ResourcePanel, resourcePosition);

        }

        /// <summary>
        /// Closes all four panels, removes happiness indicators from all buildings and stops
        /// periodic refreshing.
        /// </summary>
        public void Hide()
        {
            m_ResourcePanel.SetActive(false);
            m_PowerPanel.SetActive(false);
            m_NCardPanel.SetActive(false);
            m_PopulationPanel.SetActive(false);
            TurnOffEmotisOverBuildings();
            m_Visible = false;
        }

        /// <summary>
        /// Unlike Hide, the single-panel hide methods leave m_Visible set, so the periodic refresh
        /// keeps writing into the current panel.
        /// </summary>
        public void HideResourceInfo()
        {
            m_ResourcePanel.SetActive(false);
        }

        public void HidePower()
        {
            m_PowerPanel.SetActive(false);
        }

        public void HideNCard()
        {
            m_NCardPanel.SetActive(false);
        }

        /// <summary>
        /// Also removes the building happiness indicators that ShowPopulation turned on.
        /// </summary>
        public void HidePopulation()
        {
            m_PopulationPanel.SetActive(false);
            TurnOffEmotisOverBuildings();
        }

        /// <summary>
        /// Pointer-exit callback shared by the HUD icons; closes whatever tooltip is open.
        /// </summary>
        public void ExitPointer(BaseEventData e)
        {
            Hide();
        }


        /// <summary>
        /// Divides the world position by the canvas scale factor. Example: (800, 600) with
        /// scaleFactor 2 becomes (400, 300), which ShowPanel then assigns as the anchored position.
        /// </summary>
        public Vector3 TreatPosition(RectTransform rect)
        {
            return rect.position / thisCanvas.scaleFactor;
        }

        /// <summary>
        /// Maps a point of one RectTransform into an anchored position inside another. It goes
        /// through screen space with a null camera, then removes the target's pivot offset.
        /// </summary>
        private Vector2 switchToRectTransform(RectTransform from, RectTransform to)
        {

            Vector2 localPoint;
    
            Vector2 fromPivotDerivedOffset = new Vector2((from.rect.width * from.pivot.x) + from.rect.xMin, (from.rect.height * from.pivot.y) + from.rect.yMin);
            Vector2 screenP = RectTransformUtility.WorldToScreenPoint(null, from.position);

            screenP += fromPivotDerivedOffset;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(to, screenP, null, out localPoint);

            Vector2 pivotDerivedOffset = new Vector2((to.rect.width * to.pivot.x) + to.rect.xMin,(to.rect.height * to.pivot.y) + to.rect.yMin);
            return to.anchoredPosition + localPoint - pivotDerivedOffset;
        }

        /// <summary>
        /// Each resource hover handler passes its own resource and the anchor of its icon.
        /// </summary>
        public void Water_EnterPointer(BaseEventData e)
        {

            ShowResourceInfo(BaseUnit.ColonyResources.Water,TreatPosition(waterPos));

            

        }

        public void Gold_EnterPointer(BaseEventData e)
        {
            ShowResourceInfo(BaseUnit.ColonyResources.Gold, TreatPosition(goldPos));
        }


        /// <summary>
        /// The good-land icon maps to the Soil resource.
        /// </summary>
        public void GoodLand_EnterPointer(BaseEventData e)
        {
            ShowResourceInfo(BaseUnit.ColonyResources.Soil, TreatPosition(soilPos));
        }


        public void Iron_EnterPointer(BaseEventData e)
        {
            ShowResourceInfo(BaseUnit.ColonyResources.Iron, TreatPosition(ironPos));
        }



        public void Rock_EnterPointer(BaseEventData e)
        {
            ShowResourceInfo(BaseUnit.ColonyResources.Rock, TreatPosition(rockPos));
        }


        public void Silicon_EnterPointer(BaseEventData e)
        {
            ShowResourceInfo(BaseUnit.ColonyResources.Silicon, TreatPosition(siliconPos));
        }


        public void Uranium_EnterPointer(BaseEventData e)
        {
            ShowResourceInfo(BaseUnit.ColonyResources.Uranium, TreatPosition(uraniumPos));
        }


        /// <summary>
        /// Same sequence as ShowResourceInfo for the power panel, placed at powerPos.
        /// </summary>
        public void ShowPower(BaseEventData e)
        {
            Hide();
            m_AccumulatedTime = m_TimeToUpdate;
            m_InfoType = InfoTypes.Power;
            m_Visible = true;
            ShowPanel(m_PowerPanel, TreatPosition(powerPos),true);
        }

        /// <summary>
        /// Same sequence for the NCard panel, placed at nCardPos.
        /// </summary>
        public void ShowNCard(BaseEventData e)
        {
            Hide();
            m_AccumulatedTime = m_TimeToUpdate;
            m_InfoType = InfoTypes.NCard;
            m_Visible = true;
            ShowPanel(m_NCardPanel, TreatPosition(nCardPos), true);
        }

        /// <summary>
        /// Same sequence for the population panel. It also turns on building happiness indicators,
        /// which Hide and HidePopulation remove.
        /// </summary>
        public void ShowPopulation(BaseEventData e)
        {
            Hide();
            m_AccumulatedTime = m_TimeToUpdate;
            m_InfoType = InfoTypes.Population;
            m_Visible = true;
            TurnOnEmotisOverBuildings();
            // Passes the mouse position, but with usePosition false, so the panel keeps its
            // current anchored position.
            ShowPanel(m_PopulationPanel, Input.mousePosition, false);
        }

        /// <summary>
        /// Collects the leaves of UnitManager's building tree and asks every unit on them that has
        /// an FX component to show its current happiness.
        /// </summary>
        public void TurnOnEmotisOverBuildings()
        {

            List<UnitManager.TreeItem> it = m_UnitManager.buildingTreeUnit.GetAllLeaves(m_UnitManager.buildingTreeUnit);
            for (int i = 0; i < it.Count; i++)
            {
                // The try is per leaf, so an exception in one leaf is logged and the remaining
                // leaves are still processed.
                try
                {
                    // This check reads cellInfoList without a null test; a null list throws and is
                    // logged by the catch below.
                    if (it[i].cellInfoList.Count > 0)
                    {
                        foreach (BaseUnit u in it[i].cellInfoList)
                        {
                            if (u.buildingFXUnit != null)
                            {
                                u.buildingFXUnit.ShowCurrentHappiness();
                            }
                        }

                    }
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("ResourceInfo[375]: {0}",e.Message);
                }
            }
        }

        /// <summary>
        /// Mirror of TurnOnEmotisOverBuildings that hides each unit's happiness indicator; called
        /// from Hide, so it runs even when no indicators were shown.
        /// </summary>
        private void TurnOffEmotisOverBuildings()
        {

            List<UnitManager.TreeItem> it = m_UnitManager.buildingTreeUnit.GetAllLeaves(m_UnitManager.buildingTreeUnit);
            for (int i = 0; i < it.Count; i++)
            {
                try
                {
                    // Leaves with a null or empty unit list are skipped.
                    if (it[i].cellInfoList != null && it[i].cellInfoList.Count > 0)
                    {
                        foreach (BaseUnit u in it[i].cellInfoList)
                        {
                            if (u.buildingFXUnit != null)
                            {
                                u.buildingFXUnit.HideCurrentHappiness();
                            }
                        }

                    }
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("ResourceInfo[392]: {0}", e.Message);
                }
            }

        }

        /// <summary>
        /// Activates the panel and, only when usePosition is true (the default), moves it to the
        /// given anchored position.
        /// </summary>
        private void ShowPanel(GameObject panel, Vector3 position , bool usePosition = true)
        {
            panel.SetActive(true);
            if(usePosition)
                panel.GetComponent<RectTransform>().anchoredPosition3D = position;
        }

    }
}
