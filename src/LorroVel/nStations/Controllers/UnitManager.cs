/*
 * Keeps every colony building indexed by type, by group and in one flat list, and creates,
 * restores and removes those buildings. It also runs their simulation a slice at a time from
 * Update. Ready units sit in 30 buckets; each unpaused frame runs one bucket, and the frame
 * counter wraps at 60, so half of each cycle runs buckets and the other half only counts frames.
 * On a cycle's first frame the per-cycle accumulators are published, money and income are applied,
 * service penalties and food are settled, and then each bucketed unit adds to the next
 * accumulators and does its group's work. Unit state events move units between the buckets and the
 * moving and animated lists, which advance every simulated frame. Placement goes through a ghost
 * unit and a validity check, while a tree of menu categories records which built units belong to
 * each menu entry.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using LorroVel.nStations.Persons;
using LorroVel.nStations.Units;
using LorroVel.nStations.GUI;
using LorroVel.nStations.DataManagement;
using static LorroVel.nStations.Controllers.IncomeManager;
using Messages = LorroVel.nStations.Localization.LocalizationData.Message.Messages;

namespace LorroVel.nStations.Controllers
{
	public class UnitManager : MonoBehaviour
	{
		/// <summary>
		/// Assigned in Awake, so it is null until that has run, and a later UnitManager would
		/// replace it.
		/// </summary>
		public static UnitManager instance;

		/// <summary>
		/// Read in CreateUnit, which refuses to build while the mouse is dragging.
		/// </summary>
		public CameraManager _cameraManager;

		/// <summary>
		/// Cursor hotspots are computed as zero minus this vector, so (-15,-15) gives a hotspot of
		/// (15,15); UpdateGhostColor uses it for the blocked cursor and for the plain one.
		/// </summary>
		private UnityEngine.Vector2 blockedIconOffsetVector = new UnityEngine.Vector2(-15,-15);
		/// <summary>
		/// Subtracted from zero for the destroy cursor's hotspot, giving (0,42).
		/// </summary>
		private UnityEngine.Vector2 deconstructIconOffsetVector = new UnityEngine.Vector2(0,-42);

		/// <summary>
		/// Units built during play start here and move down to their cell; restored units move
		/// straight to their saved position instead.
		/// </summary>
		private readonly Vector3 m_SkyPosition = new Vector3(0, 50, 0);

		/// <summary>
		/// Number of unit buckets: bucket 0 holds extraction and power, bucket 1 administration,
		/// and buckets 2 to 29 are filled round robin.
		/// </summary>
		private readonly int m_ThreadAllowed = 30;
		/// <summary>
		/// Length of one simulation cycle in frames; with 30 buckets, frames 30 to 59 only advance
		/// the counter.
		/// </summary>
		private readonly int m_FramesPerCicle = 60;
		/// <summary>
		/// Frame index inside the current cycle, 0 to 59; while below 30 it is also the bucket run
		/// this frame.
		/// </summary>
		private int m_CurrentThread;
		/// <summary>
		/// Next bucket for units of ordinary groups; it cycles through 2 to 29 so the two reserved
		/// buckets never get them.
		/// </summary>
		private int m_NextThreadToAdd = 2;

		/// <summary>
		/// Height taken off the mesh centre of every non-ground unit, both when the ghost moves and
		/// when the unit is built.
		/// </summary>
		public float buildingOffset = 0f;

		private WarningManager m_WarningManager;

		/// <summary>
		/// Raised by VerifyAllBuildingPermissions to the schooling of the school type most recently
		/// unlocked; nothing here lowers it.
		/// </summary>
		public Human.Schooling m_EducationalLevel = Human.Schooling.None;

		public enum UnitTypes
		{
			Ground,
			WaterTower,
			WindPowerPlant,
			Administration,
			Apartments,
			NuclearPowerPlant,
			IronMine,
			UraniumMine,
			SoilProcessor,
			RockExtractor,
			Preschool,
			Mall,
			SolarPowerPlant,
			SpacePort,
			GrainsFarm,
			HighSchool,
			MeatFarm,
			ResearchCenter,
			ElementarySchool,
			RecreationPark,
			University,
			HealthClinic,
			GoldMine,
			SiliconMine,
			SewerProcessor,
			TrashDispatcher,
			FaithCenter,
			MaintenanceDepartment,
			SecurityStation,
			FireStation,
			CommunicationTower,
			InterColonyDepartment,
				InterColonyMarket,
			Stadium
		}

		public List<MultiFloorUnit> m_CanAddFloor = new List<MultiFloorUnit>();
		/// <summary>
		/// These are the buildings the player can choose to build
		/// </summary>
		public List<UnitTypes> m_Unlocked = new List<UnitTypes>();
		[HideInInspector] public Dictionary<UnitTypes, List<BaseUnit>> m_Units;    //units by type
		[HideInInspector] public List<BaseUnit> m_AllUnits;                        //full list with all units
		[HideInInspector] public Dictionary<GroupTypes, List<BaseUnit>> m_UnitGroups;  //units by group(for process)
		[HideInInspector] public Expenses m_UnitCosts;                                 //total costs by group
		/// <summary>
		/// Each product type maps to the producers whose production settings list it; FillLists
		/// adds entries and OnDie removes the dying producer from every list.
		/// </summary>
		[HideInInspector] public Dictionary<ProductionUnit.ProductTypes, List<ProductionUnit>> m_GlobalStorage;	//just for food now
		private List<BaseUnit> m_AnimatedUnits;                                    //just the units being animated for optimization
		private List<BaseUnit> m_MovingUnits;                                      //just the units being moved for optimization
		/// <summary>
		/// Indexed by bucket number; a unit's m_ExecThread records the bucket it sits in, or -1
		/// when it is in none.
		/// </summary>
		private List<List<BaseUnit>> m_ReadyUnits;                                      //ready units by thread


		/// <summary>
		/// Cursor texture and hotspot chosen by the ghost and destruction code; this class only
		/// stores it.
		/// </summary>
		public CursorData m_cursorData = new CursorData(null, Vector2.zero);
		/// <summary>
		/// Types unlocked by the current VerifyAllBuildingPermissions run, cleared at its start.
		/// </summary>
		private List<UnitTypes> m_NewPermissions = new List<UnitTypes>();

		public GameObject m_MissingResourcesWindow;
		public GameObject masterBuildingOptions;

		private Vector3 m_GhostPosition;
		/// <summary>
		/// Last grid square the ghost was moved to; MoveGhost repositions only when the square
		/// changes or is forced.
		/// </summary>
		private Vector3 m_GhostSquare;
		/// <summary>
		/// Type whose footprint, cost and instance limit IsValidNewPosition and the max-count
		/// checks use.
		/// </summary>
		private UnitTypes m_GhostType;
		[HideInInspector] public GhostUnit m_Ghost;
		/// <summary>
		/// Full amounts a deposit is refilled to when extraction empties it.
		/// </summary>
		[HideInInspector] public ResourceUnit m_StartPoint;
		/// <summary>
		/// Remaining deposit per resource, taken from the game data in Awake and reduced by each
		/// extraction.
		/// </summary>
		[HideInInspector] public ResourceUnit m_Available;
		/// <summary>
		/// Resource stock built up by extraction and passed by reference to every unit's Update.
		/// </summary>
		[HideInInspector] public ResourceUnit m_Extracted;
		/// <summary>
		/// Number of refills per resource; the extraction step stops refilling once a resource
		/// reaches 1000.
		/// </summary>
		[HideInInspector] public ResourceUnit m_UsedMines;
		/// <summary>
		/// Published on the first frame of each cycle from the matching Tmp accumulator;
		/// GetResourceState reads these published values.
		/// </summary>
		[HideInInspector] public ResourceUnit m_ExtractedPerCycle;
		[HideInInspector] public ResourceUnit m_RequiredPerCycle;
		/// <summary>
		/// Accumulators filled while the buckets run, copied into the published values and cleared
		/// on frame 0.
		/// </summary>
		private ResourceUnit m_ExtractedPerCycleTmp;
		private ResourceUnit m_RequiredPerCycleTmp;
		/// <summary>
		/// Capacity of every ready power plant summed over the last cycle.
		/// </summary>
		[HideInInspector] public int m_PowerPerCycle;
		private int m_PowerPerCycleTmp;
		/// <summary>
		/// Power needed by every bucketed unit summed over the last cycle.
		/// </summary>
		[HideInInspector] public int m_PowerReqPerCycle;
		private int m_PowerReqPerCycleTmp;
		/// <summary>
		/// Power stock, raised by plants and passed by reference to every unit's Update.
		/// </summary>
		[HideInInspector] public int m_ProducedPower;
		[HideInInspector] public int m_NCards;

		private GameData m_GameData;
		private SummaryData m_SummaryData;
		private GameManager m_GameManager;
		private PopulationManager m_PopulationManager;
		private GridManager m_GridManager;
		private GameMenu m_GameMenu;
		/// <summary>
		/// Set by AddPermission so the menu is refreshed once per verification run, however many
		/// types unlock in it.
		/// </summary>
		private bool m_PermissionChanged;

		public GameObject buildPlaceholder;
		public GameObject landPlaceholder;

		/// <summary>
		/// Root of the menu tree built by ConstructTree; a unit's UI path is a list of child
		/// indexes into it.
		/// </summary>
		public TreeUnit buildingTreeUnit;


		public enum CanAddFloorReasons
		{
			OK,
			NotEnoughtMoney,
			MissingResources,
			AdminLevelUpNeeded,
			NoWorkersAvailable = 10
		}
		/// <summary>
		/// Texture and hotspot pair kept in m_cursorData.
		/// </summary>
		public struct CursorData
		{
			public Texture2D m_Cursor;
			public Vector2 hotSpot;

			public CursorData(Texture2D m_Cursor, Vector2 hotSpot)
			{
				this.m_Cursor = m_Cursor;
				this.hotSpot = hotSpot;
			}
		}



		public enum LevelUpReasons
		{
			OK,
			NotEnoughtMoney,
			MissingResources,
			AdminLevelUpNeeded
		}

		/// <summary>
		/// Warning means per-cycle output falls short but stock covers the gap; Error means stock
		/// does not cover it either.
		/// </summary>
		public enum ResourceStates
		{
			OK,
			Warning,
			Error
		}

		/// <summary>
		/// Returned by IsValidNewPosition; MaxReached is only set by UpdateGhostColor.
		/// </summary>
		public enum InvalidPlacementReasons
		{
			Valid,
			NoGround,
			Occupied,
			NotEnoughMoney,
			NoConnection,
			GroundNotReady,
			MaxReached
		}

		public enum DestructionPossibilities
		{
			OK,
			NothingToDestroy,
			UnConnectedGround,
			NotReady
		}

		/// <summary>
		/// A unit's group picks its bucket in AddToThread and the work it does in Update.
		/// </summary>
		public enum GroupTypes
		{
			Ground,
			Extraction,
			Power,
			Liveable,
			Education,
			Production,
			Commerce,
			Ports,
			Joy,
			Sanitary,
			HealthCare,
			Department,
			Adm = 90,
			Others = 100
		}
    /// <summary>
    /// Level points granted for each ground unit placed, rising with the number of unlocked types:
    /// 10 unlocked types fall in the below-12 step and give 4, and 35 or more give 20.
    /// </summary>
    public int m_MultiPoints
	{
    	get
    	{
    		int unlockedCount = m_Unlocked.Count;
    		if (unlockedCount < 2) {
				return 1;
			}
    		if (unlockedCount < 5) {
				return 2;
			}
    		if (unlockedCount < 8) {
				return 3;
			}
    		if (unlockedCount < 12) {
				return 4;
			}
    		if (unlockedCount < 15) {
				return 5;
			}
    		if (unlockedCount < 18) {
				return 6;
			}
    		if (unlockedCount < 21) {
				return 7;
			}
    		
    		if (unlockedCount < 25) {
				return 10;
			}
    		if (unlockedCount < 30) {
				return 12;
			}
    		if (unlockedCount < 35) {
				return 15;
			}

    		return 20;
    	}
	}
		/// <summary>
		/// Service capacity per sanitary type from the last cycle, compared with population; the
		/// Tmp dictionary gathers the next cycle's totals from active units.
		/// </summary>
		private Dictionary<SanitaryUnit.SanitaryTypes, int> m_SanitaryCapacity { get; set; }

		private Dictionary<SanitaryUnit.SanitaryTypes, int> m_SanitaryCapacityTmp { get; set; }

		/// <summary>
		/// Department handling from the last cycle, read by GetDepartmentFactor; the Tmp dictionary
		/// gathers the next cycle's totals.
		/// </summary>
		private Dictionary<DepartmentBaseUnit.DepartmentTypes, int> m_DepartmentHandling { get; set; }

		private Dictionary<DepartmentBaseUnit.DepartmentTypes, int> m_DepartmentHandlingTmp { get; set; }

		/// <summary>
		/// Sum of the sewer and trash penalties, recomputed on each cycle's first frame.
		/// </summary>
		public int m_UnhappinessByMissingServices { get; set; }

		/// <summary>
		/// Food effect on happiness, from -10 to 10, recomputed on each cycle's first frame.
		/// </summary>
		public int m_FoodHappinessChanging { get; set; }

		/// <summary>
		/// While true, Update skips the bucket step and the frame counter stops, so the cycle
		/// resumes where it stopped.
		/// </summary>
		public bool m_IsPaused { get; set; }

		/// <summary>
		/// Set by SyncGameState; Update turns it into m_IsPaused at the end of the next step, so a
		/// pause lands after the current frame's bucket has run.
		/// </summary>
		public bool m_IsPausing { get; set; }

		/// <summary>
		/// Other managers are fetched from this object or its ancestors, and the current GameData
		/// and SummaryData must already exist when this runs.
		/// </summary>
		private void Awake()
		{
			instance = this;
			// The tree is built first so it exists before any unit requests a prefab and is added
			// to it.
			ConstructTree();
			blockedIconOffsetVector = new Vector2(-15, -15);

			deconstructIconOffsetVector = new Vector2(0, -42);

			m_GameData = GameData.m_CurrentData;
			m_SummaryData= SummaryData.m_CurrentData;
			m_GameManager = GetComponentInParent<GameManager>();
			m_GridManager = GetComponentInParent<GridManager>();
			m_PopulationManager = GetComponentInParent<PopulationManager>();
			m_WarningManager = GetComponentInParent<WarningManager>();

			m_GameMenu = GetComponentInParent<GameMenu>();
			
			m_Units = new Dictionary<UnitTypes, List<BaseUnit>>();
			m_UnitGroups = new Dictionary<GroupTypes, List<BaseUnit>>();

			m_UnitCosts = new Expenses();
			m_AllUnits = new List<BaseUnit>();
			m_AnimatedUnits = new List<BaseUnit>();
			m_MovingUnits = new List<BaseUnit>();
			m_ReadyUnits = new List<List<BaseUnit>>();
			m_GlobalStorage = new Dictionary<ProductionUnit.ProductTypes, List<ProductionUnit>>();

			m_Available = m_GameData.m_Available;
			m_Extracted = m_GameData.m_Extracted;
			m_NCards = m_SummaryData.m_NCards;

			m_StartPoint = ResourceUnit.StartPoint;
			
			m_RequiredPerCycle = new ResourceUnit();
			m_ExtractedPerCycle = new ResourceUnit();
	
			m_ExtractedPerCycleTmp = new ResourceUnit();
			m_RequiredPerCycleTmp = new ResourceUnit();

			m_SanitaryCapacity = new Dictionary<SanitaryUnit.SanitaryTypes, int>();
			m_SanitaryCapacityTmp = new Dictionary<SanitaryUnit.SanitaryTypes, int>();

			// Every sanitary and department type gets a zero entry, so the dictionary indexers in
			// Update and CalcUnhappinessByMissingServices always find their key.
			foreach (SanitaryUnit.SanitaryTypes level in Enum.GetValues(typeof(SanitaryUnit.SanitaryTypes))) {
				m_SanitaryCapacity.Add(level, 0);
				m_SanitaryCapacityTmp.Add(level, 0);
			}

			m_DepartmentHandling = new Dictionary<DepartmentBaseUnit.DepartmentTypes, int>();
			m_DepartmentHandlingTmp = new Dictionary<DepartmentBaseUnit.DepartmentTypes, int>();

			foreach (DepartmentBaseUnit.DepartmentTypes level in Enum.GetValues(typeof(DepartmentBaseUnit.DepartmentTypes))) {
				m_DepartmentHandling.Add(level, 0);
				m_DepartmentHandlingTmp.Add(level, 0);
			}

			// One list per bucket, 30 in all, matching the indexes AddToThread uses.
			for (var i = 0; i < m_ThreadAllowed; i++) {
				m_ReadyUnits.Add(new List<BaseUnit>());
			}

			m_UnhappinessByMissingServices = 0;
			// Ground is buildable from the start; every other type comes through
			// VerifyAllBuildingPermissions.
			m_Unlocked.Add(UnitTypes.Ground);
			m_AdmLevel = 0;
		}

		/// <summary>
		/// Unlocks each type whose required types all have at least one built unit; nothing unlocks
		/// until a ground unit exists. It only adds permissions, so a type stays unlocked after its
		/// required buildings are gone.
		/// </summary>
		private void VerifyAllBuildingPermissions()
		{
			m_PermissionChanged = false;
			m_NewPermissions.Clear();

			// m_Units holds a type only while units of it exist, because OnDie drops empty lists,
			// so ContainsKey means at least one is built.
			if (m_Units.ContainsKey(UnitTypes.Ground)) {
				foreach (KeyValuePair<UnitTypes, List<UnitTypes>> pair in DefaultUnitSettings.GetInstance().m_UnitRequeriments) {
					if (!m_Unlocked.Contains(pair.Key)) {
						// test all the keys
						bool permission = true;
						// A type with an empty requirement list passes at once.
						foreach (UnitTypes unitType in pair.Value) {
							// all keys must be in
							if (!m_Units.ContainsKey(unitType)) {
								permission = false;
								break;
							}
						}
						if (permission) {
							// School types also set the colony's schooling level when they unlock.
							AddPermission(pair.Key);

							// was an educational level
							switch (pair.Key)
							{
								case (UnitTypes.Preschool):
									instance.m_EducationalLevel = Human.Schooling.Kindergarten;
									break;
								case (UnitTypes.ElementarySchool):
									instance.m_EducationalLevel = Human.Schooling.Middle;
									break;
								case (UnitTypes.HighSchool):
									instance.m_EducationalLevel = Human.Schooling.High;
									break;
								case (UnitTypes.University):
									instance.m_EducationalLevel = Human.Schooling.College;
									break;
							}
						}
					}
				}
			}

			// The menu is told once, after every newly unlocked type has been added.
			if (m_PermissionChanged) {
				m_GameMenu.HandleConstruPermissions();
			}
		}

		/// <summary>
		/// Returns true when the type has reached its maximum number of instances, so a true result
		/// means building must be refused; with no unit of the type it is false.
		/// </summary>
		public bool CanConstructObeyMaxCount(UnitTypes unitType)
		{
			bool maxReached = false;
			if (m_Units.ContainsKey(unitType) && m_Units[unitType].Count >= DefaultUnitSettings.GetInstance().m_UnitSettings[unitType].m_MaxNumOfInstances) {
				maxReached = true;
			}
			return maxReached;
		}

		/// <summary>
		/// Removes each unlocked type that has reached its limit. A removed type is no longer in
		/// m_Unlocked, so a later VerifyAllBuildingPermissions adds it back when its requirements
		/// hold, which is how it returns after one of its units dies.
		/// </summary>
		public void UpdateUnlocksFromMaxCount()
		{
			// Important to give the player feedback, as some buildings will not appear anymore.
			UnitTypes[] loopArr = m_Unlocked.ToArray();
			// The loop runs over a copy because entries are removed from m_Unlocked inside it.
			for (int arrCounter = 0; arrCounter < loopArr.Length; arrCounter++)
			{
				if (instance.CanConstructObeyMaxCount(loopArr[arrCounter])){
					Debug.Log("HandleConstruPermissions MaxReached");
					m_Unlocked.Remove(loopArr[arrCounter]);
					m_GameMenu.HandleConstruPermissions();
				}
			}
		}

		/// <summary>
		/// Adds a type once and records it for the current verification run.
		/// </summary>
		private void AddPermission(UnitTypes unitType)
		{
			if (!m_Unlocked.Contains(unitType)) {
				m_Unlocked.Add(unitType);
				m_NewPermissions.Add(unitType);
				m_PermissionChanged = true;
			}
		}

		/// <summary>
		/// Penalty for a sanitary service short of population once its building type is unlocked:
		/// capacity 40 and population 100 give (100 - 40) / 10 = 6 in integer arithmetic, and zero
		/// capacity gives 10. The division runs only when capacity is below population.
		/// </summary>
		public int CalcUnhappinessByMissingServices(UnitTypes unitType, SanitaryUnit.SanitaryTypes sanitaryType)
		{
			if (m_Unlocked.Contains(unitType)) { // after it's Unlocked, start calculateing 
				if (m_SanitaryCapacity[sanitaryType] < m_PopulationManager.m_TotalPopulation) { // check if there's servies for the total population.
					return (100 - m_SanitaryCapacity[sanitaryType] * 100 / m_PopulationManager.m_TotalPopulation) / 10;
				}
			}
			return 0;
		}

		/// <summary>
		/// Same test as CalcUnhappinessByMissingServices for sewers, reporting only whether the
		/// shortfall exists.
		/// </summary>
		public bool IsSewerMissing()
		{
			if (m_Unlocked.Contains(UnitTypes.SewerProcessor)) { // after it's Unlocked, start calculateing 
				if (m_SanitaryCapacity[SanitaryUnit.SanitaryTypes.Sewer] < m_PopulationManager.m_TotalPopulation) { // check if there's servies for the total population.
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Same test for trash, reporting only whether the shortfall exists.
		/// </summary>
		public bool IsTrashMissing()
		{
			if (m_Unlocked.Contains(UnitTypes.TrashDispatcher)) { // after it's Unlocked, start calculateing 
				if (m_SanitaryCapacity[SanitaryUnit.SanitaryTypes.Trash] < m_PopulationManager.m_TotalPopulation) { // check if there's servies for the total population.
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Administration, security and fire coverage are all judged by IsUnitEffectMissing for
		/// their building type.
		/// </summary>
		public bool IsAdminMissing()
		{
			return IsUnitEffectMissing(UnitTypes.Administration);
		}

		public bool IsUnSecure()
		{
			return IsUnitEffectMissing(UnitTypes.SecurityStation);
		}

		public bool IsFireHazard()
		{
			return IsUnitEffectMissing(UnitTypes.FireStation);
		}

		/// <summary>
		/// Returns false while the type is locked, true when none of it is built, and otherwise the
		/// result of the scan below; anyInactive becomes true as soon as one unit of the type is
		/// not active.
		/// </summary>
		public bool IsUnitEffectMissing(UnitTypes unitType)
		{
			if (m_Unlocked.Contains(unitType))
			{
				// after it's Unlocked, 
				if (m_Units.ContainsKey(unitType)) // if i have this type of unit
				{
					bool anyInactive = false;
					// start calculateing 
					for (int i = 0; i < m_Units[unitType].Count; i++)
					{
						if (!m_Units[unitType][i].m_Active)
						{
							anyInactive = true;
							break;
						}
					}
					return anyInactive;
				}
				else
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Runs only while the simulation runs. Moving and animated units advance every such frame,
		/// even while paused, and at most one bucket step follows.
		/// </summary>
		private void Update()
		{
			if (m_GameManager.IsRunningSimulation()) {
				// Locked because OnDie takes the same locks when it removes a dying unit from
				// these lists.
				lock (m_MovingUnits) {
					for (int i = 0; i < m_MovingUnits.Count; i++) {
						m_MovingUnits[i].UpdateMovement();
					}
				}

				lock (m_AnimatedUnits) {
					for (int i = 0; i < m_AnimatedUnits.Count; i++) {
						m_AnimatedUnits[i].UpdateAnimation(Time.deltaTime);
					}
				}

				if (!m_IsPaused) {
					// Frames 30 to 59 of the cycle skip this block and only advance the counter.
					if (m_CurrentThread < m_ThreadAllowed) {
						lock (m_ReadyUnits[m_CurrentThread]) {
							// On frame 0 last cycle's totals are published before bucket 0 runs,
							// so the extraction and power units in that bucket start filling fresh
							// accumulators.
							if (m_CurrentThread == 0) {
								//First frame of the cycle so update global values
								m_ExtractedPerCycle.Copy(m_ExtractedPerCycleTmp);
								m_RequiredPerCycle.Copy(m_RequiredPerCycleTmp);
								m_RequiredPerCycleTmp.Reset();
								m_ExtractedPerCycleTmp.Reset();

								m_PowerPerCycle = m_PowerPerCycleTmp;
								m_PowerPerCycleTmp = 0;
								m_PowerReqPerCycle = m_PowerReqPerCycleTmp;
								m_PowerReqPerCycleTmp = 0;

								// Money changes once per cycle: UpdateMoneyBalance runs, then the
								// income manager's total income is added.
								m_GameManager.UpdateMoneyBalance();
								m_GameManager.m_Money += m_GameManager.m_IncomeManager.m_TotalIncome;

								// Costs are rebuilt below from active units only, so they cover
								// exactly one cycle.
								m_UnitCosts.Reset();

								m_UnhappinessByMissingServices = 0;

								// Capacity gathered over the last cycle is published before the
								// penalties are computed from it.
								foreach (SanitaryUnit.SanitaryTypes cap in System.Enum.GetValues(typeof(SanitaryUnit.SanitaryTypes)))
								{
									m_SanitaryCapacity[cap] = m_SanitaryCapacityTmp[cap];
									m_SanitaryCapacityTmp[cap] = 0;
								}
								m_UnhappinessByMissingServices += CalcUnhappinessByMissingServices(UnitTypes.SewerProcessor, SanitaryUnit.SanitaryTypes.Sewer);
								m_UnhappinessByMissingServices += CalcUnhappinessByMissingServices(UnitTypes.TrashDispatcher, SanitaryUnit.SanitaryTypes.Trash);

								foreach (DepartmentBaseUnit.DepartmentTypes dept in System.Enum.GetValues(typeof(DepartmentBaseUnit.DepartmentTypes)))
								{
									m_DepartmentHandling[dept] = m_DepartmentHandlingTmp[dept];
									m_DepartmentHandlingTmp[dept] = 0;
								}
								
								// Food is simulated only once grain farms are unlocked; before
								// that it leaves happiness at 0.
								if (m_Unlocked.Contains(UnitTypes.GrainsFarm))
								{
									// With grain farms unlocked but no production group at all,
									// food gives the full -10.
									if (m_UnitGroups.ContainsKey(GroupTypes.Production))
									{
										// 5 for balanced (americans), 2 for malthusian (egyptians)
										int basicBalanced = m_Unlocked.Contains(UnitTypes.MeatFarm) ? 5 : 2;
										// Below basicBalanced people are short of food; at
										// fullBalanced or above the happiness effect tops out at
										// 10.
										int fullBalanced = basicBalanced * 2;
										int totalFood = 0;
										foreach (ProductionUnit unit in m_UnitGroups[GroupTypes.Production])
										{
											totalFood += unit.m_FoodPoints;
										}
										// With no people the food is divided by one, so the index
										// stays finite and nobody eats.
										float foodIndex = (float)totalFood / Mathf.Max(m_PopulationManager.m_TotalPopulation, 1);

										// With basicBalanced 2 and fullBalanced 4 for 10 people:
										// 10 food points give index 1 and round(5) - 10 = -5, 32
										// points give 3.2 and round(1.2 / 2 * 10) = 6, and 40 or
										// more give 10.
										if (foodIndex < basicBalanced)
										{
											m_FoodHappinessChanging = Mathf.RoundToInt(foodIndex / basicBalanced * 10f) - 10;
										}
										else if (foodIndex >= fullBalanced)
										{
											m_FoodHappinessChanging = 10;
										}
										else
										{
											m_FoodHappinessChanging = Mathf.RoundToInt((foodIndex - basicBalanced) / (fullBalanced - basicBalanced) * 10f);
										}

										// calculos de comida
										foodIndex = (float)Math.Floor((decimal)foodIndex);
										// Consumption uses the whole part of the index, capped at
										// fullBalanced, so index 3.2 with 10 people asks for 30
										// food points.
										if (foodIndex > fullBalanced)
										{
											foodIndex = fullBalanced;
										}

										int missingFood = Mathf.RoundToInt(foodIndex * m_PopulationManager.m_TotalPopulation);
										int alreadyUsed = 0;

										// Producers are asked again and again until demand is met
										// or a full pass takes nothing, which ends the loop once
										// they run dry.
										while (missingFood > 0)
										{
											int before = missingFood;

											foreach (ProductionUnit unit in m_UnitGroups[GroupTypes.Production])
											{
												int used = unit.EatPiece(missingFood);
												missingFood -= used;
												alreadyUsed += used;
											}

											if (missingFood == before)
											{
												break;
											}
										}

									}
									else
									{
										m_FoodHappinessChanging = -10;

									}
								}
								else
								{
									m_FoodHappinessChanging = 0;
								}

							}

							// Each unit in this frame's bucket adds its capacity and needs to the
							// next cycle's accumulators and runs its own Update. When active, it
							// then does its group's work and gets its upgrade flags.
							foreach (BaseUnit bu in m_ReadyUnits[m_CurrentThread])
							{
								switch (bu.m_Group)
								{
									case GroupTypes.Extraction:
										ExtractionUnit eu = (ExtractionUnit)bu;
										// Capacity counts whether or not the unit is active, since
										// it is added before the active check.
										m_ExtractedPerCycleTmp[eu.m_ResourceType] += eu.ExtractionCapacity;

										break;
										
									case GroupTypes.Power:
										m_PowerPerCycleTmp += ((PowerPlantUnit)bu).m_PowerCapacity;
										break;
								}

								//update requirements
								foreach (KeyValuePair<BaseUnit.ColonyResources, int> resource in bu.m_ResourceUsage)
								{
									// Needs scale by the unit's consume and cost factor: a usage
									// of 10 at factor 1.5 adds 15.
									if (resource.Value > 0)
									{
										m_RequiredPerCycleTmp[resource.Key] += Mathf.RoundToInt(resource.Value * bu.m_AjustedConsumeAndCost);
									}
								}

								//update requirements
								m_PowerReqPerCycleTmp += bu.m_PowerNeeded;

								//update units status
								bu.Update(ref m_Extracted, ref m_ProducedPower, ref m_GameManager.m_Money, m_PopulationManager, this);

								// Before this check each unit's Update has received extracted
								// stock, power stock and money by reference and may have changed
								// them. Only active units add costs, do work and may upgrade;
								// inactive ones have both upgrades switched off.
								if (bu.m_Active)
								{
									if (!m_UnitCosts.ContainsKey(bu.m_Group)) {
										m_UnitCosts.Add(bu.m_Group, bu.m_CurrentCost);
									}
									else {
										m_UnitCosts[bu.m_Group] += bu.m_CurrentCost;
									}

									switch (bu.m_Group)
									{
										case GroupTypes.Extraction:
											ExtractionUnit eu = (ExtractionUnit)bu;
											// A mine extracts only while stock is at most twice
											// last cycle's requirement plus a tenth of the
											// deposit: a requirement of 50 with 1000 left allows
											// extraction while stock is up to 200.
											if ((2 * m_RequiredPerCycle[eu.m_ResourceType] + m_Available[eu.m_ResourceType] / 10) >= m_Extracted[eu.m_ResourceType])
											{
												int extraction = eu.DoExtraction();
												int taken = Mathf.RoundToInt(Mathf.Min(extraction, m_Available[eu.m_ResourceType]));
												m_Extracted[eu.m_ResourceType] += taken;
												m_Available[eu.m_ResourceType] -= taken;
												// When the deposit covers only part of the
												// extraction, say 10 of 30, it is refilled from the
												// start point, the refill is counted, and the other
												// 20 come from the fresh deposit; after 1000 refills
												// only the available part is taken.
												if (taken < extraction && m_UsedMines[eu.m_ResourceType] < 1000)
												{
													m_UsedMines[eu.m_ResourceType]++;
													m_Available[eu.m_ResourceType] = m_StartPoint[eu.m_ResourceType];
													extraction -= taken;
													m_Extracted[eu.m_ResourceType] += extraction;
													m_Available[eu.m_ResourceType] -= extraction;
												}
											}
											break;
											
										case GroupTypes.Power:
											PowerPlantUnit ppu = (PowerPlantUnit)bu;
											// Plants add power only while the stock is at most
											// twice last cycle's total capacity.
											if ((2 * m_PowerPerCycle) >= m_ProducedPower)
											{
												m_ProducedPower += ppu.DoPowerProduction();
											}
											break;
											
										case GroupTypes.Sanitary:
											SanitaryUnit su = (SanitaryUnit)bu;
											m_SanitaryCapacityTmp[su.m_SanitaryType] += su.AjustedCapacity;
											break;
											
										case GroupTypes.Department:
											DepartmentBaseUnit departmentUnit = (DepartmentBaseUnit)bu;
											m_DepartmentHandlingTmp[departmentUnit.m_DepartmentType] += departmentUnit.m_AjustedDepartment;
											break;

										case GroupTypes.Production:
											((ProductionUnit)bu).Produce(this);
											break;											
									}

									// Other units may level up only below the administration
									// level, with money for the cost and strictly more level
									// points than needed; administration units go up to level 5
									// and also accept equal points.
									if (bu.m_Group != GroupTypes.Adm) {
										bu.SetCanLevelUp(m_AdmLevel > bu.m_Level && bu.m_TotalCostToLevelUp <= m_GameManager.m_Money && (m_GameManager.m_LevelPointsAndNCards > bu.m_PointsToLevelUp));
									}
									else {
										bu.SetCanLevelUp(bu.m_Level < 5 && bu.m_TotalCostToLevelUp <= m_GameManager.m_Money && !(m_GameManager.m_LevelPointsAndNCards < bu.m_PointsToLevelUp));
									}

									if (bu is MultiFloorUnit) {
										MultiFloorUnit mfUnit = (MultiFloorUnit)bu;

										// A floor can be added when no unit moves or animates, the
										// unit is full, money covers the level-up cost, level
										// points exceed the floor cost and floors stay below level
										// squared plus one: level 1 allows 1 floor, level 2 up to
										// 4, level 3 up to 9.
										mfUnit.SetCanAddFloor((m_AnimatedUnits.Count + m_MovingUnits.Count) == 0 && mfUnit.m_IsFullCapacity && mfUnit.m_TotalCostToLevelUp <= m_GameManager.m_Money 
											&& mfUnit.m_NumberOfFloors < (mfUnit.m_Level * mfUnit.m_Level + 1) && (m_GameManager.m_LevelPointsAndNCards > mfUnit.m_PointsToAddFloor));
									}
								}
								else {
									bu.SetCanLevelUp(false);
									if (bu is MultiFloorUnit) {
										((MultiFloorUnit)bu).SetCanAddFloor(false);
									}
								}
							}
						}
					}
					// The counter advances on every unpaused frame, in the idle half of the cycle
					// too, and wraps at 60.
					m_CurrentThread++;
					if (m_CurrentThread == m_FramesPerCicle) {
						m_CurrentThread = 0;
					}

					// Pressing P logs every unit once the frame has ended.
					if (Input.GetKeyDown(KeyCode.P)) {
						StartCoroutine(PrintStatus());
					}

					// Billboards stay hidden while anything moves or animates or the game is not
					// in the Playing state.
					if (m_AnimatedUnits.Count + m_MovingUnits.Count > 0 || m_GameManager.GetGameState() != GameManager.GameStates.Playing) {
						HideUnitsBillboard();
					}
					else {
						ShowUnitsBillboard();
					}

					// A pause requested by SyncGameState takes hold only after this frame's step.
					if (m_IsPausing) {
						m_IsPaused = true;
					}
				}
			}
		}

		/// <summary>
		/// Tell if the resource for the next cicle allows to run the unit. Can return OK, Warning or Error so UnitManager could send the proper warnings to the player.
		/// </summary>
		/// <param name="resource">The resource to evaluate</param>
		/// <returns>OK, Warning or Error</returns>
		public ResourceStates GetResourceState(BaseUnit.ColonyResources resource)
		{
			// Resources nobody needs are OK. With 50 required and 30 extracted per cycle, a stock
			// of 10 gives 40 and Error, a stock of 30 gives 60 and Warning, and 50 or more per
			// cycle is OK.
			if (m_RequiredPerCycle.ContainsKey(resource) && m_RequiredPerCycle[resource] > 0) {
				if ((m_ExtractedPerCycle[resource] + m_Extracted[resource]) < m_RequiredPerCycle[resource]) {
					return ResourceStates.Error;
				}

				if (m_ExtractedPerCycle[resource] < m_RequiredPerCycle[resource]) {
					return ResourceStates.Warning;
				}
			}

			return ResourceStates.OK;
		}

		/// <summary>
		/// Same rule as GetResourceState, with the power stock in place of the resource stock.
		/// </summary>
		public ResourceStates GetPowerSuplyState()
		{
			if ((m_PowerPerCycle + m_ProducedPower) < m_PowerReqPerCycle) {
				return ResourceStates.Error;
			}

			if (m_PowerPerCycle < m_PowerReqPerCycle) {
				return ResourceStates.Warning;
			}

			return ResourceStates.OK;
		}

		/// <summary>
		/// Takes the amount from producers holding the ingredient, in list order, until it is
		/// covered; when storage falls short the rest is dropped without notice. The ingredient
		/// needs a storage entry, since the dictionary indexer throws on a missing key.
		/// </summary>
		public void ConsumeIngredients(ProductionUnit.ProductTypes ingredient, int amount)
		{
			int amountNeeded = amount;
			lock (m_GlobalStorage)
			{
				foreach (ProductionUnit unit in m_GlobalStorage[ingredient])
				{
					if (unit.m_Storage.ContainsKey(ingredient))
					{
						int amountToGet = Math.Min(amountNeeded, unit.m_Storage[ingredient]);
						unit.m_Storage[ingredient] -= amountToGet;
						amountNeeded -= amountToGet;
					}
					if (amountNeeded == 0) break;
				}
			}
		}

		/// <summary>
		/// Sums one ingredient's stock over all its producers, under the same lock
		/// ConsumeIngredients takes.
		/// </summary>
		public int GetAvailableIngredients(ProductionUnit.ProductTypes ingredient)
		{
			int available = 0;
			lock (m_GlobalStorage)
			{
				foreach (ProductionUnit unit in m_GlobalStorage[ingredient])
				{
					if (unit.m_Storage.ContainsKey(ingredient))
					{
						available += unit.m_Storage[ingredient];
					}
				}
			}
			return available;
		}

		private IEnumerator PrintStatus()
		{
			// Waits for the frame's end so the log shows the state after this frame's update.
			yield return new WaitForEndOfFrame();
			Debug.Log("UnitManager");
			foreach (BaseUnit unit in m_AllUnits) {
				Debug.Log(unit.ToString());
			}

			yield return null;
		}

		/// <summary>
		/// Places a unit chosen by the player; each failed check returns without building anything.
		/// It needs a ghost, because IsValidNewPosition reads the ghost's size.
		/// </summary>
		public void CreateUnit(UnitTypes unitType, absUnit.Rotations rot, UnityEngine.Vector3 squarePosition, UnityEngine.Vector3 meshCenter)
		{
			if (unitType != UnitTypes.Ground) {
			meshCenter -= (Vector3.up) * buildingOffset;

				// The menu leaf currently selected holds that entry's built units, and its count
				// is compared with the type's instance limit.
				TreeUnit target = GetTargetTreeUnit(m_GameMenu.currentlySelectedKeysToHighlight);
				if (target.item != null){
					if (target.item.cellInfoList.Count >= DefaultUnitSettings.GetInstance().m_UnitSettings[unitType].m_MaxNumOfInstances){
						return;
					}
				}
			}
			if (_cameraManager.triggerEventUnit.isMouseDragging) {
				return;
			}
			// The ghost type is checked because this path is also reached while structures are
			// dragged.
			if (CanConstructObeyMaxCount(m_GhostType)){ // this check is for the dragging structures;
				return;
			}
			if (IsValidNewPosition(squarePosition) != InvalidPlacementReasons.Valid) {
				return;
			}
			// Creation and registration hold the lock OnDie also takes first.
			lock (m_UnitGroups) {

				var newUnit = CreateUnit(unitType, meshCenter, false);
				// The cell must be set before FillLists, which marks grid occupation at it.
				newUnit.m_CellPosition = GridManager.V3toV2Int(squarePosition);

				FillLists(unitType, newUnit);
				// Start receives money by reference and may charge it.
				newUnit.Start(ref m_GameManager.m_Money);

				m_PopulationManager.CreateWorkers(newUnit, true);
				UpdateGhostColor();
			}
		
			if (unitType == UnitTypes.Ground) {
				Instantiate(landPlaceholder).transform.position = meshCenter;
			}
			else {
				Instantiate(buildPlaceholder).transform.position = meshCenter;
			}
			// Drops the type from the unlocked list if this build reached its limit.
			UpdateUnlocksFromMaxCount();	
		}

		/// <summary>
		/// Registers a unit in every index: type, group, flat list, grid occupation, a bucket,
		/// permissions, administration level, houses or schools, and global storage for each
		/// product it makes. CreateUnit and Restore both go through here.
		/// </summary>
		private void FillLists(UnitTypes unitType, BaseUnit baseUnit)
		{
			if (!m_Units.ContainsKey(unitType)) {
				m_Units.Add(unitType, new List<BaseUnit>());
			}

			m_Units[unitType].Add(baseUnit);

			if (!m_UnitGroups.ContainsKey(baseUnit.m_Group)) {
				m_UnitGroups.Add(baseUnit.m_Group, new List<BaseUnit>());
			}

			m_UnitGroups[baseUnit.m_Group].Add(baseUnit);
			m_AllUnits.Add(baseUnit);
			m_GridManager.UpdateOccupation(baseUnit.m_CellPosition, baseUnit, unitType, baseUnit.GetAjustedSize().x, baseUnit.GetAjustedSize().y);

			AddToThread(baseUnit);
			// A new building can meet other types' requirements, so permissions are checked once
			// it is indexed.
			VerifyAllBuildingPermissions();

			// RecalcAdmLevel already ran in AddToThread for an administration unit and runs again
			// here.
			if (baseUnit.m_Group == GroupTypes.Adm) {
				RecalcAdmLevel();
			}

			if (baseUnit is LiveableUnit) {
				m_PopulationManager.AddHouse((LiveableUnit)baseUnit);
			}
			else if (baseUnit is EducationUnit) {
				m_PopulationManager.AddSchool((EducationUnit)baseUnit);
			}

			if (baseUnit is ProductionUnit) {
				ProductionUnit pu = (ProductionUnit)baseUnit;

				// The producer is listed under every product in its production settings, so
				// ingredient lookups find it.
				foreach (ProductionUnit.ProductTypes type in DefaultUnitSettings.GetInstance().m_ProductionSettings[pu.m_UnitType].m_Production.Keys) {
					if (!m_GlobalStorage.ContainsKey(type)) {
						m_GlobalStorage.Add(type, new List<ProductionUnit>());
					}

					m_GlobalStorage[type].Add(pu);
				}
			}
		}

		/// <summary>
		/// Builds the unit subclass for a type, with its menu path and event handlers; every
		/// UnitTypes value has a case. Loaded units come back Ready at their position, while new
		/// ones earn level points and start in the sky.
		/// </summary>
		public BaseUnit CreateUnit(UnitTypes unitType, UnityEngine.Vector3 destination, bool finished)
		{
			BaseUnit newUnit = null;

			// Child indexes into buildingTreeUnit: Preschool's 4,0,0 is public services, then
			// education, then its first entry; ground units have an empty path.
			List<int> uiPath = new List<int>();
		
			switch (unitType) {
				case UnitTypes.Ground:
					newUnit = new GroundUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.WaterTower:
					uiPath.Add(0);
					uiPath.Add(0);
					newUnit = new WaterTowerUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.WindPowerPlant:
					uiPath.Add(1);
					uiPath.Add(0);
					newUnit = new WindPowerPlantUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.Administration:
					Debug.Log("UnitTypes.Administration");
					uiPath.Add(2);
					uiPath.Add(0);
					newUnit = new AdministrationBuilding(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.Apartments:
					uiPath.Add(3);
					uiPath.Add(0);
					newUnit = new AppartamentFloor(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction,
						BaseUnit_OnChangingState, BaseUnit_OnChangedState, m_PopulationManager.AddedFloor);
					break;

				case UnitTypes.NuclearPowerPlant:
					uiPath.Add(1);
					uiPath.Add(2);
					newUnit = new NuclearPowerPlant(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.IronMine:
					uiPath.Add(0);
					uiPath.Add(3);
					newUnit = new IronMineUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.UraniumMine:
					uiPath.Add(0);
					uiPath.Add(4);
					newUnit = new UraniumMineUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.SoilProcessor:
					uiPath.Add(0);
					uiPath.Add(2);
					newUnit = new SoilProcessorUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.RockExtractor:
					uiPath.Add(0);
					uiPath.Add(1);
					newUnit = new RockExtractorUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.Preschool:
					uiPath.Add(4);
					uiPath.Add(0);
					uiPath.Add(0);
					newUnit = new PreschoolUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, 
					BaseUnit_OnChangingState, BaseUnit_OnChangedState, m_PopulationManager.AddedFloor);
					break;

				case UnitTypes.Mall:
					uiPath.Add(5);
					uiPath.Add(1);
					uiPath.Add(1);
					newUnit = new MallUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction,
						BaseUnit_OnChangingState, BaseUnit_OnChangedState, m_PopulationManager.AddedFloor);
					break;

				case UnitTypes.SolarPowerPlant:
					uiPath.Add(1);
					uiPath.Add(1);
					newUnit = new SolarPowerPlantUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.SpacePort:
					uiPath.Add(3);
					uiPath.Add(1);

					newUnit = new SpacePortUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction,
						BaseUnit_OnChangingState, BaseUnit_OnChangedState, m_PopulationManager.AddedFloor);
					break;

				case UnitTypes.GrainsFarm:
					uiPath.Add(5);
					uiPath.Add(0);
					uiPath.Add(1);
					newUnit = new GrainsFarmUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction,
						BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.HighSchool:
					uiPath.Add(4);
					uiPath.Add(0);
					uiPath.Add(2);
					newUnit = new HighSchoolUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction,
						BaseUnit_OnChangingState, BaseUnit_OnChangedState, m_PopulationManager.AddedFloor);
					break;

				case UnitTypes.MeatFarm:
					uiPath.Add(5);
					uiPath.Add(0);
					uiPath.Add(0);
					newUnit = new MeatFarmUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction,
						BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.ResearchCenter:
					uiPath.Add(4);
					uiPath.Add(0);
					uiPath.Add(4);
					newUnit = new ResearchCenterUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction,
						BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.ElementarySchool:
					uiPath.Add(4);
					uiPath.Add(0);
					uiPath.Add(1);
					newUnit = new ElementarySchoolUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction,
						BaseUnit_OnChangingState, BaseUnit_OnChangedState, m_PopulationManager.AddedFloor);
					break;

				case UnitTypes.RecreationPark:
					uiPath.Add(4);
					uiPath.Add(1);
					uiPath.Add(0);
					newUnit = new RecreationParkUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction,
						BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.University:
					uiPath.Add(4);
					uiPath.Add(0);
					uiPath.Add(3);
					newUnit = new UniversityUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction,
						BaseUnit_OnChangingState, BaseUnit_OnChangedState, m_PopulationManager.AddedFloor);
					break;

				case UnitTypes.HealthClinic:
					uiPath.Add(4);
					uiPath.Add(2);
					uiPath.Add(0);
					newUnit = new HealthClinicUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction,
						BaseUnit_OnChangingState, BaseUnit_OnChangedState, m_PopulationManager.AddedFloor);
					break;

				case UnitTypes.GoldMine:
					uiPath.Add(0);
					uiPath.Add(5);
					newUnit = new GoldMineUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.SiliconMine:
					uiPath.Add(0);
					uiPath.Add(6);
					newUnit = new SiliconMineUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.SewerProcessor:
					uiPath.Add(4);
					uiPath.Add(3);
					uiPath.Add(0);
					newUnit = new SewerProcessorUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.TrashDispatcher:
					uiPath.Add(4);
					uiPath.Add(3);
					uiPath.Add(1);
					newUnit = new TrashDispatcherUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.FaithCenter:
					uiPath.Add(4);
					uiPath.Add(1);
					uiPath.Add(1);
					newUnit = new FaithCenterUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.MaintenanceDepartment:
					uiPath.Add(2);
					uiPath.Add(1);
					newUnit = new MaintenanceDepartmentUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.SecurityStation:
					uiPath.Add(4);
					uiPath.Add(4);
					uiPath.Add(0);
					newUnit = new SecurityStationUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, 
					BaseUnit_OnChangingState, BaseUnit_OnChangedState, m_PopulationManager.AddedFloor);
					break;

				case UnitTypes.FireStation:
					uiPath.Add(4);
					uiPath.Add(5);
					uiPath.Add(0);
					newUnit = new FireStationUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, 
					BaseUnit_OnChangingState, BaseUnit_OnChangedState, m_PopulationManager.AddedFloor);
					break;

				case UnitTypes.CommunicationTower:
					uiPath.Add(2);
					uiPath.Add(2);
					newUnit = new CommunicationTowerUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.InterColonyDepartment:
					uiPath.Add(2);
					uiPath.Add(3);
					newUnit = new InterColonyDepartmentUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.InterColonyMarket:
					uiPath.Add(5);
					uiPath.Add(1);
					uiPath.Add(0);
					newUnit = new InterColonyMarketUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;

				case UnitTypes.Stadium:
					uiPath.Add(4);
					uiPath.Add(1);
					uiPath.Add(2);
					newUnit = new StadiumUnit(destination, m_SkyPosition, uiPath, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction, BaseUnit_OnChangingState, BaseUnit_OnChangedState);
					break;
			}

			// Ground units get no billboard options, missing-resources window or level-up handler.
			if (newUnit.m_UnitType != UnitTypes.Ground) {
				GameObject masterOption = Instantiate(masterBuildingOptions);
				newUnit.SetBilloardOptions(masterOption); // put billboardOptions into the Unitnewunit
				newUnit.OnLevelUp += BaseUnit_OnLevelUp;
				newUnit.SetMissingResourcesWindow(Instantiate(m_MissingResourcesWindow));
			}
			
			newUnit.OnDie += BaseUnit_OnDie;

			// Loaded units become Ready at once and earn nothing; units built in play earn one
			// level point per building, or m_MultiPoints per ground unit.
			if (finished) {
				newUnit.SetState(BaseUnit.UnitStates.Ready, false);
			}
			else if (unitType != UnitTypes.Ground) {
				// The player gains one Level Point for every new unit that is built.
					m_GameManager.m_LevelPoints += 1;
			}
			else {
				m_GameManager.m_LevelPoints += m_MultiPoints;
			}

			// Finished units appear at their destination; new ones start at the sky position and
			// travel down from there.
			newUnit.Move(finished ? destination : m_SkyPosition);
			return newUnit;
		}

		private void BaseUnit_OnLevelUp(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Loads the prefab Buildings/&lt;type&gt;/&lt;type&gt;&lt;stage&gt;&lt;part&gt;: a level 2
		/// Apartments unit in the Done stage asking for its Floor part loads Apartments2_Floor, and
		/// a LevelUp at level 1 loads Apartments2up.
		/// </summary>
		private void BaseUnit_OnRequestGameObject(object sender, absUnit.RequestGameObjectArgs e)
		{
			absUnit _absUnit = (absUnit)sender;

			string prefabName = _absUnit.m_UnitType.ToString();

			switch (e.m_Stage) {
				case absUnit.Stages.Red:
					prefabName += "Red";
					break;

				case absUnit.Stages.Blue:
					prefabName += "Blue";
					break;
				case absUnit.Stages.Landing:
					prefabName += "Landing";
					break;

				case absUnit.Stages.TakeOff:
					prefabName += "TakeOff";
					break;

				case absUnit.Stages.AddingFloor:
					prefabName += $"{((BaseUnit)_absUnit).m_Level}_Add";
					break;

				case absUnit.Stages.RemovingFloor:
					prefabName += $"{((BaseUnit)_absUnit).m_Level}_Remove";
					break;

				case absUnit.Stages.Done:
					if (_absUnit is BaseUnit) {
						prefabName += $"{((BaseUnit)_absUnit).m_Level}";
					}
					break;

				case absUnit.Stages.LevelUp:
					if (_absUnit is BaseUnit) {
						prefabName += $"{((BaseUnit)_absUnit).m_Level + 1}up";
					}
					break;

				case absUnit.Stages.LevelDown:
					if (_absUnit is BaseUnit) {
						prefabName += $"{((BaseUnit)_absUnit).m_Level}down";
					}
					break;
			}

			// Part Base, Floor, Top, Full
			switch (e.m_Part) {
				case absUnit.PrefabParts.Base:
					prefabName += "_Base";
					break;

				case absUnit.PrefabParts.Floor:
					prefabName += "_Floor";
					break;

				case absUnit.PrefabParts.Top:
					prefabName += "_Top";
					break;

				case absUnit.PrefabParts.Full:
					break;
			}

			GameObject prefab = Resources.Load<GameObject>("Buildings/" + _absUnit.m_UnitType.ToString() + "/" + prefabName);

			// A missing prefab yields an empty GameObject, so e.m_Instance is never null.
			e.m_Instance = prefab != null ? Instantiate(prefab) : new GameObject();

			PlotData plotData = e.m_Instance.GetComponent<PlotData>();

			// Plot data ties the object to the unit's cell; world UI objects are also added to the
			// menu tree and highlighted when their menu entry is selected.
			if (plotData != null)
			{
				plotData.CellData = _absUnit.m_CellPosition;
				plotData.InitialiseOutliner();

				if (plotData.isBuildingWorldUI) {
					plotData.InitialiseBuildingWorldUI();
					if (m_GameMenu.IsSpawnedBuildingIsSelectedViaOptionPanel(_absUnit.m_UIPath_Keys)) {
						m_GameMenu.SetLayer(plotData.gameObject, "HighLightLayer");
					}
					AddToTreeUnit(_absUnit.m_UIPath_Keys, plotData.gameObject, (BaseUnit)_absUnit);
				}
				((BaseUnit)_absUnit).plotData = plotData;
			}

			m_GameMenu.UpdateFXAccordingToCurrent();
		}

		/// <summary>
		/// Builds the menu tree: the root has one child per option type, each category has one leaf
		/// per building kind, and public services and goods add another level. Leaves carry a
		/// TreeItem with an empty unit list; inner nodes carry a null item.
		/// </summary>
		public void ConstructTree()
		{
			string[] kinds = Enum.GetNames(typeof(GameMenu.ResourcesBuildings));
			List<TreeUnit> resourcesList = new List<TreeUnit>();

			for (int i = 0; i < kinds.Length; i++)
			{
				resourcesList.Add(new TreeUnit(null, new TreeItem(new List<BaseUnit>(){ })));
			}

			TreeUnit resourceBuildings = new TreeUnit(resourcesList, null);

			string[] typesPower = Enum.GetNames(typeof(GameMenu.PowerBuildings));
			List<TreeUnit> powersList = new List<TreeUnit>();

			for (int i = 0; i < typesPower.Length; i++)
			{
				powersList.Add(new TreeUnit(null, new TreeItem(new List<BaseUnit>() { })));
			}

			TreeUnit powerBuildings = new TreeUnit(powersList, null);

			string[] typesAdmin = Enum.GetNames(typeof(GameMenu.AdminBuildings));
			List<TreeUnit> administrationList = new List<TreeUnit>();

			for (int i = 0; i < typesAdmin.Length; i++)
			{
				administrationList.Add(new TreeUnit(null, new TreeItem(new List<BaseUnit>() { })));
			}

			TreeUnit administrationBuildings = new TreeUnit(administrationList, null);

			string[] typesColony = Enum.GetNames(typeof(GameMenu.ColonyBuildings));
			List<TreeUnit> colonyList = new List<TreeUnit>();

			for (int i = 0; i < typesColony.Length; i++)
			{
				colonyList.Add(new TreeUnit(null, new TreeItem(new List<BaseUnit>() { })));
			}

			TreeUnit colonyBuildings = new TreeUnit(colonyList, null);

			string[] kindsEducation = Enum.GetNames(typeof(GameMenu.EducationBuildings));
			List<TreeUnit> educationList = new List<TreeUnit>();

			for (int i = 0; i < kindsEducation.Length; i++)
			{
				educationList.Add(new TreeUnit(null, new TreeItem(new List<BaseUnit>() { })));
			}

			TreeUnit educationBuildings = new TreeUnit(educationList, null);

			List<TreeUnit> joyList = new List<TreeUnit>();
			string[] kindsJoy = Enum.GetNames(typeof(GameMenu.RecreationBuildings));

			for (int i = 0; i < kindsJoy.Length; i++)
			{
				joyList.Add(new TreeUnit(null, new TreeItem(new List<BaseUnit>() { })));
			}

			TreeUnit joyBuildings = new TreeUnit(joyList, null);

			List<TreeUnit> healthList = new List<TreeUnit>();
			string[] kindsHealth = Enum.GetNames(typeof(GameMenu.HealthBuildings));

			for (int i = 0; i < kindsHealth.Length; i++)
			{
				healthList.Add(new TreeUnit(null, new TreeItem(new List<BaseUnit>() { })));
			}

			TreeUnit healthBuildings = new TreeUnit(healthList, null);

			List<TreeUnit> wasteList = new List<TreeUnit>();
			string[] kindsWaste = Enum.GetNames(typeof(GameMenu.WasteBuildings));

			for (int i = 0; i < kindsWaste.Length; i++) {
				wasteList.Add(new TreeUnit(null, new TreeItem(new List<BaseUnit>() { })));
			}

			TreeUnit wasteBuildings = new TreeUnit(wasteList, null);

			List<TreeUnit> securityList = new List<TreeUnit>();
			string[] kindsSecurity = Enum.GetNames(typeof(GameMenu.SecurityBuildings));

			for (int i = 0; i < kindsSecurity.Length; i++) {
				securityList.Add(new TreeUnit(null, new TreeItem(new List<BaseUnit>() { })));
			}

			TreeUnit secureBuildings = new TreeUnit(securityList, null);

			List<TreeUnit> fireList = new List<TreeUnit>();
			string[] kindsFire = Enum.GetNames(typeof(GameMenu.FireBuildings));

			for (int i = 0; i < kindsFire.Length; i++) {
				fireList.Add(new TreeUnit(null, new TreeItem(new List<BaseUnit>() { })));
			}

			TreeUnit fireBuildings = new TreeUnit(fireList, null);

			List<TreeUnit> servicesList = new List<TreeUnit>();
			string[] servicesRange = Enum.GetNames(typeof(GameMenu.PublicServicesKind));

			for (int i = 0; i < servicesRange.Length; i++) {
				// Placeholders, each replaced below at its enum index; an index left unassigned
				// stays a leaf with a null item.
				servicesList.Add(new TreeUnit(null, null));
			}

			servicesList[(int)GameMenu.PublicServicesKind.Education] = educationBuildings; // 0
			servicesList[(int)GameMenu.PublicServicesKind.Recreation] = joyBuildings; // 1
			servicesList[(int)GameMenu.PublicServicesKind.Health] = healthBuildings; // 2
			servicesList[(int)GameMenu.PublicServicesKind.Waste] = wasteBuildings; // 3
			servicesList[(int)GameMenu.PublicServicesKind.Security] = secureBuildings; // 4
			servicesList[(int)GameMenu.PublicServicesKind.Fire] = fireBuildings; // 5

			TreeUnit services = new TreeUnit(servicesList, null);

			List<TreeUnit> farmList = new List<TreeUnit>();
			string[] kindsFarm = Enum.GetNames(typeof(GameMenu.FarmBuildings));

			for (int i = 0; i < kindsFarm.Length; i++) {
				farmList.Add(new TreeUnit(null, new TreeItem(new List<BaseUnit>() { })));
			}

			TreeUnit farmBuildings = new TreeUnit(farmList, null);

			List<TreeUnit> commerceList = new List<TreeUnit>();
			string[] kindsCommerce = Enum.GetNames(typeof(GameMenu.CommerceBuildings));

			for (int i = 0; i < kindsCommerce.Length; i++) {
				commerceList.Add(new TreeUnit(null, new TreeItem(new List<BaseUnit>() { })));
			}

			TreeUnit commerceBuildings = new TreeUnit(commerceList, null);

			List<TreeUnit> goodsRange = new List<TreeUnit>();
			string[] goodsKinds = Enum.GetNames(typeof(GameMenu.GoodsKind));

			for (int i = 0; i < goodsKinds.Length; i++) {
				goodsRange.Add(new TreeUnit(null, null));
			}

			goodsRange[(int)GameMenu.GoodsKind.Farm] = farmBuildings; // 0
			goodsRange[(int)GameMenu.GoodsKind.Commerce] = commerceBuildings; // 1

			TreeUnit goods = new TreeUnit(goodsRange, null);

			//add in the ends
			List<TreeUnit> listOptionType = new List<TreeUnit>();

			string[] kindsOptionType = Enum.GetNames(typeof(GameMenu.OptionType));

			for (int i = 0; i < kindsOptionType.Length; i++) {
				listOptionType.Add(new TreeUnit(null, null));
			}

			listOptionType[(int)GameMenu.OptionType.Resources] = resourceBuildings; // 0
			listOptionType[(int)GameMenu.OptionType.Power] = powerBuildings; // 1
			listOptionType[(int)GameMenu.OptionType.Admin] = administrationBuildings; // 2
			listOptionType[(int)GameMenu.OptionType.Colony] = colonyBuildings; // 3
			listOptionType[(int)GameMenu.OptionType.PublicServices] = services; // 4
			listOptionType[(int)GameMenu.OptionType.Goods] = goods; // 5

			buildingTreeUnit = new TreeUnit(listOptionType, null);
		}

		/// <summary>
		/// Walks the keys from the root; the path must end at a leaf with a TreeItem, and an index
		/// past a node's children throws. A unit already in the leaf is not added twice.
		/// </summary>
		public void AddToTreeUnit(List<int> keys, GameObject g, BaseUnit unit)
		{
			TreeUnit temp = buildingTreeUnit;

			for (int i = 0; i < keys.Count; i++) {
				temp = temp.children[keys[i]];
			}

			if (!temp.item.cellInfoList.Contains(unit)) { // do not add if already added
				temp.item.cellInfoList.Add(unit);
			}
		}

		/// <summary>
		/// Removes the unit from its leaf and destroys the object.
		/// </summary>
		public void RemoveFromTreeUnit(List<int> keys, GameObject g, BaseUnit unit)
		{
			TreeUnit temp = buildingTreeUnit;
			
			for (int i = 0; i < keys.Count; i++) {
				temp = temp.children[keys[i]];
			}
			
			temp.item.cellInfoList.Remove(unit);

			Destroy(g);
		}

		/// <summary>
		/// Returns the node the path reaches; an empty path returns the root.
		/// </summary>
		public TreeUnit GetTargetTreeUnit(List<int> keys) {
			TreeUnit temp = buildingTreeUnit;

			for (int i = 0; i < keys.Count; i++) {
				temp = temp.children[keys[i]];
			}

			return temp;
		}

		/// <summary>
		/// Objects are deactivated first; world UI objects go through RemoveFromTreeUnit, which
		/// destroys them after removal, and other objects are destroyed directly. Null entries are
		/// skipped.
		/// </summary>
		private void BaseUnit_OnRequestGameObjectDestruction(object sender, absUnit.RequestDestroyArgs e)
		{
			absUnit _absUnit = (absUnit)sender;
			foreach (GameObject g in e.m_GoToDestroy) {
				if (g != null) {
					g.SetActive(false);

					PlotData plotData = g.GetComponent<PlotData>();

					if (plotData != null) {
						if (plotData.isBuildingWorldUI) {
							RemoveFromTreeUnit(_absUnit.m_UIPath_Keys, g, (BaseUnit)_absUnit);
						}
						else {
							Destroy(g);
						}
					}
					else {
						Destroy(g);
					}
				}
			}
		}

		/// <summary>
		/// Node of the menu tree; a node with null or empty children counts as a leaf.
		/// </summary>
		public class TreeUnit
		{
			public List<TreeUnit> children;
			public TreeItem item;
			public TreeUnit(List<TreeUnit> children, TreeItem item)
			{
				this.children = children;
				this.item = item;
			}

			/// <summary>
			/// Collects leaf items depth first, in child order, from the given node rather than
			/// from this instance.
			/// </summary>
			public List<TreeItem> GetAllLeaves(TreeUnit treeUnitNode)
			{
				List<TreeItem> alllist = new List<TreeItem>();

				TreeTraverse(alllist, treeUnitNode);

				return alllist;
			}

			private void TreeTraverse(List<TreeItem> targetList, TreeUnit treeUnitNode)
			{
		 	    if (treeUnitNode.children == null || treeUnitNode.children.Count == 0) {
					targetList.Add(treeUnitNode.item);
		 	        return;
		 	    }

		 	    for (int i = 0; i < treeUnitNode.children.Count; i++) {
		 	    	TreeTraverse(targetList, treeUnitNode.children[i]);
		 	    }
			}
		}

		/// <summary>
		/// Built units belonging to one menu entry.
		/// </summary>
		public class TreeItem
		{
			public List<BaseUnit> cellInfoList = new List<BaseUnit>() { };

			public TreeItem(List<BaseUnit> cellInfoList)
			{
				this.cellInfoList = cellInfoList;
			}
		}

		public class CellInfoData
		{
			public GridManager.Cell cellData;
			public CellInfoData(GridManager.Cell cellData)
			{
				this.cellData = cellData;
			}
		}

		private void BaseUnit_OnChangingState(object sender, BaseUnit.StateChangeArgs e)
		{
		}

		/// <summary>
		/// Moves a unit between the buckets and the moving and animated lists as its state changes;
		/// afterwards billboards are hidden whenever any unit moves or animates.
		/// </summary>
		private void BaseUnit_OnChangedState(object sender, BaseUnit.StateChangeArgs e)
		{
			BaseUnit u = (BaseUnit)sender;

			switch (e.m_NewState) {
				case BaseUnit.UnitStates.Arriving:
				case BaseUnit.UnitStates.Departuring:
					RemoveFromThread(u);
					// Travelling units leave their bucket so Update advances them every frame
					// instead of simulating them.
					m_MovingUnits.Add(u);
					break;

				case BaseUnit.UnitStates.Constructing:
				case BaseUnit.UnitStates.Destructing:
				case BaseUnit.UnitStates.LevelUping:
				case BaseUnit.UnitStates.LevelDowning:
				case BaseUnit.UnitStates.AddingFloor:
				case BaseUnit.UnitStates.RemovingFloor:
					if (m_MovingUnits.Contains(u)) {
						m_MovingUnits.Remove(u);
					}

					m_AnimatedUnits.Add(u);
					RemoveFromThread(u);
					break;

				case BaseUnit.UnitStates.Dead:
					u.Die();
					RemoveFromThread(u);
					break;

				case BaseUnit.UnitStates.Ready:
					if (m_MovingUnits.Contains(u)) {
						m_MovingUnits.Remove(u);
					}

					if (m_AnimatedUnits.Contains(u)) {
						m_AnimatedUnits.Remove(u);
					}

					// Only a Ready unit goes back into a bucket and is simulated again.
					AddToThread(u);
					break;
			}

			if ((m_AnimatedUnits.Count + m_MovingUnits.Count) > 0) {
				HideUnitsBillboard();
			}
			else {
				ShowUnitsBillboard();
			}
		}

		/// <summary>
		/// -1 marks an unscheduled unit, so a second call does nothing.
		/// </summary>
		private void RemoveFromThread(BaseUnit baseUnit)
		{
			if (baseUnit.m_ExecThread >= 0) {
				m_ReadyUnits[baseUnit.m_ExecThread].Remove(baseUnit);
				baseUnit.m_ExecThread = -1;
			}
		}

		/// <summary>
		/// Removes the unit from its current bucket first, so it is never in two buckets.
		/// Extraction and power go to bucket 0, which runs on the frame that publishes the totals;
		/// administration goes to bucket 1; after bucket 29 the next ordinary unit goes to bucket
		/// 2.
		/// </summary>
		private void AddToThread(BaseUnit baseUnit)
		{
			if (baseUnit is GroundUnit) {
				//no thread to ground units
				return;
			}
			
			RemoveFromThread(baseUnit);

			switch (baseUnit.m_Group) {
				case GroupTypes.Extraction:
				case GroupTypes.Power:
					m_ReadyUnits[0].Add(baseUnit);
					baseUnit.m_ExecThread = 0;
					break;

				case GroupTypes.Adm:
					m_ReadyUnits[1].Add(baseUnit);
					baseUnit.m_ExecThread = 1;

					RecalcAdmLevel();
					break;

				default:
					baseUnit.m_ExecThread = m_NextThreadToAdd;
					m_ReadyUnits[m_NextThreadToAdd].Add(baseUnit);

					m_NextThreadToAdd++;
					if (m_NextThreadToAdd == m_ThreadAllowed) {
						m_NextThreadToAdd = 2;
					}
					break;
			}
		}

		/// <summary>
		/// Locks are taken in the order groups, flat list, types, the same lock CreateUnit takes
		/// first. The dying unit leaves its neighbours, all indexes, global storage and the moving
		/// and animated lists before population and permissions are updated.
		/// </summary>
		private void BaseUnit_OnDie(object sender, EventArgs e)
		{
			lock (m_UnitGroups)
			{
				lock (m_AllUnits)
				{
					lock (m_Units)
					{
						BaseUnit u = (BaseUnit)sender;

						m_AllUnits.Remove(u);

						foreach (BaseUnit neighboor in u.m_Neighboors) {
							neighboor.m_Neighboors.Remove(u);
						}

						m_UnitGroups[u.m_Group].Remove(u);
						m_Units[u.m_UnitType].Remove(u);
						// An empty type entry is dropped so ContainsKey keeps meaning at least one
						// unit of the type exists.
						if (m_Units[u.m_UnitType].Count == 0) m_Units.Remove(u.m_UnitType);
						// A producer's storage leaves the colony's ingredients with it.
						if (u is ProductionUnit) {
							foreach (List<ProductionUnit> storage in m_GlobalStorage.Values) {
								storage.Remove((ProductionUnit)u);
							}
						}

						lock (m_AnimatedUnits) {
							if (m_AnimatedUnits.Contains(u)) {
								m_AnimatedUnits.Remove(u);
							}
						}

						lock (m_MovingUnits) {
							if (m_MovingUnits.Contains(u)) {
								m_MovingUnits.Remove(u);
							}
						}

						m_PopulationManager.OnUnitDie(u);

						if (u.m_Group == GroupTypes.Adm) {
							RecalcAdmLevel();
						}
						// Permissions are checked before the limits, so a type at its limit that
						// just lost a unit can be unlocked again.
						VerifyAllBuildingPermissions();
						UpdateUnlocksFromMaxCount();
					}
				}
			}
		}

		/// <summary>
		/// The administration level is the lowest level among administration units, starting from
		/// 5: units at levels 3 and 4 give 3, and none gives 0. In Update it caps how far other
		/// units can level up.
		/// </summary>
		private void RecalcAdmLevel()
		{
			if (m_UnitGroups.ContainsKey(GroupTypes.Adm) && m_UnitGroups[GroupTypes.Adm].Count > 0) {
				m_AdmLevel = 5;
				foreach (BaseUnit unit in m_UnitGroups[GroupTypes.Adm]) {
					m_AdmLevel = Math.Min(m_AdmLevel, unit.m_Level);
				}
			}
			else {
				m_AdmLevel = 0;
			}
		}

		/// <summary>
		/// Rebuilds a saved unit: creates it finished, restores its stored values and cell,
		/// registers it, then reattaches workers, residents, students and linked humans by their
		/// ids. Ids absent from humans are skipped.
		/// </summary>
		public BaseUnit Restore(GameData.UnitPtr unitPtr, Dictionary<Guid, Human> humans, PopulationManager populationManager)
		{
			Vector3 position = unitPtr.m_Position.ToVector3();
			// Saved heights above -1 are replaced by fixed heights, one for ground and one for
			// buildings.
			if (position.y > -1f) {
				position.y = unitPtr.m_UnitType == UnitTypes.Ground ? -2.311481f : -2f;
			}

			BaseUnit unit = CreateUnit(unitPtr.m_UnitType, position, true);

			unit.m_Oid = unitPtr.m_Oid;
			unit.m_Level = unitPtr.m_Level;
			if (unitPtr.m_LastCapacity > 0) {
				unit.m_Capacity = unitPtr.m_LastCapacity;
			}

			if (unit is MultiFloorUnit && unitPtr.m_Floors > 1) {
				((MultiFloorUnit)unit).m_NumberOfFloors = unitPtr.m_Floors;
			}

			unit.FinishLoading();
			// A building's cell is its saved pivot, the occupation that is its own parent link.
			foreach (KeyValuePair<GridManager.Cell, GameData.GridOccupationPtr> pair in m_GameData.m_Occupations) {
				if (pair.Value.m_Building == unitPtr.m_Oid && pair.Value.m_ParentLink.Equals(pair.Key)) unit.m_CellPosition = pair.Key;
			}
			// The cell is set before FillLists, which marks grid occupation at it.
			FillLists(unitPtr.m_UnitType, unit);

			// Each restored worker is also taken out of the unemployed list.
			foreach (Guid g in unitPtr.m_Workers) {
				if (humans.ContainsKey(g)) {
					Human h = humans[g];
					unit.m_Workers.Add(h);
					h.m_Work = unit;
					populationManager.m_UnEmployed.Remove(h);
				}
			}

			switch (unit.m_Group) {
				case GroupTypes.Liveable:
					// Each saved apartment becomes a floor of residents, and an apartment with no
					// known residents is not added.
					foreach (List<Guid> apto in unitPtr.m_Apartments) {
						List<Human> floor = new List<Human>();
						foreach (Guid g in apto) {
							if (humans.ContainsKey(g)) {
								Human h = humans[g];
								h.m_House = (LiveableUnit)unit;
								floor.Add(h);
								populationManager.m_Homeless.Remove(h);
							}
						}

						if (floor.Count > 0) {
							((LiveableUnit)unit).AddApto(floor);
						}
					}
					break;
																																	
				case GroupTypes.Education:
					foreach (Guid g in unitPtr.m_Students) {
						if (humans.ContainsKey(g)) {
							((EducationUnit)unit).m_Students.Add(humans[g]);
							humans[g].m_School = (EducationUnit)unit;
							// Students leave the unschooled list for their current schooling
							// level.
							populationManager.m_UnSchooled[humans[g].m_Schooling].Remove(humans[g]);
						}
					}
					break;
			}

			if (unitPtr.m_LinkedHumans != null) {
				foreach (Guid g in unitPtr.m_LinkedHumans) {
					if (humans.ContainsKey(g)) {
						unit.AddLinkedHuman(humans[g]);

						if (m_PopulationManager.m_UnAssignedHumans.ContainsKey(unit.m_Group)) {
							m_PopulationManager.m_UnAssignedHumans[unit.m_Group].Remove(humans[g]);
						}
					}
				}
			}

			// The sick list is rebuilt from residents who are not healthy.
			if (unit is LiveableUnit) {
				LiveableUnit lUnit = (LiveableUnit)unit;

				foreach (List<Human> ap in lUnit.Apartments) {
					foreach (Human h in ap) {
						if (h.m_Ill != Human.IllnessStates.Healthy) {
							lUnit.m_SickPersons.Add(h);
						}
					}
				}
			}

			return unit;
		}

		/// <summary>
		/// Destroys any earlier ghost, so at most one exists at a time.
		/// </summary>
		public void CreateGhost(UnitTypes unitType)
		{
			if (m_Ghost != null) {
				m_Ghost.Destroy();
				m_Ghost = null;
			}

			m_GhostType = unitType;

			m_Ghost = new GhostUnit(unitType, null, BaseUnit_OnRequestGameObject, BaseUnit_OnRequestGameObjectDestruction);
		}

		public void RotateGhost()
		{
		}

		/// <summary>
		/// The offset is applied even when no ghost exists; without one the call does nothing else.
		/// </summary>
		public void MoveGhost(UnitTypes unitType, UnityEngine.Vector3 squarePosition, UnityEngine.Vector3 destination, bool force = false)
		{
			
			if (unitType != UnitTypes.Ground) {
				destination -= (Vector3.up) * buildingOffset;
			}

			if (m_Ghost == null) {
				return;
			}

			if (force || !Equals(squarePosition, m_GhostSquare)) {
				m_GhostPosition = destination;
				m_GhostSquare = squarePosition;
				m_Ghost.Move(m_GhostPosition);
				
				UpdateGhostColor();
			}
		}

		/// <summary>
		/// Reaching the instance limit overrides any placement reason. Both cursors get the hotspot
		/// (15,15), and each reason shows its own warning or hides it.
		/// </summary>
		private void UpdateGhostColor()
		{
			InvalidPlacementReasons reason = IsValidNewPosition(m_GhostSquare);
			if (CanConstructObeyMaxCount(m_GhostType)){ // verify if there's allready Max instances
				reason = InvalidPlacementReasons.MaxReached;
			}

			bool blocked = reason != InvalidPlacementReasons.Valid;
			m_Ghost.ChangedColor(!blocked);
			m_cursorData = blocked ? new CursorData(GUIDefs.m_BlockedCursor, Vector2.zero - blockedIconOffsetVector) : 
				new CursorData(null, Vector2.zero - blockedIconOffsetVector);

			switch (reason) {
				case InvalidPlacementReasons.Valid:
					m_WarningManager.Hide();
					break;
				case InvalidPlacementReasons.NoGround:
					m_WarningManager.Show(Messages.GroundNeededCaption, Messages.GroundNeededText);
					break;
				case InvalidPlacementReasons.Occupied:
					m_WarningManager.Show(Messages.OccupiedPositionCaption, Messages.OccupiedPositionText);
					break;
				case InvalidPlacementReasons.NotEnoughMoney:
					m_WarningManager.Show(Messages.NotEnoughtMoneyCaption, Messages.NotEnoughtMoneyText);
					break;
				case InvalidPlacementReasons.NoConnection:
					m_WarningManager.Show(Messages.NoGroundConnectionCaption, Messages.NoGroundConnectionText);
					break;
				case InvalidPlacementReasons.GroundNotReady:
					m_WarningManager.Show(Messages.GroundNotReadyCaption, Messages.GroundNotReadyText);
					break;
				case InvalidPlacementReasons.MaxReached:
					m_WarningManager.Show(Messages.MaxInstancesReachedCaption, Messages.MaxInstancesReachedText);
					break;
			}
		}

		/// <summary>
		/// Each call takes one step down: a multi-floor unit with more than one floor loses a
		/// floor, a level 1 unit is torn down, and any other unit drops a level.
		/// </summary>
		public void DestroyUnit(BaseUnit toRemove)
		{
			toRemove.SetState(toRemove is MultiFloorUnit && ((MultiFloorUnit)toRemove).m_NumberOfFloors > 1 ?
				BaseUnit.UnitStates.RemovingFloor :
				toRemove.m_Level == 1 ?
					BaseUnit.UnitStates.Destructing :
					BaseUnit.UnitStates.LevelDowning, false);
		}

		/// <summary>
		/// Sets the cursor and warning while the destruction tool hovers a cell; NothingToDestroy
		/// needs no case because the guard above returns on the same condition.
		/// </summary>
		public void MoveDestructor(GridManager.Occupation occupation)
		{
			if (occupation == null || !occupation.m_HasGround) {
				m_cursorData = new CursorData(GUIDefs.m_BlockedCursor, Vector2.zero - blockedIconOffsetVector);
				m_WarningManager.Show(Messages.NothingToRemoveCaption, Messages.NothingToRemoveText);
				return;
			}

			switch (EvaluateDestruction(occupation))
			{
				case UnitManager.DestructionPossibilities.OK:
					m_cursorData = new CursorData(GUIDefs.m_DestroyCursor, Vector2.zero - deconstructIconOffsetVector);
					m_WarningManager.Hide();
					break;
				// Removing this unit would leave other ground units disconnected.
				case UnitManager.DestructionPossibilities.UnConnectedGround:
					m_cursorData = new CursorData(GUIDefs.m_BlockedCursor, Vector2.zero - blockedIconOffsetVector);
					m_WarningManager.Show(Messages.GroundUnitsMustConnectCaption, Messages.GroundUnitsMustConnectText);
					break;

				// A unit that is not ready cannot be destroyed.
				case UnitManager.DestructionPossibilities.NotReady:
					m_cursorData = new CursorData(GUIDefs.m_BlockedCursor, Vector2.zero - blockedIconOffsetVector);
					m_WarningManager.Show(Messages.UnitNotReadyCaption, Messages.UnitNotReadyText);
					break;
			}
		}

		/// <summary>
		/// Checks readiness on the building when one is there and on the ground otherwise. Then
		/// every pair of the pivot's neighbouring cells must stay connected with the pivot
		/// excluded: 4 neighbours mean 6 path searches, and one or none always passes.
		/// </summary>
		public DestructionPossibilities EvaluateDestruction(GridManager.Occupation occupation)
		{
			if (occupation == null || !occupation.m_HasGround) {
				return DestructionPossibilities.NothingToDestroy;
			}

			if (occupation.m_Building != null) {
				if (occupation.m_Building.m_CurrentState != BaseUnit.UnitStates.Ready) {
					return DestructionPossibilities.NotReady;
				}
			}
			else if (occupation.m_Ground.m_CurrentState != BaseUnit.UnitStates.Ready) {
				return DestructionPossibilities.NotReady;
			}
		
			List<GridManager.Cell> myNeighboors = m_GridManager.GetNeighboors(occupation.m_ParentLink);

			if (myNeighboors.Count > 1) {
				for (int i = 0; i < myNeighboors.Count - 1; i++) {
					for (int j = i + 1; j < myNeighboors.Count; j++) {
						if (!m_GridManager.HasPath(myNeighboors[i], myNeighboors[j], new List<GridManager.Cell>() { occupation.m_ParentLink })) {
							return DestructionPossibilities.UnConnectedGround;
						}
					}
				}
			}

			return DestructionPossibilities.OK;
		}

		/// <summary>
		/// Money is checked first, so a lack of money hides every other reason. Buildings are
		/// measured by the ghost's footprint, so a ghost must exist.
		/// </summary>
		public InvalidPlacementReasons IsValidNewPosition(UnityEngine.Vector3 position)
		{
			int width = m_Ghost.GetAjustedSize().x;
			int height = m_Ghost.GetAjustedSize().y;

			if (BaseUnit.CanConstruct(m_GhostType, m_GameManager.m_Money, m_Extracted).ContainsKey(BaseUnit.ConstructReasons.NoEnoughtMoney)) {
				return InvalidPlacementReasons.NotEnoughMoney;
			}

			switch (m_GhostType) {
				case UnitTypes.Ground: {
						bool mapEmpty = m_GridManager.IsEmpty(position);
						bool noGround = !m_Units.ContainsKey(UnitTypes.Ground) || m_UnitGroups[GroupTypes.Ground].Count == 0;
						bool hasGroundAround = m_GridManager.HasGroundAround(position);

						if (!mapEmpty) {
							return InvalidPlacementReasons.Occupied;
						}

						// The first ground tile can go anywhere; later ones must touch existing
						// ground.
						if (noGround || hasGroundAround) {
						}
						else {
							return InvalidPlacementReasons.NoConnection;
						}
					}

					break;
				// A building's footprint must have no empty cell, only ground, and ground that is
				// ready.
				default:
					// Buildings must be placed on ready ground only.
					if (!m_GridManager.HasEmpty(position, width, height)) {
						if (m_GridManager.HasGroundOnly(position, width, height)) {
							if (m_GridManager.IsGroundReady(position, width, height)) {
								return InvalidPlacementReasons.Valid;
							}
							else {
								return InvalidPlacementReasons.GroundNotReady;
							}
						}
						else {
							return InvalidPlacementReasons.Occupied;
						}
					}
					else {
						return InvalidPlacementReasons.NoGround;
					}
			}

			return InvalidPlacementReasons.Valid;
		}

		/// <summary>
		/// Checks for the time the unit needs to arrive from A to B.
		/// Takes in consideration the transport factor of the colony but adding the mutiplier factor too.
		/// Then calculates a valid range for a minimum time goodRange and then calculates another valid time for
		/// the maximum speed maxRange.
		/// </summary>
		/// <param name="a">Base unit a.</param>
		/// <param name="b">Base unit b.</param>
		/// <param name="goodRange">Good range to arrive.</param>
		/// <param name="maxRange">Max range to arrive.</param>
		/// <param name="increaseFactor">Factor to increase the speed.</param>
		/// <returns>Percentage of success.</returns>
		public int ValidateDistance(BaseUnit a, BaseUnit b, int goodRange, int maxRange, float increaseFactor = 1)
		{
			// Cells (0,0) and (9,12) give a distance of 15. Two level 1 units give factor 1.1 with
			// no ports, so ranges 10 and 20 become 11 and 22, and the result is round(700 / 11) =
			// 64; beyond 22 gives 0, below 11 gives 100.
			int distance = Mathf.RoundToInt(Mathf.Sqrt(Mathf.Pow(a.m_CellPosition.x - b.m_CellPosition.x, 2) + Mathf.Pow(a.m_CellPosition.z - b.m_CellPosition.z, 2)));
			// Higher unit levels widen both ranges: levels 1 and 1 add 10 percent, levels 3 and 2
			// add 40 percent.
			float factor = m_TransportationFactor * (1 + ((a.m_Level + b.m_Level - 1) / 10f)) * increaseFactor;
			
			int theoricMax = Mathf.RoundToInt(maxRange * factor);
			int theoricGood = Mathf.RoundToInt(goodRange * factor);
			if (distance > theoricMax) {
				return 0;
			}

			if (distance < theoricGood) {
				return 100;
			}

			return Mathf.RoundToInt((theoricMax - distance) * 100f / (theoricMax - theoricGood));
		}

		/// <summary>
		/// 1 with no port group; ports with 20 and 30 transport points give (100 + 20 + 30) / 100 =
		/// 1.5. Each unit in the Ports group is cast to GeneralPortUnit.
		/// </summary>
		public float m_TransportationFactor {
			get {
				if (!m_UnitGroups.ContainsKey(GroupTypes.Ports)) {
					return 1f;
				}

				int factor = 100;

				foreach (GeneralPortUnit port in m_UnitGroups[GroupTypes.Ports]) {
					factor += port.m_TransportPoints;
				}

				return factor / 100f;

			}
		}
		/// <summary>
		/// Never below 1, whatever the maintenance handling.
		/// </summary>
		public float m_LevelUpMultiplier
		{
			get
			{
				return Mathf.Max(GetDepartmentFactor(DepartmentBaseUnit.DepartmentTypes.Maintenance), 1f);
			}
		}

		/// <summary>
		/// 1 plus handling over 100: handling 250 gives 3.5, and zero or no entry gives 1.
		/// </summary>
		public float GetDepartmentFactor(DepartmentBaseUnit.DepartmentTypes dept) {
			return (m_DepartmentHandling.ContainsKey(dept) ? m_DepartmentHandling[dept] == 0 ? 0 : m_DepartmentHandling[dept] / 100f : 0f) + 1f;
		}

		/// <summary>
		/// Uses the first unit's level: level 3 gives 1.15, and no unit gives 1.
		/// </summary>
		public float GetIncreaseByUnitType(UnitTypes unit){
			if (m_Units.ContainsKey(unit) && m_Units[unit].Count > 0){
				return 1f + (m_Units[unit][0].m_Level * 0.05f);
			}
			return 1;
		}

		/// <summary>
		/// Leaving the unit-creating state removes the ghost, Playing resets the cursor and shows
		/// billboards, and entering Paused only requests a pause that Update completes. Any other
		/// state clears the pause at once.
		/// </summary>
		public void SyncGameState(GameManager.GameStates gameState)
		{
			if (gameState != GameManager.GameStates.CreatingUnit && m_Ghost != null) {
				m_Ghost.Destroy();
				m_Ghost = null;
			}

			if (gameState == GameManager.GameStates.Playing) {
				m_cursorData = new CursorData(null, Vector2.zero);
				ShowUnitsBillboard();
			}
			else {
				HideUnitsBillboard();
			}

			m_IsPausing = gameState == GameManager.GameStates.Paused;
			if (gameState != GameManager.GameStates.Paused) {
				m_IsPaused = false;
			}
		}

		/// <summary>
		/// Disables icons and hides emoticons; ShowUnitsBillboard re-enables icons only, so
		/// emoticons stay hidden until other code shows them.
		/// </summary>
		public void HideUnitsBillboard()
		{
			if (m_AllUnits != null) {
				foreach (BaseUnit unit in m_AllUnits) {
					if (unit.buildingFXUnit != null) {
						unit.buildingFXUnit.iconsNode.DisableAllIcons();
						unit.buildingFXUnit.emoticonsNode.gameObject.SetActive(false);
					}
				}
			}
		}

		public void ShowUnitsBillboard()
		{
			if (m_AllUnits != null) {
				foreach (BaseUnit unit in m_AllUnits) {
					if (unit.buildingFXUnit != null) {
						unit.buildingFXUnit.iconsNode.EnableIcons();
					}
				}
			}
		}

		public Dictionary<UnitTypes, GridManager.Cell> unitTypeCount = new Dictionary<UnitTypes, GridManager.Cell>();

		/// <summary>
		/// Lowest administration level, or 0 without any; set in Awake and by RecalcAdmLevel.
		/// </summary>
		public int m_AdmLevel { get; private set; }
	}
}
