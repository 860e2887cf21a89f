/*
 * Models a colony building through its life: it flies in from an origin, is built, runs, levels up
 * or gains floors, and is torn down floor by floor and level by level before flying back and
 * dying. The constructor loads per-type settings and enters Arriving. Callers then drive it with
 * UpdateMovement for the flight states and UpdateAnimation for the timed ones, and both advance
 * the state machine through SetState. Each tick, Update charges power, money and resources from
 * shared totals only while m_Active holds, and derived properties scale workers, costs and
 * capacity by level and floor count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LorroVel.nStations.Controllers;
using LorroVel.nStations.Persons;
using LorroVel.nStations.GUI;

namespace LorroVel.nStations.Units
{
    [Serializable]
    public abstract class BaseUnit : absUnit
    {
        /// <summary>
        /// Resource kinds used as keys in resource tallies, missing-resource lists and construction
        /// checks.
        /// </summary>
        public enum ColonyResources { Water = 0, Uranium, Gold, Silicon, Iron, Soil, Rock }

        /// <summary>
        /// Payload for OnChangingState and OnChangedState: the state being left, the state being
        /// entered, and whether SetState's force flag was set.
        /// </summary>
        public class StateChangeArgs : EventArgs
        {
            public StateChangeArgs()
            {
            }

            public StateChangeArgs(UnitStates oldState, UnitStates newState, bool forced)
            {
                this.m_OldState = oldState;
                this.m_NewState = newState;
                this.m_Forced = forced;
            }

            public UnitStates m_OldState { get; set; }
            public UnitStates m_NewState { get; set; }
            public bool m_Forced { get; set; }
        }

        public event EventHandler OnDie;
        public event EventHandler OnLevelUp;
        public event EventHandler<StateChangeArgs> OnChangingState;
        public event EventHandler<StateChangeArgs> OnChangedState;

        public enum ConstructReasons { OK = 0, NoEnoughtMoney, NoResources }
        /// <summary>
        /// Result of CanConstruct: each key is a reason and its value carries the detail, so a
        /// caller checks for OK or reads the blocking reasons.
        /// </summary>
        public class CanConstructReason : Dictionary<ConstructReasons, object>
        {
            public CanConstructReason() { }
        }

        /// <summary>
        /// Arriving and Departuring advance in UpdateMovement, and the timed building states
        /// advance in UpdateAnimation; Ready, Dead and Undef wait for an outside call to SetState.
        /// </summary>
        public enum UnitStates
        {
            Undef = 0,
            Arriving,
            Constructing,
            Destructing,
            Departuring,
            Ready,
            Dead,
            LevelUping,
            LevelDowning,
            AddingFloor,
            RemovingFloor
        }

        public PlotData plotData;

        /// <summary>
        /// Animation duration per state, keyed by level. Constructing and Destructing use key 0,
        /// and LevelUping and LevelDowning are looked up by the current level. Any state read by
        /// UpdateAnimation must have its entry, or the lookup throws.
        /// </summary>
        protected Dictionary<UnitStates, Dictionary<int, float>> m_TimeToAnimate = new Dictionary<UnitStates, Dictionary<int, float>>();
        /// <summary>
        /// Seconds spent in the current state; SetState resets it to zero.
        /// </summary>
        private float m_AccumulatedTime = 0;

        /// <summary>
        /// Number of movement steps for the flight in and out; it sets the step size and is
        /// reloaded into the step counter on every state change.
        /// </summary>
        private int m_StepsToArrive = 100;

        protected GameObject m_BillboardOptions;
        protected GameObject m_MissingResourcesWindow;
        protected MissingResource m_MissingResourcesScript = null;

        public int m_ExecThread = -1;
        [HideInInspector]
        public UnitStates m_CurrentState = UnitStates.Undef;
        public UnitManager.GroupTypes m_Group = UnitManager.GroupTypes.Others;
        public Guid m_Oid;

        public ResourceUnit m_ResourceUsage;
        public int m_PowerUsage;
        public int m_SetupCost;
        public int m_OperationCost;

        public bool m_IsMissingPower = false;
        public bool m_NoMoney = false;

        public List<Human> m_Workers = new List<Human>();
        /// <summary>
        /// Humans tied to this unit for capacity; the Add and Remove helpers keep this list and
        /// each human's own link to the unit in step.
        /// </summary>
        public List<Human> m_LinkedHumansCapacity { get; } = new List<Human>();
        public int m_TempDifWorkers = 0;
        public int m_MinOfWorkers;
        public int m_MaxOfWorkers;
        public int m_Level = 1;

        /// <summary>
        /// Cache behind m_Capacity, so the reported capacity does not fall when the computed value
        /// drops.
        /// </summary>
        private int m_LastCapacity = 0;
        public float m_ConsumeFactorPerLevelUp = 10f;
        public float m_ConsumeFactorPerFloor = 10f;
        public float m_EfficiencyPerLevelUp = 60f;
        public float m_WorkerPerLevelUp = 20f;
        public float m_PercCostToLevelUp = 60f;
        public int m_BaseSalary = 10;

        /// <summary>
        /// Per-tick need for each resource, filled in Update and deducted when the unit is active.
        /// </summary>
        private ResourceUnit m_Needed;
        public List<BaseUnit> m_Neighboors = new List<BaseUnit>();
        public List<Human> m_SickPersons = new List<Human>();
        public List<ColonyResources> m_MissingResources = new List<ColonyResources>();

        public bool m_AdmFound = true;

        //
        // Path animation
        //
        private int m_Steps;
        public Vector3 m_Destination;
        private Vector3 m_Origin, m_StepSize;

        public Transform currentRoot;

        //
        // Billboard options
        //
        public BuildingFXUnit buildingFXUnit;

        public bool canLevelUp;

        public bool canAddFloor;

        public BaseUnit(UnitManager.UnitTypes unitType, Vector3 destination, Vector3 origin, List<int> uiPathKeys,
                        EventHandler<RequestGameObjectArgs> onRequestGameObject, EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                        EventHandler<StateChangeArgs> onChangingState, EventHandler<StateChangeArgs> onChangedState, UnitManager.GroupTypes group = UnitManager.GroupTypes.Others, int steps = 100) :
            base(unitType, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction)
        {
            this.m_Oid = Guid.NewGuid();

            // A new unit starts marked full until Update recomputes the flag for multi-floor
            // units.
            this.m_IsFullCapacity = true;

            // Assigning the events replaces any earlier handlers, so the passed handlers are the
            // only ones attached at construction.
            OnChangedState = onChangedState;
            OnChangingState = onChangingState;

            // Settings are looked up by unit type, so a type missing from the settings table
            // throws here.
            SetVariables(destination, origin, DefaultUnitSettings.GetInstance().m_UnitSettings[unitType], group, steps);
            // This already calls the abstract CreateNewInstances and raises both events before
            // derived constructors run their bodies, so overrides see their own fields still
            // unset.
            SetState(UnitStates.Arriving);

        }

        /// <summary>
        /// Maps the average happiness of workers and linked humans to a sprite; each call
        /// re-aggregates them.
        /// </summary>
        public Sprite GetHappinessIcon()
        {
            return PopulationManager.instance.GetHappinessSpriteFromHappynessValue(TotalAverageHumanData.AverageHappiness);
        }

        private GridManager.AverageBuildingHumanData totalAverageHumanData;

        /// <summary>
        /// Rebuilt on every read: the aggregate created in SetVariables is reset, then fed each
        /// worker and each linked human.
        /// </summary>
        public GridManager.AverageBuildingHumanData TotalAverageHumanData
        {
            get
            {
                totalAverageHumanData.Reset();

                foreach (Human human in m_Workers)
                {
                    totalAverageHumanData.AddHuman(human);
                }

                foreach (Human human in m_LinkedHumansCapacity)
                {
                    totalAverageHumanData.AddHuman(human);
                }

                return totalAverageHumanData;
            }
        }

        private void SetVariables(Vector3 destination, Vector3 origin, DefaultUnitSettings.UnitSettings settings, UnitManager.GroupTypes group, int steps)
        {
            m_Destination = destination;
            m_Origin = origin;
            m_Steps = steps;

            // Splits the path into m_StepsToArrive equal steps; from (0,100,0) to (0,0,0) with 100
            // steps, each step is (0,-1,0).
            m_StepSize = (m_Destination - m_Origin) / m_StepsToArrive;

            // The unit starts at the origin, and UpdateMovement walks it to the destination.
            this.m_Position = this.m_Origin;
            this.m_SetupCost = settings.m_SetupCost;
            this.m_ResourceUsage = settings.m_ResourceUsage;
            this.m_OperationCost = settings.m_UsageCost;
            this.m_PowerUsage = settings.m_PowerUsage;
            this.m_BaseSalary = settings.m_BaseSalary;

            this.m_MinOfWorkers = settings.m_MinWorkers;
            this.m_MaxOfWorkers = settings.m_MaxWorkers;

            this.m_EfficiencyPerLevelUp = settings.m_EfficiencyLevelUp;
            this.m_ConsumeFactorPerLevelUp = settings.m_OpCostLevelUp;
            this.m_WorkerPerLevelUp = settings.m_WorkersLevelUp;
            this.m_PercCostToLevelUp = settings.m_PercCostToLevelUp;

            this.m_Group = group;

            this.m_TimeToAnimate.Add(UnitStates.Constructing, new Dictionary<int, float>());
            this.m_TimeToAnimate[UnitStates.Constructing].Add(0, settings.m_TimeToBuild);
            this.m_TimeToAnimate.Add(UnitStates.Destructing, new Dictionary<int, float>());
            this.m_TimeToAnimate[UnitStates.Destructing].Add(0, settings.m_TimeToDestroy);
            // Level timings come from settings as per-level tables, read by the current level in
            // UpdateAnimation.
            this.m_TimeToAnimate.Add(UnitStates.LevelUping, settings.m_TimeToLevelUp);
            this.m_TimeToAnimate.Add(UnitStates.LevelDowning, settings.m_TimeToLevelDown);

            this.m_Needed = new ResourceUnit();

            // Starts with one floor, which makes the level and floor terms in the derived formulas
            // neutral at level 1.
            this.m_NumberOfFloors = 1;

            totalAverageHumanData = new GridManager.AverageBuildingHumanData(this);
        }

        //
        // Dynamic attribute calculation
        //
        public int m_AjustedMinOfWorkers
        {
            get { return m_MinOfWorkers; }
        }

        public int m_NextLevelMinWorkers
        {
            // Minimum workers after the next step up, growing by m_WorkerPerLevelUp percent per
            // level and extra floor. With a minimum of 4, level 1, one floor and 20 percent: 4 *
            // 1.2 = 4.8, rounded to 5.
            get { return Mathf.RoundToInt(m_MinOfWorkers * (1 + (m_Level + m_NumberOfFloors - 1) * m_WorkerPerLevelUp / 100f)); }
        }


        public int m_CurrentJobs
        {
            // Never below the current worker count. Outside Ready it is the base minimum, and in
            // Ready it is capped by the adjusted maximum.
            get { return Math.Max(m_CurrentState == UnitStates.Ready ? Math.Min(m_AjustedMinOfWorkers + m_TempDifWorkers++, m_AjustedMaxOfWorkers) : m_AjustedMinOfWorkers, m_NumOfWorkers); }
        }
        public int m_AjustedMaxOfWorkers
        {
            // Level 1 with one floor keeps the base maximum. Otherwise each level or floor beyond
            // the first adds m_WorkerPerLevelUp percent, so a maximum of 10 at level 2, one floor
            // and 20 percent gives 10 * 1.2 = 12.
            get { return (m_Level == 1 && m_NumberOfFloors == 1) ? m_MaxOfWorkers : Mathf.RoundToInt(m_MaxOfWorkers * (1 + (m_Level + m_NumberOfFloors - 2) * m_WorkerPerLevelUp / 100f)); }
        }
        public int m_NumOfWorkers { get { return m_Workers.Count; } }
        public bool m_NotEnoughWorkers { get { return m_NumOfWorkers < m_AjustedMinOfWorkers; } }
        public int m_TotalCostToLevelUp
        {
            // Cost of the next level as a percentage of the type's setup cost, scaled by level
            // plus floors. Level 1, one floor, 60 percent and a setup cost of 1000 give 2 * 0.6 *
            // 1000 = 1200.
            get { return Mathf.RoundToInt((m_Level + m_NumberOfFloors) * m_PercCostToLevelUp / 100f * DefaultUnitSettings.GetInstance().m_UnitSettings[m_UnitType].m_SetupCost); }
        }
        /// <summary>
        /// The unit operates only when m_AdmFound is set, money and power suffice, no resource is
        /// missing and the minimum worker count is met; Update and m_OpFactor both depend on this.
        /// </summary>
        public bool m_Active { get { return (m_AdmFound && !m_NoMoney && !m_IsMissingPower && m_MissingResources.Count <= 0 && !m_NotEnoughWorkers); } }

        public bool m_IsFullCapacity { get; set; }

        /// <summary>
        /// Links both ways: adds the human here and registers this unit on the human.
        /// </summary>
        public void AddLinkedHuman(Human human)
        {
            m_LinkedHumansCapacity.Add(human);
            human.AddUnit(this);
        }

        public void AddLinkedHumans(List<Human> humans)
        {
            foreach (Human human in humans)
            {
                AddLinkedHuman(human);
            }
        }

        public void RemoveLinkedHuman(Human human)
        {
            m_LinkedHumansCapacity.Remove(human);
            human.RemoveUnit(this);
        }

        public void RemoveLinkedHumans(List<Human> humans)
        {
            foreach (Human human in humans)
            {
                RemoveLinkedHuman(human);
            }
        }


        /// <summary>
        /// The list is cleared only after the loop, since removing entries while iterating it with
        /// foreach would throw.
        /// </summary>
        public void RemoveLinkedHumans()
        {
            foreach (Human human in m_LinkedHumansCapacity)
            {
                human.RemoveUnit(this);
            }

            m_LinkedHumansCapacity.Clear();
        }

        public int m_BaseCapacity { get; set; }
        public int m_Capacity
        {
            get
            {
                // Scales base capacity by floors, level and operating factor; base 10, two floors,
                // level 1 and m_OpFactor 0.5 give 10 * 2 * 1 * 1.5 = 30. An inactive unit has
                // factor 0 and yields base times floors times level.
                int result = Mathf.RoundToInt(m_BaseCapacity * m_NumberOfFloors * m_Level * (1 + m_OpFactor / m_Level));
                if (m_LastCapacity < (m_BaseCapacity * m_NumberOfFloors))
                    m_LastCapacity = m_BaseCapacity;
                // The result replaces the cache only when larger, so a drop in m_OpFactor does not
                // reduce the reported capacity.
                if (result > m_LastCapacity)
                    m_LastCapacity = result;
                return m_LastCapacity;
            }
            set { m_LastCapacity = value; }
        }

        public int m_NumberOfFloors { get; set; }

        public float m_AjustedConsumeAndCost
        {
            // Multiplier for consumption, power and cost, made of two factors that each add their
            // percentage per level or floor beyond the first. Level 2, one floor and 10 percent
            // each give 1.1 * 1.1 = 1.21, and level 1 with one floor gives exactly 1.
            get { return (((m_Level + m_NumberOfFloors - 2) * m_ConsumeFactorPerLevelUp / 100f) + 1) * (((m_Level + m_NumberOfFloors - 2) * m_ConsumeFactorPerFloor / 100f) + 1); }
        }

        /// <summary>
        /// Charges the setup cost against the caller's money in place.
        /// </summary>
        public void Start(ref int money)
        {
            money -= m_SetupCost;
        }

        public float m_OpFactor
        {
            get
            {
                if (!m_Active)
                    return 0;

                // Level bonus: 1 at level 1, otherwise plus m_EfficiencyPerLevelUp percent per
                // level above 1, so 60 percent at level 2 gives 1.6.
                float EfficiencySpecial = m_Level == 1 ? 1 : (1 + (m_Level - 1) * m_EfficiencyPerLevelUp / 100f);
                float EfficiencyWorkers = 0;

                // The worker term is 1 at the minimum and 2 at the maximum; with a minimum of 4, a
                // maximum of 10 and 7 workers it is (10 - 8 + 7) / 6 = 1.5.
                if (m_NumOfWorkers < m_MinOfWorkers)
                    EfficiencyWorkers = 0.5f * m_NumOfWorkers / m_MinOfWorkers;
                else
                    EfficiencyWorkers = (float)(m_MaxOfWorkers - (2 * m_MinOfWorkers) + m_NumOfWorkers) / (m_MaxOfWorkers - m_MinOfWorkers);
                // The square root damps the combined factor; level 1 with a worker term of 1.5
                // gives about 1.22.
                return Mathf.Sqrt(EfficiencySpecial * EfficiencyWorkers);
            }
        }

        public void SetState(UnitStates newState, bool force = false)
        {
            // Repeating the current state does nothing unless forced. Forcing restarts the state's
            // timer and step count and recreates its instances, which RemovingFloor uses to loop
            // once per floor.
            if (!newState.Equals(m_CurrentState) || force)
            {
                UnitStates oldState = m_CurrentState;
                // Handlers of OnChangingState still see the old m_CurrentState.
                if (OnChangingState != null)
                {
                    OnChangingState(this, new StateChangeArgs(oldState, newState, force));
                }
                m_CurrentState = newState;
                // Every transition rewinds the movement counter and the animation timer, so
                // Arriving and Departuring start a full flight and timed states start from zero.
                m_Steps = m_StepsToArrive;
                m_AccumulatedTime = 0;

                Stages stage = Stages.None;

                // Constructing, Departuring, Dead and Undef map to no stage and change no
                // instances.
                switch (m_CurrentState)
                {
                    case UnitStates.Arriving:
                        stage = Stages.Landing;
                        break;
                    case UnitStates.Destructing:
                        stage = Stages.TakeOff;
                        break;
                    case UnitStates.Ready:
                        stage = Stages.Done;
                        break;
                    case UnitStates.LevelDowning:
                        stage = Stages.LevelDown;
                        break;
                    case UnitStates.LevelUping:
                        stage = Stages.LevelUp;
                        break;
                    case UnitStates.AddingFloor:
                        stage = Stages.AddingFloor;
                        break;
                    case UnitStates.RemovingFloor:
                        stage = Stages.RemovingFloor;
                        break;
                }
                if (stage != Stages.None)
                {
                    CreateNewInstances(stage);
                }
                if (OnChangedState != null)
                {
                    OnChangedState(this, new StateChangeArgs(oldState, newState, force));
                }
            }
            // The billboard and the missing-resources window are repositioned on every call, even
            // when the state is unchanged.
            if (buildingFXUnit != null)
                buildingFXUnit.RefreshPosition();
            if (m_MissingResourcesScript != null)
                m_MissingResourcesScript.RefreshPosition();
        }

        /// <summary>
        /// Subclasses remove the previous stage's visuals; UpdateAnimation calls this before
        /// building the next LevelDown stage.
        /// </summary>
        public abstract void RemovePreviousInstances();

        /// <summary>
        /// Subclasses build the visuals for a stage; SetState calls this for each mapped state,
        /// including from within the base constructor.
        /// </summary>
        public abstract void CreateNewInstances(Stages newStage);

        public abstract float m_Height { get; }

        /// <summary>
        /// Puts a loaded unit straight into Ready and places it at its destination, skipping the
        /// flight. The transition is forced, so the events fire even if the unit is already Ready.
        /// </summary>
        public void FinishLoading()
        {
            SetState(UnitStates.Ready, force: true);
            m_Position = m_Destination;
            Move(m_Position);
        }

        /// <summary>
        /// Advances timed states by deltaTime; each case compares the time spent with the duration
        /// in m_TimeToAnimate and moves on once that duration is exceeded.
        /// </summary>
        public void UpdateAnimation(float deltaTime)
        {
            m_AccumulatedTime += deltaTime;
            switch (m_CurrentState)
            {
                case UnitStates.Constructing:
                    if (m_AccumulatedTime > m_TimeToAnimate[m_CurrentState][0])
                    {
                        SetState(UnitStates.Ready);
                    }
                    break;
                case UnitStates.Destructing:
                    if (m_AccumulatedTime > m_TimeToAnimate[m_CurrentState][0])
                    {
                        SetState(UnitStates.Departuring);
                    }

                    break;
                case UnitStates.LevelUping:
                    // The duration is read for the current level. The level rises only after the
                    // duration elapses, and before Ready is entered, so handlers see the new
                    // level.
                    if (m_AccumulatedTime > m_TimeToAnimate[m_CurrentState][m_Level])
                    {
                        m_Level++;
                        SetState(UnitStates.Ready);
                    }

                    break;
                case UnitStates.LevelDowning:
                    if (m_AccumulatedTime > m_TimeToAnimate[m_CurrentState][m_Level])
                    {
                        // Drops one level per elapsed period. At level 1 the unit starts
                        // destructing; otherwise it stays in LevelDowning, restarts the timer by
                        // hand because SetState would ignore the same state, and rebuilds the
                        // LevelDown visuals.
                        m_Level--;
                        if (m_Level == 1)
                        {
                            SetState(UnitStates.Destructing);
                        }
                        else
                        {
                            m_AccumulatedTime = 0;
                            RemovePreviousInstances();
                            CreateNewInstances(Stages.LevelDown);
                        }
                    }

                    break;
                case UnitStates.AddingFloor:
                    if (m_AccumulatedTime > m_TimeToAnimate[m_CurrentState][0])
                    {
                        SetState(UnitStates.Ready);
                    }
                    break;
                case UnitStates.RemovingFloor:
                    // Only multi-floor units can take this path, since the casts below throw for
                    // any other type, and the state needs a key 0 duration.
                    if (m_AccumulatedTime > m_TimeToAnimate[m_CurrentState][0])
                    {
                        m_AccumulatedTime = 0;
                        ((MultiFloorUnit)this).m_NumberOfFloors--;
                        // Teardown order is floors down to one, then levels, then destruct; three
                        // floors at level 2 remove two floors, go to LevelDowning, then end in
                        // Destructing.
                        if (((MultiFloorUnit)this).m_NumberOfFloors > 1)
                        {
                            SetState(UnitStates.RemovingFloor, true);
                        }
                        else if (m_Level > 1)
                        {
                            SetState(UnitStates.LevelDowning);
                        }
                        else
                        {
                            SetState(UnitStates.Destructing);
                        }
                    }
                    break;
            }


        }

        /// <summary>
        /// Moves the unit one step per call while flying. Steps count down from m_StepsToArrive:
        /// each positive step adds the step size, step 0 snaps exactly to the target, and step -1
        /// hands off, so with 100 steps an arrival takes 102 calls before Constructing.
        /// </summary>
        public void UpdateMovement()
        {
            switch (m_CurrentState)
            {
                case UnitStates.Arriving:
                    switch (m_Steps)
                    {
                        case -1:
                            SetState(UnitStates.Constructing);
                            break;
                        case 0:
                            m_Position = m_Destination;
                            break;
                        default:
                            m_Position = m_Position + m_StepSize;
                            break;
                    }
                    m_Steps--;

                    Move(m_Position);
                    break;
                case UnitStates.Departuring:
                    switch (m_Steps)
                    {
                        case -1:
                            // Reaching Dead only changes state; Die is not called here.
                            SetState(UnitStates.Dead);
                            break;
                        case 0:
                            m_Position = m_Origin;
                            break;
                        default:
                            m_Position = m_Position - m_StepSize;
                            break;
                    }
                    m_Steps--;
                    Move(m_Position);
                    break;
            }
        }

        public int m_PowerNeeded
        {
            // Power scales with the consume multiplier: 40 at 1.21 gives 48.4, rounded to 48.
            get { return Mathf.RoundToInt(m_PowerUsage * m_AjustedConsumeAndCost); }
        }
        public int m_CurrentCost
        {
            // Operation cost is scaled and divided by 30 per tick, so 300 at 1.21 gives 363 / 30 =
            // 12.1, rounded to 12.
            get { return Mathf.RoundToInt((m_OperationCost * m_AjustedConsumeAndCost) / 30f ); }
        }


        /// <summary>
        /// One simulation tick. Resources, power and money are shared totals passed by reference,
        /// so units updated earlier take from them first. m_MissingResourcesScript is used
        /// directly, so SetMissingResourcesWindow must already have run.
        /// </summary>
        public void Update(ref ResourceUnit resources, ref int availablePower, ref int money, PopulationManager populationManager, UnitManager unitManager)
        {
            // Requests more workers when fewer are employed than m_CurrentJobs; this happens
            // before the active check below.
            if (m_NumOfWorkers < m_CurrentJobs)
            {
                populationManager.CreateWorkers(this, false);
            }

            m_MissingResources.Clear();
            // Rebuilds the missing list each tick, scaling each positive usage by the consume
            // multiplier and noting any resource whose stock is below the need.
            foreach (KeyValuePair<ColonyResources, int> usage in m_ResourceUsage)
            {
                if (usage.Value > 0)
                {
                    int currentNeed = Mathf.RoundToInt(usage.Value * m_AjustedConsumeAndCost);
                    m_Needed[usage.Key] = currentNeed;
                    if (resources[usage.Key] < currentNeed) m_MissingResources.Add(usage.Key);
                }
            }

            int powerNeeded = m_PowerNeeded;

            // Shortfalls are only flagged here; m_Active reads these flags, so nothing is deducted
            // unless every need is met.
            m_IsMissingPower = availablePower < powerNeeded;

            int currentCost = m_CurrentCost;
            m_NoMoney = money < currentCost;

            if (m_Active)
            {
                availablePower -= powerNeeded;
                money -= currentCost;

                foreach (KeyValuePair<ColonyResources, int> need in m_Needed)
                {
                    resources[need.Key] -= Mathf.RoundToInt(need.Value);
                }
            }

            // The warning window shows whenever the unit is inactive, together with the reasons
            // passed in.
            m_MissingResourcesScript.SetVisible(!m_Active);

            if (!m_Active)
                m_MissingResourcesScript.SetState(m_NoMoney, m_NumOfWorkers < m_AjustedMinOfWorkers, m_IsMissingPower, m_MissingResources);

            // Fullness is recomputed only for multi-floor units, comparing apartments, students or
            // linked humans, depending on the subtype, with m_Capacity.
            if (this is MultiFloorUnit)
            {
                if (this is LiveableUnit)
                {
                    m_IsFullCapacity = ((LiveableUnit)this).m_NumOfOccupiedApartments >= m_Capacity;
                }
                else if (this is EducationUnit)
                {
                    m_IsFullCapacity = ((EducationUnit)this).m_Students.Count >= m_Capacity;
                }
                else m_IsFullCapacity = m_LinkedHumansCapacity.Count >= m_Capacity;
            }
        }

        /// <summary>
        /// Raises OnDie before Destroy, so handlers can still read the unit.
        /// </summary>
        public void Die()
        {
            if (OnDie != null)
            {
                OnDie(this, EventArgs.Empty);
            }
            Destroy();
        }

        public int m_PointsToLevelUp
        {
            get
            {
                return m_Level * 10;
            }
        }

        public void LevelUp(GameManager gameManager)
        {
            // Spends level points and the level cost up front; the level itself rises when the
            // LevelUping animation finishes in UpdateAnimation.
            gameManager.ConsumeLevelUpPoints(m_PointsToLevelUp);
            gameManager.m_Money -= m_TotalCostToLevelUp;
            m_TempDifWorkers = 0;
            SetState(UnitStates.LevelUping);
            if (OnLevelUp != null)
                OnLevelUp(this, EventArgs.Empty);
        }

        public void SetBilloardOptions(GameObject billboard)
        {
            // Links the billboard component back to this unit; SetCanLevelUp does nothing until
            // this has run.
            buildingFXUnit = billboard.GetComponent<BuildingFXUnit>();
            buildingFXUnit.ownerBuilding = this;
        }

        public void SetMissingResourcesWindow(GameObject missing)
        {
            m_MissingResourcesWindow = missing;
            // Takes the window's MissingResource component, parents it to this unit and hides it
            // until Update finds the unit inactive.
            m_MissingResourcesScript = m_MissingResourcesWindow.GetComponentInChildren<MissingResource>();
            m_MissingResourcesScript.SetParent(this);
            m_MissingResourcesScript.SetVisible(false);
        }

        public void SetCanLevelUp(bool _canLevelUp)
        {
            if (buildingFXUnit == null)
                return;

            canLevelUp = _canLevelUp;
        }

        /// <summary>
        /// Checks whether a type can be built. NoEnoughtMoney maps to the setup cost, NoResources
        /// to each resource whose settings usage exceeds the extracted amount, and OK to true only
        /// when neither applies. With money 50, a setup cost of 100 and enough resources, the
        /// result holds only NoEnoughtMoney with 100.
        /// </summary>
        public static CanConstructReason CanConstruct(UnitManager.UnitTypes unitType, int money, ResourceUnit extracted)
        {
            CanConstructReason canConstructReason = new CanConstructReason();

            DefaultUnitSettings.UnitSettings setting = DefaultUnitSettings.GetInstance().m_UnitSettings[unitType];
            if (money < setting.m_SetupCost) canConstructReason.Add(ConstructReasons.NoEnoughtMoney, setting.m_SetupCost);

            foreach (KeyValuePair<ColonyResources, int> pair in setting.m_ResourceUsage)
            {
                if (pair.Value > extracted[pair.Key])
                {
                    if (!canConstructReason.ContainsKey(ConstructReasons.NoResources))
                    {
                        canConstructReason.Add(ConstructReasons.NoResources, new Dictionary<ColonyResources, int>());
                    }
                    ((Dictionary<ColonyResources, int>)canConstructReason[ConstructReasons.NoResources]).Add(pair.Key, pair.Value);
                }
            }
            if (canConstructReason.Keys.Count == 0) canConstructReason.Add(ConstructReasons.OK, true);
            return canConstructReason;
        }

        public override string ToString()
        {
            // Unit type, unique id and worker count, with the count on its own line.
            return m_UnitType.ToString() + " " + m_Oid.ToString() + " \nWorkers: " + m_NumOfWorkers.ToString();
        }
    }
}
