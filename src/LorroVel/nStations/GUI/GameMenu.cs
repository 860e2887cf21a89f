/*
 * Drives the in-game construction menu: it shows nested panels of building categories, highlights
 * existing buildings and ground plots for the chosen category, fills an info panel for the hovered
 * build button, and hands the chosen unit type to the game manager so placement can start. Awake
 * maps construction buttons and their backing images to unit types by parsing the number after the
 * underscore in each object name. Update blinks the add-ground button and disables construct and
 * destruct while the unit manager holds no units. The list currentlySelectedKeysToHighlight holds
 * a path of category, subcategory and building index into the unit manager's tree.
 * SetHighLightLayer first restores the cells of the old path and then marks the new one, while
 * SetNormalSceneLight restores and empties that path. The same component also runs the pause menu,
 * saving, and the switch to the main menu scene once saving has ended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LorroVel.nStations.Controllers;
using LorroVel.nStations.Localization;
using LorroVel.nStations.Units;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using LorroVel.nStations;

namespace LorroVel.nStations.GUI
{
	/// <summary>
	/// Awake looks up GameManager and UnitManager with GetComponentInParent, which also checks this
	/// object, and gets HighLightScript from this same object, so those components must be in place
	/// before the menu is used.
	/// </summary>
	public class GameMenu:MonoBehaviour
	{
		#region Variables	

		public GameObject m_Menu;			
		public Text m_InfoCaption;
		public Text m_InfoTexSize;
		public Text m_InfoTextCost;
        public Text m_Requirements;
        /// <summary>
        /// ShowInfoPanel uses slot 0 for power usage and slots 1 and up for consumable resources,
        /// so the text and image arrays must stay the same length.
        /// </summary>
        public Text[] m_NeededResourcesTxt = new Text[8];
        public Image[] m_NeededResourcesImg = new Image[8];

        public GameObject m_ConstruPanel;
        /// <summary>
        /// Set by ShowConstruPanel and HideConstruPanel; ToggleConstruPanel and Destruct read it to
        /// choose whether to hide.
        /// </summary>
        public bool m_ConstruPanelVisible;
        public Button m_Ground;
        public OptionType currentOption;

        /// <summary>
        /// The ordinals 0 to 5 match the first key that the Show*Panel methods push, and
        /// GetOptionType casts that first key back to this enum, so reordering members changes
        /// which category is highlighted.
        /// </summary>
        public enum OptionType
        {            
            None = -1,
            Resources,            
            Power,
            Admin,
            Colony,
            PublicServices,
            Goods
        }
        /// <summary>
        /// Stored by SwitchContruPanel and read by BackButtonClicked to pick the panel the back
        /// button reopens.
        /// </summary>
        public enum BackOptions
        {
            SelectType,            
            PublicServices,
            Goods
        }
        /// <summary>
        /// The building-group enums give the last key of a highlight path. GetIndexFromAppGroup
        /// matches their member names against UnitManager.UnitTypes names as text, so a member must
        /// be spelled exactly like its unit type.
        /// </summary>
        public enum ResourcesBuildings
        {
            WaterTower,
            RockExtractor,
            SoilProcessor,
            IronMine,
            UraniumMine,
            GoldMine,
            SiliconMine
        }
        public enum PowerBuildings
        {
            WindPowerPlant,
            SolarPowerPlant,
            NuclearPowerPlant
        }
        public enum AdminBuildings
        {
            Administration,
            MaintenanceDepartment,
            CommunicationTower,
            InterColonyDepartment
        }
        public enum ColonyBuildings
        {
            Apartments,
            SpacePort
        }
        /// <summary>
        /// The ordinals match the second key pushed by the public-service panels, for example
        /// Health = 2 in ShowHealthPanel's [4, 2]. SetHighLightLayer casts that key to this enum.
        /// </summary>
        public enum PublicServicesKind
        {
            None = -1,
            Education,
            Recreation,
            Health,
            Waste,
            Security,
            Fire        
        }
        public enum EducationBuildings
        {
            Preschool,
            ElementarySchool,
            HighSchool,
            University,
            ResearchCenter            
        }
        public enum RecreationBuildings
        {
            RecreationPark,
            FaithCenter,
            Stadium
        }
        public enum HealthBuildings
        {
            HealthClinic
        }
        public enum WasteBuildings
        {
            SewerProcessor,
            TrashDispatcher
        }
        public enum SecurityBuildings
        {
            SecurityStation
        }
        public enum FireBuildings
        {
            FireStation
        }
        /// <summary>
        /// Farm = 0 and Commerce = 1 match ShowFarmsPanel's [5, 0] and ShowCommercePanel's [5, 1].
        /// ShowFactoryPanel pushes no key for Factory.
        /// </summary>
        public enum GoodsKind
        {
            None = -1,
            Farm,
            Commerce,
            Factory
        }
        public enum FarmBuildings
        {
            MeatFarm,
            GrainsFarm
        }
        public enum CommerceBuildings
        {
            InterColonyMarket,
            Mall
        }
        /// <summary>
        /// Defaults to SelectType, the first member, until SwitchContruPanel assigns it.
        /// </summary>
        BackOptions m_BackOption;


        public GameObject m_ResourceGroup;
        public GameObject m_PowerGroup;
        public GameObject m_AdminGroup;        
        public GameObject m_HabitaGroup;
        public GameObject m_PublicServicesGroup;
        public GameObject m_EducationGroup;
        public GameObject m_HealthGroup;
        public GameObject m_FireGroup;
        public GameObject m_SecurityGroup;
        public GameObject m_WasteGroup;
        public GameObject m_RecreationGroup;
        public GameObject m_GoodsPanel;
        public GameObject m_FarmsPanel;
        public GameObject m_CommercePanel;
        public GameObject m_FactoryPanel;
        public GameObject m_SelectTypePanel;
        public GameObject m_BtnBack;

        public GameObject m_InfoPanel;
        public Button m_BtnConstruct;
        public Button m_BtnDestruct;
        public Button m_BtnAddGround;

        [HideInInspector] public bool m_HasMenuVisible;

		private	GameManager					m_GameManager;		// Generic Game Manager
		private	UnitManager 				m_UnitManager;		// Generic Unit Manager
		/// <summary>
		/// m_Commands maps a button name to its unit type, m_ConstruBtnList maps a unit type back
		/// to its button, and m_ConstruPanelList maps a unit type to the image named
		/// "Panel_&lt;number&gt;" behind that button. All three are filled once in Awake.
		/// </summary>
		private	Dictionary<string, UnitManager.UnitTypes>	m_Commands	= new Dictionary<string,	UnitManager.UnitTypes>();
		private	Dictionary<UnitManager.UnitTypes,	Button>	m_ConstruBtnList	= new Dictionary<UnitManager.UnitTypes, Button>();
        private	Dictionary<UnitManager.UnitTypes,	Image>	m_ConstruPanelList	= new Dictionary<UnitManager.UnitTypes, Image>();

        [HideInInspector] public HighLightScript m_highLightScript;

        /// <summary>
        /// Recomputed every Update as "no units exist yet"; while it holds, construction and
        /// destruction are blocked and only ground can be added.
        /// </summary>
        private bool m_MustAddGround { get; set; }

        /// <summary>
        /// The unit type last passed to ShowInfoPanel. BtnConstruClick builds this type, which is
        /// the enum's zero value until something has been hovered.
        /// </summary>
        private UnitManager.UnitTypes m_LastShow;

        public Color groundColor;

        /// <summary>
        /// Seconds since the last blink toggle; it resets to zero at each toggle once it passes
        /// 0.5.
        /// </summary>
        private float m_AcumulTime { get; set; }

        /// <summary>
        /// Counts blink toggles; its parity picks which add-ground sprite is shown.
        /// </summary>
        private int m_BtnConstruBlink { get; set; }

        /// <summary>
        /// Path into the unit tree, for example [4] for public services, [4, 0] for education, or
        /// [4, 0, 3] for a single building. SetHighLightLayer stores the caller's list object
        /// itself, so later in-place changes such as Clear affect both.
        /// </summary>
        public List<int> currentlySelectedKeysToHighlight = new List<int>();

        public GridManager gridManager;

        #endregion
        #region Unity Behaviours
	
		void Awake()
		{
            // Starts true so the add-ground state holds before the first Update has counted units.
            m_MustAddGround = true;
            m_GameManager = GetComponentInParent<GameManager>();
            m_UnitManager = GetComponentInParent<UnitManager>();
            m_highLightScript = GetComponent<HighLightScript>();

            // GetComponentsInChildren without includeInactive skips inactive objects, so this runs
            // before the panels are deactivated further down in Awake.
            Button[] buttonsArr = m_ConstruPanel.GetComponentsInChildren<Button>();
            Image[] imageArr = m_ConstruPanel.GetComponentsInChildren<Image>();

            // Ground is registered by hand. Dictionary.Add throws on a duplicate key, so button
            // names and parsed types must not repeat, Ground included.
            m_Commands.Add(m_Ground.name, UnitManager.UnitTypes.Ground);
            m_ConstruBtnList.Add(UnitManager.UnitTypes.Ground, m_Ground);

            foreach (Button btn in buttonsArr)
            {
                // A name such as "Btn_12" gives index 3, substring "12" and unit type 12. A name
                // without an underscore, or one that starts with one, is skipped, and a suffix
                // that is not a number makes int.Parse throw.
                int index	= btn.name.IndexOf("_");

                if (index > 0)
                {
                    UnitManager.UnitTypes unitType = (UnitManager.UnitTypes)(int.Parse(btn.name.Substring(index + 1)));

                    m_Commands.Add(btn.name, unitType);
                    m_ConstruBtnList.Add(unitType, btn);                    
                }
            }

            foreach (Image img in imageArr)
            {
                // For "Panel_7" the underscore is always at index 5, so the parsed type is 7.
                if (img.name.StartsWith("Panel_"))
                {
                    int index	= img.name.IndexOf("_");
                        
                    if (index > 0)
                    {
                        UnitManager.UnitTypes unitType = (UnitManager.UnitTypes)(int.Parse(img.name.Substring(index + 1)));

                        m_ConstruPanelList.Add(unitType, img);                        
                    }
                }
            }

            // Passes forceCancel false, so setting up the panels here does not cancel a
            // construction command on the game manager.
            SwitchContruPanel(m_SelectTypePanel, BackOptions.SelectType, false);
            
            m_ConstruPanel.SetActive(false);
			m_Menu.SetActive(false);
			
			HideConstruPanel(false);
			HideInfoPanel();
			// Sets the locked or unlocked icons once the button dictionaries have been filled.
			HandleConstruPermissions();            
            m_BtnConstruBlink = 0;
		}
		
		void Update()
		{
            m_MustAddGround = m_UnitManager.m_AllUnits.Count == 0;

            if (m_MustAddGround)
            {
                m_AcumulTime	+= Time.deltaTime;

                // Toggles about every half second; an odd count shows m_BtnAddGround and an even
                // count shows m_BtnAddGround2. For example, after about 0.5 s the count is 1
                // (normal sprite), and after about 1.0 s it is 2 (alternate sprite).
                if (m_AcumulTime > 0.5f)
                {
                    m_BtnConstruBlink++;
                    m_AcumulTime = 0.0f;

					m_BtnAddGround.GetComponentInChildren<Image>().sprite	= ((m_BtnConstruBlink % 2) == 0) ? GUIDefs.m_BtnAddGround2 : GUIDefs.m_BtnAddGround;
                }
                // Writes interactable only when it must change, for both buttons and in both
                // branches.
                if (m_BtnConstruct.interactable)
                {
                    m_BtnConstruct.interactable	= false;
                }
                if (m_BtnDestruct.interactable)
                {
                    m_BtnDestruct.interactable	= false;
                }
            }
            else
            {                
                if (!m_BtnConstruct.interactable)
                {
                    m_BtnConstruct.interactable	= true;
                }
                if (!m_BtnDestruct.interactable)
                {
                    m_BtnDestruct.interactable	= true;
                }

                // Once units exist, the normal add-ground sprite is set again every frame, which
                // ends any blink.
                m_BtnAddGround.GetComponentInChildren<Image>().sprite	= GUIDefs.m_BtnAddGround;
            }
		}

        public void LoadLanguage()
        {
        }

        /// <summary>
        /// SwitchContruPanel always shows the back button, so it is hidden again here because the
        /// root panel has nothing to go back to.
        /// </summary>
        public void ShowSelectTypeGroup()
        {
            SwitchContruPanel(m_SelectTypePanel, BackOptions.SelectType);
            SetNormalSceneLight();
            m_BtnBack.SetActive(false);
        }


        /// <summary>
        /// Deactivates every group panel and the root panel, then activates newPanel last. That
        /// order is what lets m_SelectTypePanel itself be passed in and end up visible. With
        /// forceCancel true, any pending construction command on the game manager is cancelled
        /// first.
        /// </summary>
        public void SwitchContruPanel(GameObject newPanel, BackOptions backOption = BackOptions.SelectType, bool forceCancel = true)
        {
            if (forceCancel)
                m_GameManager.CancelConstruCommand();
            m_BackOption		= backOption;
            m_ResourceGroup.SetActive(false);
            m_PowerGroup.SetActive(false);
            m_AdminGroup.SetActive(false);            
            m_HabitaGroup.SetActive(false);
            m_PublicServicesGroup.SetActive(false);
            m_EducationGroup.SetActive(false);
            m_HealthGroup.SetActive(false);
            m_WasteGroup.SetActive(false);
            m_FireGroup.SetActive(false);
            m_SecurityGroup.SetActive(false);
            m_RecreationGroup.SetActive(false);
            m_GoodsPanel.SetActive(false);
            m_FactoryPanel.SetActive(false);
            m_FarmsPanel.SetActive(false);
            m_CommercePanel.SetActive(false);
            m_BtnBack.SetActive(true);
            m_SelectTypePanel.SetActive(false);
            
            newPanel.SetActive(true);
        }

		/// <summary>
		/// Passes includeInactive true, so inactive descendants are moved to the named layer too.
		/// </summary>
		public void SetLayer(GameObject g, string layerName)
		{
			Transform[] children = g.GetComponentsInChildren<Transform>(true);
			
			foreach(Transform child in children)
			{
				child.gameObject.layer = LayerMask.NameToLayer(layerName);
			}
		}

        /// <summary>
        /// Compares element by element across the length of the current path, which makes it a
        /// prefix test. For example, current [4, 0] against keys [4, 0, 2] gives true. keys must be
        /// at least as long as the current path or the indexer throws. With no current path it
        /// returns false.
        /// </summary>
        public bool IsSpawnedBuildingIsSelectedViaOptionPanel(List<int> keys)
        {
            if(currentlySelectedKeysToHighlight.Count>0)//if we do have building to highlight
            {
                for (int i = 0; i < currentlySelectedKeysToHighlight.Count; i++)
                {
                    if(currentlySelectedKeysToHighlight[i]!=keys[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Casts the first key; for [4, 2] this gives PublicServices. The list must not be empty.
        /// </summary>
        public OptionType GetOptionType()
        {
            return (OptionType)currentlySelectedKeysToHighlight[0];
        }
        /// <summary>
        /// The first pass resets the previous path's leaf cells by calling SetLayer without the
        /// third argument. Then the path is replaced, building FX are updated, the new path's
        /// leaves are marked with SetLayer(..., true), and ground plots are lit only while placing
        /// a unit.
        /// </summary>
        public void SetHighLightLayer(List<int> keys)
        {
            Debug.Log("SetHighLightLayer");
            List<UnitManager.TreeItem> listToHighLight = new List<UnitManager.TreeItem>();
            //if we do have structure to highlight set the default color                       
            if (currentlySelectedKeysToHighlight!=null&& currentlySelectedKeysToHighlight.Count>0)
            {
                UnitManager.TreeUnit unit = m_UnitManager.GetTargetTreeUnit(currentlySelectedKeysToHighlight);
                listToHighLight = unit.GetAllLeaves(unit);
            }            
            for (int i = 0; i < listToHighLight.Count; i++)
            {
                // An exception from one leaf is logged and the loop moves on to the next leaf, so
                // a bad leaf does not stop the other cells from resetting.
                try
                {
                    foreach (BaseUnit cell in listToHighLight[i].cellInfoList)
                    {                        
                        BuildingUIManager.instance.SetLayer(cell, Color.green);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogErrorFormat("GameMenu[372]: {0}", ex.Message);
                }
            }
            //If we do have new structure set the new color
            currentlySelectedKeysToHighlight = keys;            
            // A path of one key updates FX with both kinds None. A path of two keys casts the
            // second key to both PublicServicesKind and GoodsKind. For example, [5, 1] gives
            // Goods, Recreation and Commerce. Paths of three or more keys leave FX as they are.
            for (int i = 0; i < m_UnitManager.m_AllUnits.Count; i++)
            {
                if(m_UnitManager.m_AllUnits[i].buildingFXUnit!=null)
                {
                    if (currentlySelectedKeysToHighlight.Count > 0)//if we do have building to highlight
                    {
                        if(currentlySelectedKeysToHighlight.Count == 1) //if this is a main group
                        {
                            m_UnitManager.m_AllUnits[i].buildingFXUnit.UpdateFX(GetOptionType(), m_UnitManager, PublicServicesKind.None,GameMenu.GoodsKind.None);
                        }
                        else if (currentlySelectedKeysToHighlight.Count == 2) //if this is a sub group
                        {
                            m_UnitManager.m_AllUnits[i].buildingFXUnit.UpdateFX(GetOptionType(), m_UnitManager, (PublicServicesKind)currentlySelectedKeysToHighlight[1],(GameMenu.GoodsKind)currentlySelectedKeysToHighlight[1]);
                        }
                    }
                }
            }

            if (keys.Count > 0)
            {
                // These leaves get SetLayer with the extra true argument, unlike the reset pass
                // above.
                UnitManager.TreeUnit unit = m_UnitManager.GetTargetTreeUnit(keys);
                listToHighLight = unit.GetAllLeaves(unit);
            }
            for (int i = 0; i < listToHighLight.Count; i++)
            {
                try
                {
                    foreach (BaseUnit cell in listToHighLight[i].cellInfoList)
                    {
                        BuildingUIManager.instance.SetLayer(cell, Color.green, true);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogErrorFormat("GameMenu[413]: {0}", ex.Message);                    
                }
            }           
            //highlight grounds for creating something new
            if (m_GameManager.GetGameState() != GameManager.GameStates.CreatingUnit)
                return;
            // Outside the CreatingUnit state the method returns before this point, so neither the
            // plot highlight nor SetHighLighter below runs then.
            if (m_UnitManager.m_Units.ContainsKey(UnitManager.UnitTypes.Ground))
            {
                for (int i = 0; i < m_UnitManager.m_Units[UnitManager.UnitTypes.Ground].Count; i++)
                {
                    if (m_UnitManager.m_Units[UnitManager.UnitTypes.Ground][i].plotData != null)
                    {
                        m_UnitManager.m_Units[UnitManager.UnitTypes.Ground][i].plotData.HighlightOn(groundColor,2);
                    }
                }
            }

            m_highLightScript.SetHighLighter();
        }

        /// <summary>
        /// Passes the stored list itself, so the reset and mark passes both cover the same leaves,
        /// and the FX are recomputed for the current state.
        /// </summary>
        public void UpdateFXAccordingToCurrent()
        {
            SetHighLightLayer(currentlySelectedKeysToHighlight);
        }

        /// <summary>
        /// Undoes SetHighLightLayer: resets the current path's cells, empties the path, switches to
        /// scene light, resets the FX on every unit, and turns off each ground plot highlight.
        /// </summary>
        public void SetNormalSceneLight()
        {
            Debug.Log("SetNormalSceneLight");
            List<UnitManager.TreeItem> listToHighLight = new List<UnitManager.TreeItem>();
            //if we do have structure to highlight set the default color                       
            if (currentlySelectedKeysToHighlight != null && currentlySelectedKeysToHighlight.Count > 0)
            {
                UnitManager.TreeUnit unit = m_UnitManager.GetTargetTreeUnit(currentlySelectedKeysToHighlight);
                listToHighLight = unit.GetAllLeaves(unit);
            }
            for (int i = 0; i < listToHighLight.Count; i++)
            {
                try
                {
                    foreach (BaseUnit cell in listToHighLight[i].cellInfoList)
                    {
                        BuildingUIManager.instance.SetLayer(cell, Color.green);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.Message);
                }
            }
            // Clears in place, so any list earlier passed to SetHighLightLayer is emptied as well.
            currentlySelectedKeysToHighlight.Clear();


            m_highLightScript.SetSceneLight();

            
            for (int i = 0; i < m_UnitManager.m_AllUnits.Count; i++)
            {                
                if (m_UnitManager.m_AllUnits[i].buildingFXUnit != null)
                {
                    m_UnitManager.m_AllUnits[i].buildingFXUnit.ResetFX();
                }
            }
            //highlight grounds back to normal color
            if (m_UnitManager.m_Units.ContainsKey(UnitManager.UnitTypes.Ground))
            {
                for (int i = 0; i < m_UnitManager.m_Units[UnitManager.UnitTypes.Ground].Count; i++)
                {
                    if (m_UnitManager.m_Units[UnitManager.UnitTypes.Ground][i].plotData != null)
                    {
                        m_UnitManager.m_Units[UnitManager.UnitTypes.Ground][i].plotData.HighlightOff(groundColor);
                    }
                }
            }
        }


        /// <summary>
        /// Collects characters up to and including the charBreakValue-th ch. ("a_b_c", 2, '_')
        /// gives "a_b_". With fewer occurrences the whole string comes back. With charBreakValue 0
        /// the check passes after the first character unless that character is ch, so ("abc", 0,
        /// '_') gives "a".
        /// </summary>
        private string GetLODStrTillChar(string fullSTR, int charBreakValue, char ch)
        {
            int counter = 0;
            string totalStrToCutFar = "";
            foreach (char c in fullSTR)
            {
                totalStrToCutFar += c;
                if (ch == c)
                {
                    counter++;
                }
                if (counter == charBreakValue)
                {
                    return totalStrToCutFar;
                }
            }
            return totalStrToCutFar;
        }
        /// <summary>
        /// Counts the occurrences of ch; ("a_b_c", '_') gives 2.
        /// </summary>
        private int GetCharCount(string str,char ch)
        {
            int counter = 0;
            foreach (char c in str)
            {                
                if (ch == c)
                {
                    counter++;
                }                
            }
            return counter;
        }

        #region Button Sub Menus
        /// <summary>
        /// Each Show*Panel method sets the highlight path first and then switches panels, so
        /// SetHighLightLayer sees the game state from before SwitchContruPanel cancels the
        /// construction command.
        /// </summary>
        public void ShowResourcesPanel()
        {            
            List<int> keys = new List<int>();
            keys.Add(0);
            SetHighLightLayer(keys);

            SwitchContruPanel(m_ResourceGroup,BackOptions.SelectType);
        }

        public void ShowPowerPanel()
        {
            List<int> keys = new List<int>();
            keys.Add(1);
            SetHighLightLayer(keys);

            SwitchContruPanel(m_PowerGroup, BackOptions.SelectType);
        }

        public void ShowAdminPanel()
        {
            List<int> keys = new List<int>();
            keys.Add(2);
            SetHighLightLayer(keys);

            SwitchContruPanel(m_AdminGroup, BackOptions.SelectType);
        }

        public void ShowHabitaPanel()
        {
            List<int> keys = new List<int>();
            keys.Add(3);
            SetHighLightLayer(keys);

            SwitchContruPanel(m_HabitaGroup, BackOptions.SelectType);
        }

        public void ShowPublicServicePanel()
        {
            List<int> keys = new List<int>();
            keys.Add(4);
            SetHighLightLayer(keys);

            SwitchContruPanel(m_PublicServicesGroup, BackOptions.SelectType);
        }
        /// <summary>
        /// Path [4, 0] stands for PublicServices then Education, and back returns to the
        /// public-services panel.
        /// </summary>
        public void ShowEducationPanel()
        {
            List<int> keys = new List<int>();
            keys.Add(4);
            keys.Add(0);
            SetHighLightLayer(keys);

            SwitchContruPanel(m_EducationGroup, BackOptions.PublicServices);
        }
        public void ShowSecurityPanel()
        {
            List<int> keys = new List<int>();
            keys.Add(4);
            keys.Add(4);
            SetHighLightLayer(keys);

            SwitchContruPanel(m_SecurityGroup, BackOptions.PublicServices);
        }
        public void ShowFirePanel()
        {
            List<int> keys = new List<int>();
            keys.Add(4);
            keys.Add(5);
            SetHighLightLayer(keys);

            SwitchContruPanel(m_FireGroup, BackOptions.PublicServices);
        }
        public void ShowHealthPanel()
        {
            List<int> keys = new List<int>();
            keys.Add(4);
            keys.Add(2);
            SetHighLightLayer(keys);

            SwitchContruPanel(m_HealthGroup, BackOptions.PublicServices);
        }
        public void ShowWastePanel()
        {
            List<int> keys = new List<int>();
            keys.Add(4);
            keys.Add(3);
            SetHighLightLayer(keys);

            SwitchContruPanel(m_WasteGroup, BackOptions.PublicServices);
        }
        public void ShowRecreationPanel()
        {
            List<int> keys = new List<int>();
            keys.Add(4);
            keys.Add(1);
            SetHighLightLayer(keys);

            SwitchContruPanel(m_RecreationGroup, BackOptions.PublicServices);
        }
        public void ShowGoodsPanel()
        {
            List<int> keys = new List<int>();
            keys.Add(5);
            SetHighLightLayer(keys);

            SwitchContruPanel(m_GoodsPanel, BackOptions.SelectType);
        }
         public void ShowFarmsPanel()
        {
            List<int> keys = new List<int>();
            keys.Add(5);
            keys.Add(0);
            SetHighLightLayer(keys);

            SwitchContruPanel(m_FarmsPanel, BackOptions.Goods);
        }
        public void ShowCommercePanel()
        {
            List<int> keys = new List<int>();
            keys.Add(5);
            keys.Add(1);
            SetHighLightLayer(keys);

            SwitchContruPanel(m_CommercePanel, BackOptions.Goods);
        }
        /// <summary>
        /// Sets no highlight path, so the path of the panel shown before, for example [5] from
        /// Goods, stays in effect.
        /// </summary>
        public void ShowFactoryPanel()
        {
            SwitchContruPanel(m_FactoryPanel, BackOptions.Goods);
        }
        #endregion

        /// <summary>
        /// Builds an icon path such as "BuildingIcons/WaterTower_Locked_128" for a locked type.
        /// When Resources.Load finds no sprite it returns null and the button keeps its old image.
        /// Ground is skipped, and the backing "Panel_" image gets the locked or unlocked
        /// construction sprite.
        /// </summary>
        public void HandleConstruPermissions()
        {
            Debug.Log("HandleConstruPermissions");
            foreach (KeyValuePair<UnitManager.UnitTypes, Button> item in m_ConstruBtnList)
            {
                if (item.Key != UnitManager.UnitTypes.Ground)
                {                    
                    string path = "BuildingIcons/" + item.Key.ToString();
                    if (!m_UnitManager.m_Unlocked.Contains(item.Key))
                    {
                        path += "_Locked";
                    }
                    Sprite sprite = Resources.Load<Sprite>(path + "_128");
                    if (sprite != null)
                    {
                        item.Value.image.sprite = sprite;
                    }

                    if (m_ConstruPanelList.ContainsKey(item.Key))
                    {
                        m_ConstruPanelList[item.Key].GetComponent<Image>().sprite = m_UnitManager.m_Unlocked.Contains(item.Key)	? GUIDefs.m_BtnConstruSprite : GUIDefs.m_BtnConstruLockedSprite;
                    }
                }
            }
        }

        /// <summary>
        /// Turns off the outline of the plot marked for demolition and forgets that plot, so a
        /// demolition choice does not survive into construction.
        /// </summary>
        public void CheckDeconstructionOff()
        {
            if (gridManager.currentlySelectedPlotForDestruction != null)
            {
                gridManager.currentlySelectedPlotForDestruction.outLineScript.enabled = false;
                gridManager.currentlySelectedPlotForDestruction = null;
            }
        }
        /// <summary>
        /// Both opening and closing reset the menu to the root panel with normal lighting, so the
        /// panel always reopens at the category list.
        /// </summary>
        public void ToggleConstruPanel()
        {
            m_GameManager.CancelConstruCommand();
            CheckDeconstructionOff();

            SwitchContruPanel(m_SelectTypePanel,BackOptions.SelectType);//By default we must prepare scene
            m_BtnBack.SetActive(false);
            SetNormalSceneLight();

            if (m_ConstruPanelVisible)
            {
                HideConstruPanel();
            }
			else
			{
				ShowConstruPanel();
			}
		}

        /// <summary>
        /// A sub-panel records its parent when it is shown. For example, Education stored
        /// PublicServices, so back reopens the public-services panel.
        /// </summary>
        public void BackButtonClicked()
        {
            switch(m_BackOption)
            {
                case BackOptions.SelectType:
                    ShowSelectTypeGroup();
                    break;
                case BackOptions.Goods:
                    ShowGoodsPanel();
                    break;
                case BackOptions.PublicServices:
                    ShowPublicServicePanel();
                    break;
            }
        }
		/// <summary>
		/// Resets the three toolbar sprites and then marks the construct button with its mouse-over
		/// sprite while the panel is open.
		/// </summary>
		public void ShowConstruPanel()
		{
            CancelAllButtons();

			m_BtnConstruct.GetComponentInChildren<Image>().sprite = GUIDefs.m_BtnConstructMO;

			m_ConstruPanel.SetActive(true);
			m_ConstruPanelVisible = true;
		}

        private void CancelAllButtons()
        {
            m_BtnAddGround.GetComponentInChildren<Image>().sprite = GUIDefs.m_BtnAddGround;
            m_BtnDestruct.GetComponentInChildren<Image>().sprite = GUIDefs.m_BtnDestruct;
            m_BtnConstruct.GetComponentInChildren<Image>().sprite = GUIDefs.m_BtnConstruct;
        }

		/// <summary>
		/// Awake passes false to skip the cancel; every other caller here uses the default true.
		/// </summary>
		public void HideConstruPanel(bool forceCancel = true)
		{
            CancelAllButtons();

            if (forceCancel)
				m_GameManager.CancelConstruCommand();
			
			m_ConstruPanel.SetActive(false);
			m_ConstruPanelVisible 						= false;
		}
		
		/// <summary>
		/// Reads the button under the pointer through pointerEnter and starts construction only for
		/// a registered type that the unit manager lists as unlocked.
		/// </summary>
		public	void OnUnitClick(BaseEventData e)
		{
			Button btn = ((PointerEventData)e).pointerEnter.GetComponentInChildren<Button>();

			if (btn != null && m_Commands.ContainsKey(btn.name) && m_UnitManager.m_Unlocked.Contains(m_Commands[btn.name]))
			{
				ConstructGeneric(m_Commands[btn.name]);
			}
		}
		
		/// <summary>
		/// Builds the type last shown in the info panel; nothing happens while ground must be added
		/// first.
		/// </summary>
		public void BtnConstruClick()
		{
            if (m_MustAddGround)
                return;
                        
            ConstructGeneric(m_LastShow);
		}
		
		/// <summary>
		/// The caption message is HUD_None offset by the unit type plus 1, so type 3 reads message
		/// HUD_None + 4, and Substring(1) drops the first character of its text. The panel follows
		/// the mouse x at a fixed height of 100.
		/// </summary>
		public	void ShowInfoPanel(UnitManager.UnitTypes unitType)
		{
            Debug.Log("ShowInfoPanel");
            m_LastShow = unitType;
			m_InfoPanel.SetActive(true);			
            m_InfoCaption.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_None + (int)unitType + 1, false).Text.Substring(1);
			m_InfoPanel.transform.position = new Vector3(Input.mousePosition.x, 100, Input.mousePosition.z);

            m_InfoTexSize.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Size).Text + ": " + DefaultUnitSettings.GetInstance().m_UnitSettings[unitType].m_Size.x.ToString() + " X " + DefaultUnitSettings.GetInstance().m_UnitSettings[unitType].m_Size.y.ToString();
            m_InfoTextCost.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Cost).Text + ": " + DefaultUnitSettings.GetInstance().m_UnitSettings[unitType].m_SetupCost.ToString() + " " + LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Usage).Text + ": " + DefaultUnitSettings.GetInstance().m_UnitSettings[unitType].m_UsageCost.ToString();
            
            // Slot 0 always holds power usage; consumable resources start at slot 1.
            m_NeededResourcesTxt[0].text = DefaultUnitSettings.GetInstance().m_UnitSettings[unitType].m_PowerUsage.ToString(); 
            
            // index is incremented before use, so the first positive resource goes into slot 1.
            // With 8 slots, at most seven resources with a positive amount fit.
            int index	= 0;
            //Check the needed consumable resources.
            foreach (KeyValuePair<BaseUnit.ColonyResources, int> resPair in DefaultUnitSettings.GetInstance().m_UnitSettings[unitType].m_ResourceUsage)
            {
				if (resPair.Value > 0)
				{
					index++;				
					m_NeededResourcesTxt[index].text							= resPair.Value.ToString();
					m_NeededResourcesImg[index].gameObject.SetActive(true);
					// For example, needing 5 while 3 have been extracted shows the error color;
					// needing 3 while 5 have been extracted shows the normal body color.
					m_NeededResourcesTxt[index].color							= resPair.Value <= m_UnitManager.m_Extracted[resPair.Key] ? GUIDefs.m_BodyTextFontColor : GUIDefs.m_BodyTextFontColorError;
					m_NeededResourcesImg[index].sprite							= GUIDefs.m_ResourceImg[resPair.Key];
				}
            }            

			//Clear the unused resource slots.
			for (int i = index + 1; i < m_NeededResourcesTxt.Length; i++)
			{
				// With two resources, slots 1 and 2 are used and slots 3 to 7 are blanked and
				// their icons hidden.
				m_NeededResourcesTxt[i].text = "";
				m_NeededResourcesImg[i].gameObject.SetActive(false);
			}

            // Lists the required unit types that have no entry in m_Units, separated by commas.
            // When CanConstructObeyMaxCount returns true, that list is replaced by the
            // max-instances message. The text is always shown in the error color.
            if (m_Requirements != null)
            {
                m_Requirements.text = string.Empty;
                foreach (UnitManager.UnitTypes unit in DefaultUnitSettings.GetInstance().m_UnitRequeriments[unitType])
                {
                    if (!m_UnitManager.m_Units.ContainsKey(unit))
                    {
                        if (!string.IsNullOrEmpty(m_Requirements.text))
                        {
                            m_Requirements.text += ", ";
                        }
                        m_Requirements.text += LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_None + (int)unit + 1).Text;
                    }
                }
                if (m_UnitManager.CanConstructObeyMaxCount(unitType))
                {
                    m_Requirements.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.MaxInstancesReachedText).Text;
                }

                m_Requirements.color = GUIDefs.m_BodyTextFontColorError;
            }
		}

        public void HideInfoPanel()
		{			
			m_InfoPanel.SetActive(false);
		}

		/// <summary>
		/// Fills the info panel for the hovered button and, for an unlocked type, sets the
		/// mouse-over construction sprite behind it.
		/// </summary>
		public	void OnUnitConstruButtonMouseOver(BaseEventData e)
		{
            Debug.Log("OnUnitConstruButtonMouseOver");
			Button btn = ((PointerEventData)e).pointerEnter.GetComponentInChildren<Button>();

			if (btn != null && m_Commands.ContainsKey(btn.name))
			{
				UnitManager.UnitTypes unitType 			= m_Commands[btn.name];
				ShowInfoPanel(unitType);

				// The indexer throws if an unlocked type has a button but no matching "Panel_"
				// image.
				if (m_UnitManager.m_Unlocked.Contains(unitType))
					m_ConstruPanelList[unitType].sprite = GUIDefs.m_BtnConstruMOSprite;
			}
		}
		
		/// <summary>
		/// Hides the info panel and, for an unlocked type, restores the normal construction sprite
		/// behind the button the pointer left.
		/// </summary>
		public	void OnUnitConstruButtonMouseOut(BaseEventData e)
		{
			HideInfoPanel();
			
			Button btn = ((PointerEventData)e).pointerEnter.GetComponentInChildren<Button>();

			if (btn != null && m_Commands.ContainsKey(btn.name))
			{
				UnitManager.UnitTypes unitType 			= m_Commands[btn.name];

				if (m_UnitManager.m_Unlocked.Contains(unitType))
					m_ConstruPanelList[unitType].sprite = GUIDefs.m_BtnConstruSprite;
			}
		}

		/// <summary>
		/// Highlight and panel are cleared even when there is nothing to demolish; the Destroying
		/// state is entered only after at least one unit exists.
		/// </summary>
		public void Destruct()
		{            
            SetNormalSceneLight();
			if (m_ConstruPanelVisible)
			{
				HideConstruPanel();
			}

			if (m_MustAddGround)
				return;

			m_GameManager.SetGameState(GameManager.GameStates.Destroying);
		}
		
		/// <summary>
		/// Fixed shortcuts that all go through ConstructGeneric, so the cost checks and
		/// highlighting stay the same as for menu clicks.
		/// </summary>
		public	void		ConstructGround()							{ ConstructGeneric(UnitManager.UnitTypes.Ground); }
		public	void		ConstructAppartmentFloor()					{ ConstructGeneric(UnitManager.UnitTypes.Apartments); }
        public	void		ConstructNuclearPowerPlant()				{ ConstructGeneric(UnitManager.UnitTypes.NuclearPowerPlant); }
        public	void		ConstructEolicPowerPlant()					{ ConstructGeneric(UnitManager.UnitTypes.WindPowerPlant); }
        public	void		ConstructWaterTower()						{ ConstructGeneric(UnitManager.UnitTypes.WaterTower); }
        public	void		ConstructAdmin()							{ ConstructGeneric(UnitManager.UnitTypes.Administration); }
		public	void		LevelUpAdmin()								{ }
		
		public	void		LevelUpApto()								{ }
		
        public void AddFloor()
        {

        }
        /// <summary>
        /// Selects ground first, so the unit manager's ghost is ground when the coroutine places
        /// the grid of units.
        /// </summary>
        public void CreateSeveralUnits()
        {
            int count = 100;
            //Set to Ground - need to create ground in order that Spawn can do it condition
            ConstructGeneric(UnitManager.UnitTypes.Ground);
            StartCoroutine(CreateSeveralUnits(count, count));
        }
        /// <summary>
        /// Places one unit per cell over an iCount by jCount grid, one per frame. Cell (i, j) sits
        /// at the grid cell center of the origin plus (i * CELL_SIZE, 0, j * CELL_SIZE), with y
        /// forced to 0. For 100 by 100 this makes 10,000 units.
        /// </summary>
        IEnumerator CreateSeveralUnits(int iCount, int jCount)
        {
            UnitManager unitManager   = GetComponentInParent<UnitManager>();
            GridManager gridManager   = GetComponentInParent<GridManager>();
            Vector3 cellCenter        = gridManager.GetCellCenter(Vector3.zero);
            Vector3 mousePosition, position, endPosition;
            gridManager.CalculateMousePositions(unitManager.m_Ghost, cellCenter, out mousePosition, out position, out endPosition);

            // The (0, 0) cell is created here, which is why the loop skips i == 0 and j == 0.
            unitManager.CreateUnit(unitManager.m_Ghost.m_UnitType, absUnit.Rotations.Normal, position, endPosition);
            yield return new WaitForEndOfFrame();
            for (int i = 0; i < iCount; i++)
            {
                for (int j = 0; j < jCount; j++)
                {
                    if (i == 0 && j == 0) continue;
                    Vector3 progressiveCellCenter = new Vector3(cellCenter.x + (i * GridManager.CELL_SIZE), 0 , cellCenter.z + (j * GridManager.CELL_SIZE));
                    gridManager.CalculateMousePositions(unitManager.m_Ghost, progressiveCellCenter, out mousePosition, out position, out endPosition);

                    unitManager.CreateUnit(unitManager.m_Ghost.m_UnitType, absUnit.Rotations.Normal, position, endPosition);
                    yield return new WaitForEndOfFrame();
                }          
            }
        }


        /// <summary>
        /// Closes the construction panel with its default cancel and hides the info panel.
        /// </summary>
        public void Hide()
		{
			HideConstruPanel();
			HideInfoPanel();
		}
		
		/// <summary>
		/// Does nothing unless BaseUnit.CanConstruct returns a result containing the OK reason for
		/// the current money and extracted resources. Hide runs before SetGameState, so the cancel
		/// inside HideConstruPanel happens before the CreatingUnit state is set.
		/// </summary>
		void ConstructGeneric(UnitManager.UnitTypes unitType)
		{
            CheckDeconstructionOff();

			UnitManager 	unitManager = GetComponentInParent<UnitManager>();
			GameManager		gameManager = GetComponentInParent<GameManager>();
			
			if (BaseUnit.CanConstruct(unitType, gameManager.m_Money, unitManager.m_Extracted).ContainsKey(BaseUnit.ConstructReasons.OK))
			{
				Hide();
				m_GameManager.SetGameState(GameManager.GameStates.CreatingUnit);
				
                m_GameManager.SetSelectedUnitType(unitType);
                if (unitType != UnitManager.UnitTypes.Ground)
                {                    
                    // Adds the building's index inside its group to the current path. For example,
                    // [4, 0] with University (index 3) becomes [4, 0, 3], which then highlights
                    // that single building's tree node.
                    int[] keys = new int[currentlySelectedKeysToHighlight.Count+1];                    
                    for (int i = 0; i < currentlySelectedKeysToHighlight.Count; i++)//copy elements
                    {
                        keys[i] = currentlySelectedKeysToHighlight[i];
                    }
                    keys[keys.Length - 1] = GetIndexFromAppGroup(unitType.ToString());
                    List<int> listToAdd = new List<int>();
                    for (int i = 0; i < keys.Length; i++)
                    {
                        listToAdd.Add(keys[i]);
                    }
                    SetHighLightLayer(listToAdd);
                }
                else
                {
                    Debug.Log("Setting normal scene light for ground");
                    //highlight grounds for creating something new
                    if (m_GameManager.GetGameState() != GameManager.GameStates.CreatingUnit)
                        return;
                    if (m_UnitManager.m_Units.ContainsKey(UnitManager.UnitTypes.Ground))
                    {
                        for (int i = 0; i < m_UnitManager.m_Units[UnitManager.UnitTypes.Ground].Count; i++)
                        {
                            if (m_UnitManager.m_Units[UnitManager.UnitTypes.Ground][i].plotData != null)
                            {
                                m_UnitManager.m_Units[UnitManager.UnitTypes.Ground][i].plotData.HighlightOn(groundColor,2);
                            }
                        }
                    }
                }

            }
		}

        /// <summary>
        /// Starts the save and resume coroutines side by side and closes the pause menu without
        /// waiting for either.
        /// </summary>
        public void Save()
        {
            StartCoroutine(m_GameManager.Save());
            StartCoroutine(m_GameManager.Resume());
            CloseMenuPanel();
        }

        /// <summary>
        /// Pauses the game through the game manager before showing the menu; CloseMenu or Save
        /// later resume it.
        /// </summary>
        public void ShowInGameMenu()
		{
			m_HasMenuVisible			= true;
			
			m_GameManager.Pause();
			m_Menu.SetActive(true);
		}

		/// <summary>
		/// The scene loads once the save coroutine has finished.
		/// </summary>
		public void LoadMainScreen()
		{
            Save();
            StartCoroutine(LoadMainScreenWhenSaved());
		}

		/// <summary>
		/// Polls m_IsSaving once per frame and loads "MainMenuScene" once it reads false.
		/// </summary>
		IEnumerator LoadMainScreenWhenSaved()
		{
            while (m_GameManager.m_IsSaving)
                yield return null;
            SceneManager.LoadScene("MainMenuScene");
		}

		public void CloseMenuPanel()
		{
			m_Menu.SetActive(false);
			m_HasMenuVisible 		= false;
		}

		/// <summary>
		/// Hides the pause menu and starts the game manager's resume coroutine.
		/// </summary>
		public void CloseMenu()
		{
            CloseMenuPanel();

            StartCoroutine(m_GameManager.Resume());
		}

        /// <summary>
        /// Returns the index of the building inside its building group enum, or 0 if not found.
        /// </summary>
        /// <param name="buildingName"></param>
        /// <returns></returns>
        private int GetIndexFromAppGroup(string buildingName)
        {
            // Searches the groups in a fixed order and returns the first match's declared value,
            // so "HighSchool" gives 2. A name found in no group returns 0, the same as the first
            // member of any group.
            string[] all = Enum.GetNames(typeof(ResourcesBuildings));
            for (int i = 0; i < all.Length; i++)
            {
                if(buildingName==all[i])
                {
                    return (int)(ResourcesBuildings)Enum.Parse(typeof(ResourcesBuildings), buildingName);
                }
            }
            
            all = Enum.GetNames(typeof(PowerBuildings));
            for (int i = 0; i < all.Length; i++)
            {
                if (buildingName == all[i])
                {
                    return (int)(PowerBuildings)Enum.Parse(typeof(PowerBuildings), buildingName);
                }
            }

            all = Enum.GetNames(typeof(AdminBuildings));
            for (int i = 0; i < all.Length; i++)
            {
                if (buildingName == all[i])
                {
                    return (int)(AdminBuildings)Enum.Parse(typeof(AdminBuildings), buildingName);
                }
            }

            all = Enum.GetNames(typeof(ColonyBuildings));
            for (int i = 0; i < all.Length; i++)
            {
                if (buildingName == all[i])
                {
                    return (int)(ColonyBuildings)Enum.Parse(typeof(ColonyBuildings), buildingName);
                }
            }

            all = Enum.GetNames(typeof(EducationBuildings));
            for (int i = 0; i < all.Length; i++)
            {
                if (buildingName == all[i])
                {
                    return (int)(EducationBuildings)Enum.Parse(typeof(EducationBuildings), buildingName);
                }
            }

            all = Enum.GetNames(typeof(RecreationBuildings));
            for (int i = 0; i < all.Length; i++)
            {
                if (buildingName == all[i])
                {
                    return (int)(RecreationBuildings)Enum.Parse(typeof(RecreationBuildings), buildingName);
                }
            }
            all = Enum.GetNames(typeof(HealthBuildings));
            for (int i = 0; i < all.Length; i++)
            {
                if (buildingName == all[i])
                {
                    return (int)(HealthBuildings)Enum.Parse(typeof(HealthBuildings), buildingName);
                }
            }

            all = Enum.GetNames(typeof(WasteBuildings));
            for (int i = 0; i < all.Length; i++)
            {
                if (buildingName == all[i])
                {
                    return (int)(WasteBuildings)Enum.Parse(typeof(WasteBuildings), buildingName);
                }
            }

            all = Enum.GetNames(typeof(SecurityBuildings));
            for (int i = 0; i < all.Length; i++)
            {
                if (buildingName == all[i])
                {
                    return (int)(SecurityBuildings)Enum.Parse(typeof(SecurityBuildings), buildingName);
                }
            }

            all = Enum.GetNames(typeof(FireBuildings));
            for (int i = 0; i < all.Length; i++)
            {
                if (buildingName == all[i])
                {
                    return (int)(FireBuildings)Enum.Parse(typeof(FireBuildings), buildingName);
                }
            }

            all = Enum.GetNames(typeof(FarmBuildings));
            for (int i = 0; i < all.Length; i++)
            {
                if (buildingName == all[i])
                {
                    return (int)(FarmBuildings)Enum.Parse(typeof(FarmBuildings), buildingName);
                }
            }

            all = Enum.GetNames(typeof(CommerceBuildings));
            for (int i = 0; i < all.Length; i++)
            {
                if (buildingName == all[i])
                {
                    return (int)(CommerceBuildings)Enum.Parse(typeof(CommerceBuildings), buildingName);
                }
            }

            return 0;
        }
        #endregion
    }
}
