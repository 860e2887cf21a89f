using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LorroVel.nStations.Achievements;
using LorroVel.nStations.DataManagement;
using LorroVel.nStations.FrameWork;
using LorroVel.nStations.GUI;
using LorroVel.nStations.Persons;
using LorroVel.nStations.Units;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;


/*
    Summary:
    This class handle initial data loading from previous saved games and do the update on
    each of the game managers which include:
    1) Population Manager
    2) Income Manager
    3) Camera Manager
    4) Grid Mananger
    5) Unit Manager
    6) Warning Manager
    7) Achievement Manager on Troophies/Mission
    8) On the mouse actions to add/remove units
 */
namespace LorroVel.nStations.Controllers
{
    public class GameManager : MonoBehaviour
    {
        // Class used to handle Initial load and Unload of the game instance
        #region Initialization and Deserialization 
        public enum GameStates
        {
            None,
            Loading,
            Playing,
            CreatingUnit,
            Destroying,
            Paused
        }
        #endregion

        /// <summary>
        /// One NCard is worth this many level points, before the level-up multiplier is applied.
        /// </summary>
        public const int LEVEL_UP_NCARD_RELATION = 10;

        #region Private memeber variables

        // Comps
        [HideInInspector] public GridManager m_GridManager; // Public for other to get acces and do the grid overlay.
        [HideInInspector] public UnitManager m_UnitManager; // Unit management
        [HideInInspector] public PopulationManager m_PopulationManager; // Population Managment.
        public IncomeManager m_IncomeManager; // Income Manager.
        private CameraManager m_CameraManager; // Camera Controler
        private GameMenu m_GameMenu; // Reference to read visibility of the panel windows.
        private WarningManager m_WarningManager;
        private TrophiesManager m_TrophiesManager;
        private MissionsManager m_MissionsManager;
        private GameData m_GameData; // handle of the loaded data file
        private SummaryData m_SummaryData; // handle of the loaded data file

        private System.DateTime m_DtStartGame;

        private SavingAnimation m_SavingAnimation;
        private int levelPoints;
        /// <summary>
        /// Starts at None, so the first SetGameState call (Loading) always differs and informs the
        /// other managers.
        /// </summary>
        private GameStates m_GameState = GameStates.None;
        [HideInInspector] public int m_Money;

        // Last ground spot found on the raycast. Used for the outliner object selection
        // to indicate the object on focus.
        PlotData plotMeta;

        private UnitManager.UnitTypes m_SelectedUnitType = UnitManager.UnitTypes.Apartments;

        #endregion

        #region Public members

        /// <summary>
        /// The setter skips the write when the value is unchanged.
        /// </summary>
        public int m_LevelPoints
        {
            get => levelPoints;
            set
            {
                // Only perform the change when have some changes.
                if (levelPoints != value)
                {
                    levelPoints = value;
                }
            }
        }

        public bool m_IsSaving
        {
            get;
            set;
        }

        /// <summary>
        /// Example: 5 points plus 2 NCards with multiplier 1.5 gives RoundToInt((5 + 20) * 1.5) =
        /// 38.
        /// </summary>
        public int m_LevelPointsAndNCards => Mathf.RoundToInt((m_LevelPoints + (m_UnitManager.m_NCards * LEVEL_UP_NCARD_RELATION)) * m_UnitManager.m_LevelUpMultiplier);


        #endregion


        #region MonoBehaviour Methods

        /// <summary>
        /// Runs as a coroutine. The state stays Paused until the end of the frame has passed and
        /// any save in progress has finished.
        /// </summary>
        public IEnumerator Resume()
        {
            // we need the frame to be spent to give the mouse enough time to reset its position (in situation that its position was in the back of the window when Pause was asked.
            // We also need the saving to be finished else the mouse wheel will keep persisting the files on the folder
            yield return new WaitForEndOfFrame();
            // Wait unit any pending save is finished.
            while (m_IsSaving)
            {
                yield return new WaitForEndOfFrame();
            }
            SetGameState(GameStates.Playing);
            yield return null;
        }

        public void Pause()
        {
            SetGameState(GameStates.Paused);
            // Clean the cursor that may be left.
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }

        public void ConsumeLevelUpPoints(int points)
        {
            // Level points are compared after scaling by the multiplier, while m_LevelPoints
            // itself is stored unscaled.
            int unitPoints = Mathf.RoundToInt(m_LevelPoints * m_UnitManager.m_LevelUpMultiplier);
            // When the scaled level points are enough, the cost is divided by the multiplier back
            // into stored units, rounded.
            if (points <= unitPoints)
            {
                m_LevelPoints -= Mathf.RoundToInt(points / m_UnitManager.m_LevelUpMultiplier);
            }
            else
            {
                int ncardPoints = Mathf.RoundToInt(LEVEL_UP_NCARD_RELATION * m_UnitManager.m_LevelUpMultiplier);
                int startRemaingPoints = points;
                // This changes only the local points copy. unitPoints becomes the negative
                // shortfall, since it was reduced by the full cost.
                points -= unitPoints;
                unitPoints -= startRemaingPoints;

                // NCards are spent one at a time, each adding ncardPoints, until the shortfall is
                // covered or no cards remain. With no cards left, unitPoints can stay negative.
                while (unitPoints < 0 && m_UnitManager.m_NCards > 0)
                {
                    unitPoints += ncardPoints;
                    --m_UnitManager.m_NCards;
                }

                // Any surplus from the last card is scaled back into stored level points.
                m_LevelPoints = Mathf.RoundToInt(unitPoints / m_UnitManager.m_LevelUpMultiplier);
            }
        }

        public System.DateTime m_CurrDate { get; set; }

        public bool m_IsPaused
        {
            get;
            set;
        }

        private void Awake()
        {
            // Frame rate matters because Update advances the in-game date by one day per real
            // second.
            Application.targetFrameRate = 60; // Frame Limit Setup.

            // Initialize variables
            m_IsPaused = false;
            m_IsSaving = false;

            GetComponentInParent<AudioSource>().volume = Preferences.GetInstance().m_BkgSoundVolume;
            GetComponentInParent<AudioSource>().Play();

            m_GridManager = GetComponentInParent<GridManager>(); // Instantiate Comps with the prefab's script handles
            m_GridManager.OnCreateUnitRequested += M_GridManager_OnUnitCreateRequested;
            m_GridManager.OnGhostMoved += M_GridManager_OnGhostMoved;
            m_GridManager.OnGhostRotationRequested += M_GridManager_OnGhostRotateRequest;
            m_GridManager.OnDestroyerMoved += M_GridManager_OnDestroyerMoved;
            m_GridManager.OnDestroyUnitRequested += M_GridManager_OnDestroyUnitRequested;
            m_UnitManager = GetComponentInParent<UnitManager>();
            m_PopulationManager = GetComponentInParent<PopulationManager>();
            m_GameMenu = GetComponentInParent<GameMenu>();
            m_IncomeManager = GetComponentInParent<IncomeManager>();
            // The camera is found by the GameObject name "CameraRig"; renaming that object breaks
            // this lookup.
            m_CameraManager = GameObject.Find("CameraRig").GetComponent<CameraManager>(); // Root node is part of the structure.
            m_WarningManager = GetComponentInParent<WarningManager>(); // Root node is part of the structure.
            m_SavingAnimation = GetComponentInParent<SavingAnimation>(); // Root node is part of the structure.
            m_TrophiesManager = GetComponentInParent<TrophiesManager>(); // Root node is part of the structure.
            m_TrophiesManager.OnNewTrophyAchieved += M_TrophiesManager_OnNewTrophyAchieved;
            m_MissionsManager = GetComponentInParent<MissionsManager>(); // Root node is part of the structure.
            m_MissionsManager.OnMissionCompleted += M_MissionsManager_OnMissionCompleted;


            // File handle to grab game data from
            m_GameData = GameData.m_CurrentData ?? new GameData(true);
            m_SummaryData = SummaryData.m_CurrentData ?? new SummaryData();

            // Money is also read again in LoadData, which runs one frame later.
            m_Money = m_SummaryData.m_Money;
            m_CurrDate = m_GameData.m_CurrDateTime;

            // Set status
            SetGameState(GameStates.Loading);

            // Loading is deferred to a coroutine that waits one frame first, so the parent
            // components have run their own Awake before Restore is called.
            StartCoroutine(LoadData());
        }

        private void M_MissionsManager_OnMissionCompleted(object sender, Mission e)
        {
            m_UnitManager.m_NCards += e.m_Reward;
        }

        private void M_TrophiesManager_OnNewTrophyAchieved(object sender, Trophy e)
        {
            // This event will be triggered on update if we achieve new trophy.
            m_UnitManager.m_NCards += e.m_Reward;
        }

        // Use this for initialization
        private void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // No need for a frame update while game is not being simulated
            if (m_IsPaused)
            {
                return;
            }

            // Sync data on associated managers
            float deltaTime = Time.deltaTime;
            // One second of real time equals one in-game day.
            m_CurrDate = m_CurrDate.AddDays(deltaTime);

            // Monitors overlay mouse event from the Unity GUI.
            if (EventSystem.current.IsPointerOverGameObject() || m_GameMenu.m_HasMenuVisible) // If mouse is over the Unity's EventSystem skip other codes on the update.
            {
                if (Input.GetMouseButtonDown(UnityDefs.MOUSE_LEFT_BUTTON))
                {
                    Cursor.SetCursor(GUIDefs.m_CursorClicked, Vector2.zero, CursorMode.Auto);
                }
                else
                {
                    Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
                }
            }
            else
            {
                // This will only affect if we are not under GUI stuff
                if (m_UnitManager.m_cursorData.m_Cursor == null && m_CameraManager.m_cursorData.m_Cursor == null)
                {
                    Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
                }
                else if (m_UnitManager.m_cursorData.m_Cursor != null)
                {
                    Cursor.SetCursor(m_UnitManager.m_cursorData.m_Cursor, m_UnitManager.m_cursorData.hotSpot, CursorMode.Auto);
                }
                else if (m_CameraManager.m_cursorData.m_Cursor != null)
                {
                    Cursor.SetCursor(m_CameraManager.m_cursorData.m_Cursor, m_CameraManager.m_cursorData.hotSpot, CursorMode.Auto);
                }
            }

            // Handle keyboard
            if (Input.GetKeyDown(KeyCode.S))
            {
                // Saving waits for the paused managers, so the game pauses and resumes around it.
                Pause();
                m_GameMenu.Save();

            }
            else if (Input.GetKeyDown(KeyCode.C))
            {
                StartCoroutine(Capture());
            }
            else if (Input.GetKeyDown(KeyCode.Escape))// To cancel all the grid action
            {
                m_GameMenu.SetNormalSceneLight();
                if (m_GameMenu.m_ConstruPanelVisible)
                {
                    m_GameMenu.HideConstruPanel(true);
                }
                m_GameMenu.CheckDeconstructionOff();
                CancelConstruCommand();
            }
            else if (Input.GetKeyDown(KeyCode.F9)) // To be used on all files updates
            {
                UpgradeFiles();
            }

            // Only perform this check on build mode
            if (IsRunningSimulation() && m_GameState != GameStates.Destroying && m_GridManager.m_LastPlotDataFound != null && m_GameState != GameStates.CreatingUnit)
            {
                // if the new pointing spot is not the same as the old one (to avoid the constant update on the outliner)
                if (plotMeta != null && plotMeta != m_GridManager.m_LastPlotDataFound)
                {
                    plotMeta.HighlightOff(Color.white);
                    m_GridManager.m_LastPlotDataFound.HighlightOn(Color.white, 8f);
                    plotMeta = m_GridManager.m_LastPlotDataFound;
                }
                else if (plotMeta == null) // First selection case
                {
                    plotMeta = m_GridManager.m_LastPlotDataFound;
                    plotMeta.HighlightOn(Color.white, 8f);
                }
            }
            else if (m_GridManager.m_LastPlotDataFound == null)
            {
                // mouse has been passed beyond the map or is not focused on the parent window. 
                // update the last objet pointed(unpoint it)
                if (plotMeta != null)
                {
                    plotMeta.HighlightOff(Color.white);
                    plotMeta = null;
                }
            }
            else if (plotMeta != null)
            {
                plotMeta.HighlightOff(Color.white);
                plotMeta = null;
            }


        }

        // Update panel for the Unit costs and income status
        public void UpdateMoneyBalance()
        {

            // Happiness is -1 until the first month is averaged; it then counts as 0.
            float populationMultiplierFactor = Mathf.Max(m_PopulationManager.m_Happiness, 0);
            // The employed count times happiness times the square root of MultiPoints times
            // AdmLevel is divided by 100 and by 30 days. Example: 300 employed, happiness 50 and a
            // root of 4 give 60000 / 3000 = 20.
            float unitMultiplierFactor = Mathf.Sqrt(m_UnitManager.m_MultiPoints * m_UnitManager.m_AdmLevel);
            int income = Mathf.RoundToInt((m_PopulationManager.m_EmployedCount * populationMultiplierFactor * unitMultiplierFactor) / 100.0f / 30.0f); // 30 days per month
            m_IncomeManager.UpdateExpenses(m_UnitManager.m_UnitCosts);
            m_IncomeManager.UpdateIncome(income);
        }


        #endregion

        #region Construction Commands


        public void CancelConstruCommand()
        {
            // Process command theough state machine
            SetGameState(GameStates.Playing);
        }

        public void SetSelectedUnitType(UnitManager.UnitTypes unitType)
        {
            m_SelectedUnitType = unitType;
            m_UnitManager.CreateGhost(m_SelectedUnitType);
        }


        #endregion

        #region Save and Restore procedures
        public IEnumerator Save() // A coroutine to be displayed a feedback to the user about the saving while also waiting for this process to be finished
        {

            // Resume polls this flag, so it must be cleared at the end even when the save is slow.
            m_IsSaving = true;

            string log = "Start: " + System.DateTime.Now.ToString("hh:mm:ss");
            m_SavingAnimation.Animate(true);

            yield return new WaitForEndOfFrame();

            // Saving waits until the unit and population managers report paused. If the game is
            // not paused, this loop never ends and the flag stays set.
            while (!m_UnitManager.m_IsPaused || !m_PopulationManager.m_IsPaused)
            {
                yield return new WaitForEndOfFrame();
            }

            // The screenshot runs after the end of the frame, so it captures the rendered screen.
            _doCapture();

            var currDt = m_CurrDate;
            var currDtSaving = System.DateTime.Now;
            // Play time is measured since the load or the previous save, and the start is then
            // reset, so time is never counted twice.
            var dtDelta = currDtSaving - m_DtStartGame;

            m_DtStartGame = System.DateTime.Now;  // For the next update

            // Summary data save
            m_SummaryData.m_DtSaved = currDtSaving;

            // Time Played in the game
            m_SummaryData.m_TimePlayed += dtDelta;
            m_SummaryData.m_TimePlayedInSec += Mathf.RoundToInt((float)dtDelta.TotalSeconds);

            m_SummaryData.m_Money = m_Money;
            m_SummaryData.m_NCards = m_UnitManager.m_NCards;
            m_SummaryData.m_Population = m_PopulationManager.m_TotalPopulation; // total by the end of the game.
            m_SummaryData.m_CurrDateTime = currDt;
            m_SummaryData.m_LevelPoints = m_LevelPoints;
            m_SummaryData.m_averageHappiness = m_PopulationManager.m_Happiness;
            m_SummaryData.m_Income = m_IncomeManager.Balance;
            m_SummaryData.Save();

            // Game data save
            m_GameData.m_CurrDateTime = currDt;
            m_GameData.m_UsedMines = m_UnitManager.m_UsedMines;

            log += "\nHumans: " + System.DateTime.Now.ToString("hh:mm:ss");
            // Each collection is cleared before refilling, because Add on an existing key would
            // throw.
            m_GameData.m_Humans.Clear();
            for (int i = 0; i < m_PopulationManager.m_Population.Count; i++)
            {
                m_GameData.m_Humans.Add(m_PopulationManager.m_Population[i].m_Oid, new GameData.HumanPtr(m_PopulationManager.m_Population[i]));
            }

            log += "\nFamilies: " + System.DateTime.Now.ToString("hh:mm:ss");
            m_GameData.m_Families.Clear();
            for (int i = 0; i < m_PopulationManager.m_Families.Count; i++)
            {
                m_GameData.m_Families.Add(m_PopulationManager.m_Families[i].m_Oid, new GameData.FamilyPtr(m_PopulationManager.m_Families[i]));
            }

            log += "\nOcupations: " + System.DateTime.Now.ToString("hh:mm:ss");
            m_GameData.m_Occupations.Clear();

            for (int i = 0; i < m_GridManager.m_Occupations.Values.Count; i++)
            {
                m_GameData.m_Occupations.Add(m_GridManager.m_Occupations.Keys.ElementAt(i), new GameData.GridOccupationPtr(m_GridManager.m_Occupations.Values.ElementAt(i)));
            }

            log += "\nUnits: " + System.DateTime.Now.ToString("hh:mm:ss");
            m_GameData.m_Units.Clear();
            for (int i = 0; i < m_UnitManager.m_AllUnits.Count; i++)
            {
                // Units are written after humans so they can refer to the saved human ids.
                m_GameData.m_Units.Add(new GameData.UnitPtr(m_UnitManager.m_AllUnits[i], m_GameData.m_Humans.Keys.ToList()));
            }

            log += "\nMore: " + System.DateTime.Now.ToString("hh:mm:ss");
            m_GameData.m_Trophies.Clear();
            foreach (KeyValuePair<Trophy.Types, List<Trophy>> pair in m_TrophiesManager.m_Achieved)
            {
                foreach (Trophy trophy in pair.Value)
                {
                    m_GameData.m_Trophies.Add(trophy.m_Id);
                }
            }
            m_GameData.m_CompletedMissions.Clear();
            foreach (Mission mission in m_MissionsManager.m_CompletedMissions)
            {
                m_GameData.m_CompletedMissions.Add(mission.m_Id);
            }

            m_GameData.m_DismissedMissions.Clear();
            foreach (Mission mission in m_MissionsManager.m_DismissedMissions)
            {
                m_GameData.m_DismissedMissions.Add(mission.m_Id);
            }

            m_GameData.m_CurrentMission = m_MissionsManager.m_Current;

            m_GameData.m_UnlockedUnitTypes.Clear();
            m_GameData.m_UnlockedUnitTypes.AddRange(m_UnitManager.m_Unlocked);

            Debug.Log("Col name: " + m_SummaryData.m_ColonyName + " saving summary data");

            Debug.Log("Col name: " + m_GameData.m_ColonyName + "saving game data");

            log += "\nDone: " + System.DateTime.Now.ToString("hh:mm:ss");

            m_GameData.Save();

            log += "\nSaved: " + System.DateTime.Now.ToString("hh:mm:ss");

            Debug.LogWarning(log);

            m_SavingAnimation.Animate(false);
            m_IsSaving = false;

            // Each log step is timestamped so slow save phases show up in the single warning.
            yield return null;

        }

        public void _doCapture()
        {
            ScreenCapture.CaptureScreenshot(SummaryData.GetThumbFileName(m_GameData.m_ColonyName));
        }

        private IEnumerator Capture()
        {

            yield return new WaitForEndOfFrame();
            _doCapture();
            yield return null;
        }

        private IEnumerator LoadData()
        {
            yield return new WaitForEndOfFrame();

            m_DtStartGame = System.DateTime.Now;
            // Restore data to memory
            m_Money = m_SummaryData.m_Money;
            // NCards are set before units are restored, and trophy or mission rewards granted
            // later add to this value.
            m_UnitManager.m_NCards = m_SummaryData.m_NCards;
            m_LevelPoints = m_SummaryData.m_LevelPoints;

            // ReSharper disable once UseObjectOrCollectionInitializer
            Dictionary<System.Guid, Human> humans = new Dictionary<System.Guid, Human>();
            foreach (GameData.HumanPtr humanPtr in m_GameData.m_Humans.Values)
            {
                // Humans are restored first and keyed by id, so families and units can link to
                // them.
                humans.Add(humanPtr.m_Oid, m_PopulationManager.Restore(humanPtr, m_CurrDate));
            }

            foreach (GameData.FamilyPtr familyPtr in m_GameData.m_Families.Values)
            {
                // Create a family with the residents
                List<Human> parents = new List<Human>();
                List<Human> childs = new List<Human>();
                foreach (System.Guid member in familyPtr.m_Parents)
                {
                    // Member ids with no saved human are skipped instead of throwing.
                    if (humans.ContainsKey(member))
                    {
                        parents.Add(humans[member]);
                    }
                }
                foreach (System.Guid member in familyPtr.m_Children)
                {
                    if (humans.ContainsKey(member))
                    {
                        childs.Add(humans[member]);
                    }
                }
                m_PopulationManager.Restore(familyPtr.m_Oid, parents, childs);
            }

            // ReSharper disable once UseObjectOrCollectionInitializer
            Dictionary<System.Guid, BaseUnit> units = new Dictionary<System.Guid, BaseUnit>();
            foreach (GameData.UnitPtr unitPtr in m_GameData.m_Units)
            {
                // A duplicate unit id in the save would throw here and stop loading.
                units.Add(unitPtr.m_Oid, m_UnitManager.Restore(unitPtr, humans, m_PopulationManager));
            }

            // An empty or missing mine record is replaced with a new ResourceUnit.
            if (m_GameData.m_UsedMines == null || m_GameData.m_UsedMines.Count == 0)
            {
                m_GameData.m_UsedMines = new ResourceUnit();
            }
            m_UnitManager.m_UsedMines = m_GameData.m_UsedMines;

            // The grid is restored last because occupations refer to the restored units.
            foreach (KeyValuePair<GridManager.Cell, GameData.GridOccupationPtr> pair in m_GameData.m_Occupations)
            {
                // Restore the grid with the units as well
                m_GridManager.Restore(pair.Key, pair.Value, units);
            }

            m_UnitManager.m_Unlocked.Clear();
            m_UnitManager.m_Unlocked.AddRange(m_GameData.m_UnlockedUnitTypes);
            m_GameMenu.HandleConstruPermissions();

            // Playing is set only after everything is restored, so IsRunningSimulation stays false
            // while loading.
            SetGameState(GameStates.Playing);

            yield return null;
        }

        #endregion

        // Upgrade files with the new added new resources to mined.
        private void UpgradeFiles()
        {

            // No need of a yield loop here in this situation
            foreach (BaseUnit.ColonyResources res in System.Enum.GetValues(typeof(BaseUnit.ColonyResources)))
            {
                // Adds the base amount for every resource to what is available. Each F9 press adds
                // it again.
                m_UnitManager.m_Available[res] = m_UnitManager.m_Available[res] + ResourceUnit.Available[res];
            }
        }

        // Returns the current game state (enum) as the variable private one is innacessible to the othert classes
        public GameStates GetGameState()
        {
            return m_GameState;
        }

        public bool IsRunningSimulation()
        {
            GameStates gameStates = GetGameState();
            // Paused still counts as running, so plot highlighting continues while paused.
            return gameStates != GameStates.None && gameStates != GameStates.Loading;
        }

        // Game state machine
        public void SetGameState(GameStates newGameState) // Sync state in other components
        {
            // Setting the current state again is a no-op, so the other managers are not synced
            // twice.
            if (newGameState != m_GameState)
            {
                // Update class variables for new current
                m_GameState = newGameState;

                // Update other components with new state
                m_GridManager.SyncGameState(newGameState);
                m_UnitManager.SyncGameState(newGameState);
                m_WarningManager.SyncGameState(newGameState);
                m_PopulationManager.SyncGameState(newGameState);
                m_CameraManager.SyncGameState(newGameState);

                // Handle state
                HandleNewState();
            }
        }

        private void HandleNewState() // Control game pause according to new game state
        {
            switch (m_GameState)
            {
                case GameStates.Paused:
                    m_IsPaused = true;
                    break;
                default:
                    m_IsPaused = false;
                    break;
            }
        }


        #region Grid Events

        private void M_GridManager_OnGhostRotateRequest(object sender, GridManager.ClickEventArgs e)
        {
            m_UnitManager.RotateGhost();
        }

        private void M_GridManager_OnGhostMoved(object sender, GridManager.ClickEventArgs e)
        {
            if (m_UnitManager.m_Ghost != null)
            {
                m_UnitManager.MoveGhost(m_SelectedUnitType, e.m_NearPointSquare1, e.m_MeshCenter, false);
            }
        }

        private void M_GridManager_OnUnitCreateRequested(object sender, GridManager.ClickEventArgs e)
        {
            m_UnitManager.CreateUnit(m_SelectedUnitType, absUnit.Rotations.Normal, e.m_NearPointSquare1, e.m_MeshCenter);
        }

        private void M_GridManager_OnDestroyUnitRequested(object sender, GridManager.CenterCellEventArgs e)
        {
            if (e.m_PivotOccupation != null && m_UnitManager.EvaluateDestruction(e.m_PivotOccupation) == UnitManager.DestructionPossibilities.OK)
            {
                // Only the unit returned for the parent link is destroyed, and a null return is
                // skipped.
                BaseUnit unitToDestroy = m_GridManager.RemoveOccupationLayer(e.m_PivotOccupation.m_ParentLink);
                if (unitToDestroy != null)
                {
                    m_UnitManager.DestroyUnit(unitToDestroy);
                }
            }
        }

        private void M_GridManager_OnDestroyerMoved(object sender, GridManager.CenterCellEventArgs e)
        {
            m_UnitManager.MoveDestructor(e.m_PivotOccupation);
        }

        #endregion




    }
}
