/*
 * Builds and displays an info panel for a selected unit. Show composes a localized caption, a
 * multi-line status text and an optional description, then opens the panel at the mouse pointer;
 * Escape or Hide closes it. The lines written depend on the unit's runtime type, with extra lines
 * for multi-floor units, their liveable or education subtypes, and production units. Several
 * message ids are computed by adding the unit type or production state to a base message, so the
 * localized messages must keep those entries in the matching enum order.
 */
using LorroVel.nStations.Controllers;
using LorroVel.nStations.Localization;
using LorroVel.nStations.Units;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace LorroVel.nStations.GUI
{
    public class UnitInfoManager : MonoBehaviour
    {
        #region Public
        public GameObject	    m_PanelInfo;
        public Text			    m_InfoCaption;
        public Text			    m_InfoText;
        public Text			    m_WhatsThisBuilding;
        #endregion

        #region Private
        BaseUnit			    m_CurrUnit;
        PopulationManager       m_PopulationManager;
        UnitManager			    m_UnitManager;
        GameManager				m_GameManager;
        #endregion

        #region MonoBehavior
        private void Awake()
        {
            // The panel is hidden first so it starts closed even before any unit is shown.
            Hide();

            m_PopulationManager = GetComponentInParent<PopulationManager>();
            m_UnitManager = GetComponentInParent<UnitManager>();
            m_GameManager = GetComponentInParent<GameManager>();
        }

        private void Update()
        {
            // Escape closes the panel on any frame, whether or not it is open.
            if(Input.GetKeyDown(KeyCode.Escape)) 
            {
                Hide();
            }
        }
        #endregion

        #region Public methods
        public void Hide()
        {
            m_PanelInfo.SetActive(false);
        }

        public void Show(BaseUnit bu)
        {
            // Ground units get no panel; the call returns before anything, including the panel's
            // visibility, is changed.
            if (bu is GroundUnit)
                return;

            m_CurrUnit						= bu;
            // The caption id is HUD_None plus one plus the unit type, so unit type 0 maps to the
            // message right after HUD_None. Substring(1) drops the first character of that text,
            // which therefore must have at least one character or Substring throws.
            m_InfoCaption.text				= LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_None + 1 + (int)bu.m_UnitType, false).Text.Substring(1);

            StringBuilder sb                = new StringBuilder();
            // The localized texts are joined into the format string itself, with {0} later filled
            // by the HUD_Active label, so none of those texts may contain braces. An active unit
            // shows HUD_Active_Yes. An inactive one shows HUD_Active_No_Due_To followed by one
            // text per failing condition in a fixed order; only the workers text gets a leading
            // space.
            sb.AppendLine(string.Format ("<b>{0}:</b> " + (bu.m_Active ? LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Active_Yes, false).Text : LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Active_No_Due_To, false).Text + 
                                        (!bu.m_AdmFound ? LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_NoAdm, false).Text : "")+
                                        ((bu.m_IsMissingPower) ? LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Power, false).Text : "") +
                                        ((bu.m_NoMoney) ? LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Money, false).Text : "") +
                                        ((bu.m_MissingResources.Count > 0) ? LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Resources, false).Text : "") +
                                        ((bu.m_NotEnoughWorkers) ? " " + LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Workers, false).Text : "")), LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Active, false).Text));

            // Workers read as employed over available jobs, for example 3/5, followed by the level
            // on the same line.
            sb.AppendLine("<b>" + LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Workers, false).Text + ":</b> " + bu.m_NumOfWorkers.ToString() + "/" + bu.m_CurrentJobs.ToString() + " <b>" + LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Level, false).Text + ":</b> " + bu.m_Level.ToString());
            sb.AppendLine("<b>" + LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_PointsToLevelUp, false).Text + ":</b> " + bu.m_PointsToLevelUp.ToString() + " <b>" + LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Cost, false).Text + ":</b> " + bu.m_TotalCostToLevelUp.ToString());

            // The type checks run from most to least specific: LiveableUnit and EducationUnit are
            // only tested inside the MultiFloorUnit branch, and ProductionUnit only when the unit
            // is not multi-floor.
            if (bu is MultiFloorUnit)
            {
                MultiFloorUnit mfu = (MultiFloorUnit)bu;
                

                sb.AppendLine("<b>" + LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Floors, false).Text + ":</b> " + mfu.m_NumberOfFloors.ToString());
                sb.AppendLine("<b>" + LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_PointsToAddFloor, false).Text + ":</b> " + mfu.m_PointsToAddFloor.ToString());

                if (bu is LiveableUnit)
                {
                    LiveableUnit lu = (LiveableUnit)bu;
                    sb.AppendLine("<b>" + LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_OccupiedAp, false).Text + ":</b> " + lu.m_NumOfOccupiedApartments.ToString() + "/" + lu.m_Capacity.ToString()
                        + " <b>" + LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Persons, false).Text + ":</b> " + lu.m_NumOfPersons);
                }
                else if (bu is EducationUnit)
                {
                    EducationUnit eu = (EducationUnit)bu;
                    sb.AppendLine("<b>" + LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Students, false).Text + ":</b> " + eu.m_Students.Count.ToString() + "/" + eu.m_Capacity.ToString());
                }
                else
                    sb.AppendLine("<b>" + LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Capacity, false).Text + ":</b>" + bu.m_LinkedHumansCapacity.Count.ToString() + "/" + bu.m_Capacity.ToString());
            }
            else if (bu is ProductionUnit)
            {
                ProductionUnit pu = (ProductionUnit)bu;
                // For non-productive states the message id is HUD_Power plus the state value, so
                // those HUD messages must follow the ProductionStates order.
                sb.AppendLine("<b>" + LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Producing, false).Text + ":</b> " + ((pu.m_CurrentProductionState == ProductionUnit.ProductionStates.OK) ? LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Active, false).Text : LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Power + (int)pu.m_CurrentProductionState, false).Text) + 
                                                                  " " + LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_FoodPoints, false).Text + ": " + pu.m_FoodPoints.ToString());
            }

            // Trim removes the line break left by the last AppendLine, along with any surrounding
            // whitespace.
            m_InfoText.text = sb.ToString().Trim();

            // The description text is optional; when it is not assigned only the caption and info
            // text are filled.
            if (m_WhatsThisBuilding != null)
            {
                // The description id is Extra__First plus the unit type plus one, so these
                // messages must also follow the unit type order.
                m_WhatsThisBuilding.text = string.Format("<color=white><b>{0}</b></color>\n{1}", LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.Whats_ThisBuild, false).Text, 
                    LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.Extra__First + (int)bu.m_UnitType + 1, false).Text);
            }

            m_PanelInfo.SetActive(true);
            // The panel is placed at the pointer's screen position in pixels as reported by
            // Input.mousePosition.
            m_PanelInfo.transform.position = Input.mousePosition;
        }
        #endregion
    }
}
