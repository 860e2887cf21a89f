/*
 * Keeps the colony status bar up to date. Awake finds the unit, population and game managers among
 * its parents, and Update then refreshes the texts and icons on a timed interval rather than each
 * frame. Each refresh copies resource amounts, power, money, card count, date and population into
 * the texts and picks a happiness sprite. It also sets each resource's warning/error icon pair
 * from the state UnitManager reports. Awake needs GameData.m_CurrentData to be set already,
 * because the colony name is read there once and never refreshed.
 */
using LorroVel.nStations.Controllers;
using LorroVel.nStations.DataManagement;
using LorroVel.nStations.FrameWork;
using LorroVel.nStations.Units;
using UnityEngine;
using UnityEngine.UI;

namespace LorroVel.nStations.GUI
{
    public class ResourcesManager : MonoBehaviour
    {
        /// <summary>
        /// One text per resource, filled on each refresh with the amount formatted by
        /// UnityFmt.Res2Txt.
        /// </summary>
        public Text                     m_Water;
        public Text                     m_Power;
        public Text                     m_Rock;
        public Text                     m_Soil;
        public Text                     m_Iron;
        public Text                     m_Uranium;
        public Text                     m_Silicon;
        public Text                     m_Gold;
        public Text                     m_NCard;
        /// <summary>
        /// Each resource has a warning and an error image; a refresh shows at most one of the pair,
        /// chosen from the resource's state.
        /// </summary>
        public Image                    m_WaterWrn;
        public Image                    m_WaterErr;
        public Image                    m_PowerWrn;
        public Image                    m_PowerErr;
        public Image                    m_RockWrn;
        public Image                    m_RockErr;
        public Image                    m_SoilWrn;
        public Image                    m_SoilErr;
        public Image                    m_IronWrn;
        public Image                    m_IronErr;
        public Image                    m_UraniumWrn;
        public Image                    m_UraniumErr;
        public Image                    m_SiliconWrn;
        public Image                    m_SiliconErr;
        public Image                    m_GoldWrn;
        public Image                    m_GoldErr;

        /// <summary>
        /// Money and population texts and the happiness text, image and panel are refreshed
        /// together with the resources on the same interval.
        /// </summary>
        public Text                     m_Money;
        public Text                     m_Population;
        public Text                     m_HappinessText;
        public Image                    m_HappinessImg;
        public GameObject               m_HappinessPanel;

        /// <summary>
        /// The colony name is written once in Awake; only the date text is rewritten on each
        /// refresh.
        /// </summary>
        public Text                     m_ColonyName;
        public Text                     m_DateTime;

        /// <summary>
        /// Seconds between refreshes; m_AccumulatedTime collects frame time until it passes this
        /// value.
        /// </summary>
        private float                   m_TimeToUpdate  = 0.5f;
        private float                   m_AccumulatedTime;

        /// <summary>
        /// Found in Awake through GetComponentInParent and read on every refresh.
        /// </summary>
        private UnitManager             m_UnitManager;
        private PopulationManager       m_PopulationManager;
        private GameManager             m_GameManager;

        #region Unity events
        private void Awake()
        {
            // GetComponentInParent searches this object and then its ancestors, so the managers
            // must sit on this object or above it in the hierarchy, since Update uses all three.
            m_UnitManager           = GetComponentInParent<UnitManager>();
            m_PopulationManager     = GetComponentInParent<PopulationManager>();
            m_GameManager           = GetComponentInParent<GameManager>();

            // Starting from zero means the first refresh comes once more than m_TimeToUpdate
            // seconds of frames have passed.
            m_AccumulatedTime = 0f;
            m_ColonyName.text = GameData.m_CurrentData.m_ColonyName;
            // The happiness panel stays hidden until a refresh finds a defined happiness state.
            m_HappinessPanel.SetActive(false);

            // All warning and error icons start hidden, so nothing is flagged before the first
            // refresh.
            m_WaterErr.gameObject.SetActive(false);
            m_WaterWrn.gameObject.SetActive(false);

            m_IronErr.gameObject.SetActive(false);
            m_IronWrn.gameObject.SetActive(false);

            m_PowerErr.gameObject.SetActive(false);
            m_PowerWrn.gameObject.SetActive(false);

            m_SoilErr.gameObject.SetActive(false);
            m_SoilWrn.gameObject.SetActive(false);

            m_UraniumErr.gameObject.SetActive(false);
            m_UraniumWrn.gameObject.SetActive(false);

            m_RockErr.gameObject.SetActive(false);
            m_RockWrn.gameObject.SetActive(false);

            m_SiliconErr.gameObject.SetActive(false);
            m_SiliconWrn.gameObject.SetActive(false);

            m_GoldErr.gameObject.SetActive(false);
            m_GoldWrn.gameObject.SetActive(false);
        }

        private void Update()
        {
            // Frame time is summed so the text and icon updates run on an interval rather than
            // every frame.
            m_AccumulatedTime += UnityEngine.Time.deltaTime;

            // The test is strict and the counter is reset to zero rather than reduced, so leftover
            // time is dropped. With frames of 0.2 s the totals are 0.2, 0.4 and 0.6, so the
            // refresh runs on the third frame. The next refresh again needs three frames, giving
            // 0.6 s between refreshes instead of 0.5 s.
            if (m_AccumulatedTime > m_TimeToUpdate)
            {
                m_AccumulatedTime = 0f;

                m_Power.text = m_UnitManager.m_ProducedPower.ToString();
                m_Money.text = m_GameManager.m_Money.ToString();

                // Each extracted amount is read from m_Extracted by its ColonyResources key and
                // formatted through UnityFmt.Res2Txt; power instead comes from m_ProducedPower.
                m_Water.text = UnityFmt.Res2Txt(m_UnitManager.m_Extracted[BaseUnit.ColonyResources.Water]);
                m_Power.text = UnityFmt.Res2Txt(m_UnitManager.m_ProducedPower);
                m_Rock.text = UnityFmt.Res2Txt(m_UnitManager.m_Extracted[BaseUnit.ColonyResources.Rock]);
                m_Soil.text = UnityFmt.Res2Txt(m_UnitManager.m_Extracted[BaseUnit.ColonyResources.Soil]);
                m_Iron.text = UnityFmt.Res2Txt(m_UnitManager.m_Extracted[BaseUnit.ColonyResources.Iron]);
                m_Uranium.text = UnityFmt.Res2Txt(m_UnitManager.m_Extracted[BaseUnit.ColonyResources.Uranium]);
                m_Silicon.text = UnityFmt.Res2Txt(m_UnitManager.m_Extracted[BaseUnit.ColonyResources.Silicon]);
                m_Gold.text = UnityFmt.Res2Txt(m_UnitManager.m_Extracted[BaseUnit.ColonyResources.Gold]);
                // The card count is shown as a plain number, without the Res2Txt formatting used
                // for resources.
                m_NCard.text = m_UnitManager.m_NCards.ToString();
                // Custom format: two-digit day, two-digit month and four-digit year, in that
                // order.
                m_DateTime.text = m_GameManager.m_CurrDate.ToString("dd/MM/yyyy");

                // Total population is shown unformatted, like money and the card count.
                m_Population.text = m_PopulationManager.m_TotalPopulation.ToString();

                // Only the five listed states change the sprite; any other value, including UnDef,
                // keeps the sprite from the last refresh, and for UnDef the panel is hidden just
                // below anyway.
                switch (m_PopulationManager.m_HappinessState)
                {
                    case PopulationManager.HappinessStates.Angry: m_HappinessImg.sprite  = GUIDefs.m_HappinessAngry; break;
                    case PopulationManager.HappinessStates.VeryHappy: m_HappinessImg.sprite  = GUIDefs.m_HappinessVeryHappy; break;
                    case PopulationManager.HappinessStates.Happy: m_HappinessImg.sprite  = GUIDefs.m_HappinessHappy; break;
                    case PopulationManager.HappinessStates.Dull: m_HappinessImg.sprite  = GUIDefs.m_HappinessDull; break;
                    case PopulationManager.HappinessStates.Passive: m_HappinessImg.sprite   = GUIDefs.m_HappinessPassive; break;
                }

                // The happiness value is shown with a percent sign, so 75 becomes "75%".
                m_HappinessText.text = m_PopulationManager.m_Happiness.ToString() + "%";

                // Re-evaluated on every refresh, so the panel appears as soon as the happiness
                // state leaves UnDef and disappears again if it returns to it.
                m_HappinessPanel.SetActive(m_PopulationManager.m_HappinessState != PopulationManager.HappinessStates.UnDef);

                // The same three-way mapping repeats for each resource: OK hides both icons,
                // Warning shows only the warning icon, Error shows only the error icon. A state
                // outside these three leaves both icons as they were.
                switch(m_UnitManager.GetResourceState(BaseUnit.ColonyResources.Water))
                {
                    case UnitManager.ResourceStates.OK:
                        m_WaterErr.gameObject.SetActive(false);
                        m_WaterWrn.gameObject.SetActive(false);
                        break;

                    case UnitManager.ResourceStates.Warning:
                        m_WaterErr.gameObject.SetActive(false);
                        m_WaterWrn.gameObject.SetActive(true);
                        break;

                    case UnitManager.ResourceStates.Error:
                        m_WaterErr.gameObject.SetActive(true);
                        m_WaterWrn.gameObject.SetActive(false);
                        break;
                }

                switch (m_UnitManager.GetResourceState(BaseUnit.ColonyResources.Rock))
                {
                    case UnitManager.ResourceStates.OK:
                        m_RockErr.gameObject.SetActive(false);
                        m_RockWrn.gameObject.SetActive(false);
                        break;

                    case UnitManager.ResourceStates.Warning:
                        m_RockErr.gameObject.SetActive(false);
                        m_RockWrn.gameObject.SetActive(true);
                        break;

                    case UnitManager.ResourceStates.Error:
                        m_RockErr.gameObject.SetActive(true);
                        m_RockWrn.gameObject.SetActive(false);
                        break;
                }

                switch (m_UnitManager.GetResourceState(BaseUnit.ColonyResources.Soil))
                {
                    case UnitManager.ResourceStates.OK:
                        m_SoilErr.gameObject.SetActive(false);
                        m_SoilWrn.gameObject.SetActive(false);
                        break;

                    case UnitManager.ResourceStates.Warning:
                        m_SoilErr.gameObject.SetActive(false);
                        m_SoilWrn.gameObject.SetActive(true);
                        break;

                    case UnitManager.ResourceStates.Error:
                        m_SoilErr.gameObject.SetActive(true);
                        m_SoilWrn.gameObject.SetActive(false);
                        break;
                }

                switch (m_UnitManager.GetResourceState(BaseUnit.ColonyResources.Iron))
                {
                    case UnitManager.ResourceStates.OK:
                        m_IronErr.gameObject.SetActive(false);
                        m_IronWrn.gameObject.SetActive(false);
                        break;

                    case UnitManager.ResourceStates.Warning:
                        m_IronErr.gameObject.SetActive(false);
                        m_IronWrn.gameObject.SetActive(true);
                        break;

                    case UnitManager.ResourceStates.Error:
                        m_IronErr.gameObject.SetActive(true);
                        m_IronWrn.gameObject.SetActive(false);
                        break;
                }

                switch (m_UnitManager.GetResourceState(BaseUnit.ColonyResources.Silicon))
                {
                    case UnitManager.ResourceStates.OK:
                        m_SiliconErr.gameObject.SetActive(false);
                        m_SiliconWrn.gameObject.SetActive(false);
                        break;

                    case UnitManager.ResourceStates.Warning:
                        m_SiliconErr.gameObject.SetActive(false);
                        m_SiliconWrn.gameObject.SetActive(true);
                        break;

                    case UnitManager.ResourceStates.Error:
                        m_SiliconErr.gameObject.SetActive(true);
                        m_SiliconWrn.gameObject.SetActive(false);
                        break;
                }

                switch (m_UnitManager.GetResourceState(BaseUnit.ColonyResources.Gold))
                {
                    case UnitManager.ResourceStates.OK:
                        m_GoldErr.gameObject.SetActive(false);
                        m_GoldWrn.gameObject.SetActive(false);
                        break;

                    case UnitManager.ResourceStates.Warning:
                        m_GoldErr.gameObject.SetActive(false);
                        m_GoldWrn.gameObject.SetActive(true);
                        break;

                    case UnitManager.ResourceStates.Error:
                        m_GoldErr.gameObject.SetActive(true);
                        m_GoldWrn.gameObject.SetActive(false);
                        break;
                }

                switch (m_UnitManager.GetResourceState(BaseUnit.ColonyResources.Uranium))
                {
                    case UnitManager.ResourceStates.OK:
                        m_UraniumErr.gameObject.SetActive(false);
                        m_UraniumWrn.gameObject.SetActive(false);
                        break;

                    case UnitManager.ResourceStates.Warning:
                        m_UraniumErr.gameObject.SetActive(false);
                        m_UraniumWrn.gameObject.SetActive(true);
                        break;

                    case UnitManager.ResourceStates.Error:
                        m_UraniumErr.gameObject.SetActive(true);
                        m_UraniumWrn.gameObject.SetActive(false);
                        break;
                }

                // Power's state comes from GetPowerSuplyState rather than GetResourceState,
                // matching how its amount is read from m_ProducedPower instead of m_Extracted; the
                // icon mapping is the same as for the resources.
                switch (m_UnitManager.GetPowerSuplyState())
                {
                    case UnitManager.ResourceStates.OK:
                        m_PowerErr.gameObject.SetActive(false);
                        m_PowerWrn.gameObject.SetActive(false);
                        break;

                    case UnitManager.ResourceStates.Warning:
                        m_PowerErr.gameObject.SetActive(false);
                        m_PowerWrn.gameObject.SetActive(true);
                        break;

                    case UnitManager.ResourceStates.Error:
                        m_PowerErr.gameObject.SetActive(true);
                        m_PowerWrn.gameObject.SetActive(false);
                        break;
                }
            }
        }
        #endregion

    }
}
