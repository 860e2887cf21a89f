/*
 * Holds the default configuration for every unit type that Populate registers, and shares it
 * through one lazily created instance returned by GetInstance. The private constructor fills
 * fourteen public dictionaries keyed by UnitManager.UnitTypes. Each of the 34 registered types
 * gets a UnitSettings entry, a single-floor height table and a requirement list. The other
 * dictionaries (extraction, power output, schooling, housing, commerce, port, production,
 * recreation, floor heights, capacity and department boost) hold entries only for the types they
 * apply to. Callers read and can change these dictionaries directly, so any change is seen by
 * every holder of the instance.
 */
using LorroVel.nStations.Controllers;
using LorroVel.nStations.Persons;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class DefaultUnitSettings
    {
        /// <summary>
        /// Populate adds one entry here for each registered type. Reading a type that was never
        /// added through the indexer throws KeyNotFoundException.
        /// </summary>
        public Dictionary<UnitManager.UnitTypes, UnitSettings> m_UnitSettings;
        /// <summary>
        /// Holds entries only for the seven extractor types: WaterTower, IronMine, UraniumMine,
        /// SoilProcessor, RockExtractor, GoldMine and SiliconMine. Each entry pairs one resource
        /// with an amount.
        /// </summary>
        public Dictionary<UnitManager.UnitTypes, ExtractorSettings> m_ExtractorSettings;
        /// <summary>
        /// Stores a bare integer with no wrapper class. Only WindPowerPlant (50), NuclearPowerPlant
        /// (5000) and SolarPowerPlant (2000) have entries, so an indexer read for any other type
        /// throws.
        /// </summary>
        public Dictionary<UnitManager.UnitTypes, int> m_PowerProductionSettings;
        /// <summary>
        /// Holds entries only for Preschool, ElementarySchool, HighSchool and University.
        /// </summary>
        public Dictionary<UnitManager.UnitTypes, EducationalSettings> m_EducationalSettings;
        /// <summary>
        /// Apartments is the only type with an entry here.
        /// </summary>
        public Dictionary<UnitManager.UnitTypes, LiveableSettings> m_LiveableSettings;
        /// <summary>
        /// Mall is the only type with an entry here.
        /// </summary>
        public Dictionary<UnitManager.UnitTypes, CommerceSettings> m_CommerceSettings;
        /// <summary>
        /// SpacePort is the only type with an entry here.
        /// </summary>
        public Dictionary<UnitManager.UnitTypes, PortSettings> m_PortSettings;
        /// <summary>
        /// Holds entries only for GrainsFarm and MeatFarm.
        /// </summary>
        public Dictionary<UnitManager.UnitTypes, ProductionSettings> m_ProductionSettings;
        /// <summary>
        /// Holds entries only for RecreationPark, FaithCenter and Stadium.
        /// </summary>
        public Dictionary<UnitManager.UnitTypes, RecreationSettings> m_RecreationSettings;
        /// <summary>
        /// Holds entries for ten types, all with small per-level values between 0.51 and 2.792. In
        /// m_SingleFloorHeightSettings, which has an entry for every type, the values run from 2 to
        /// 17.
        /// </summary>
        public Dictionary<UnitManager.UnitTypes, HeightSettings> m_FloorHeightSettings;
        public Dictionary<UnitManager.UnitTypes, HeightSettings> m_SingleFloorHeightSettings;
        /// <summary>
        /// Holds entries for twelve types, all of which also appear in
        /// m_MultiFloorCapacitySettings' sibling height or department-free tables as set up in
        /// Populate.
        /// </summary>
        public Dictionary<UnitManager.UnitTypes, MultiFloorCapacitySettings> m_MultiFloorCapacitySettings;
        /// <summary>
        /// Holds entries only for MaintenanceDepartment (150), CommunicationTower (300),
        /// InterColonyDepartment (250) and InterColonyMarket (500).
        /// </summary>
        public Dictionary<UnitManager.UnitTypes, DepartmentSettings> m_DepartmentSettings;
        /// <summary>
        /// Maps each type to a list of other types. The lists hold only enum values, so a type can
        /// name one that Populate adds later; for example, TrashDispatcher lists FireStation before
        /// FireStation's own entry exists.
        /// </summary>
        public Dictionary<UnitManager.UnitTypes, List<UnitManager.UnitTypes>> m_UnitRequeriments;

        /// <summary>
        /// The constructor is private, so GetInstance is the only way to obtain an instance.
        /// Populate runs here, so every dictionary is filled before the reference is stored in
        /// m_Instance.
        /// </summary>
        private DefaultUnitSettings()
        {
            Populate();
        }

        /// <summary>
        /// This lock serialises the null check and the creation below, so two threads calling
        /// GetInstance at the same time cannot each build and store their own instance.
        /// </summary>
        private static readonly object m_InstanceLock = new object();
        private static DefaultUnitSettings m_Instance = null;

        /// <summary>
        /// Takes the lock on every call, including calls made after the instance exists. If
        /// Populate throws, for example when Dictionary.Add meets a key that is already present,
        /// m_Instance stays null and the next call tries again.
        /// </summary>
        public static DefaultUnitSettings GetInstance()
        {
            lock (m_InstanceLock)
            {
                if (m_Instance == null)
                {
                    m_Instance = new DefaultUnitSettings();
                }
            }
            // Read after the lock is released. The field is assigned only inside the lock and only
            // while it is null, so every caller receives the same object.
            return m_Instance;
        }

        /// <summary>
        /// Holds one type's base numbers: footprint, costs, power, worker bounds, salary, level-up
        /// percentages, build and destroy times, instance cap, resource usage and per-level timing
        /// tables. These objects live inside the shared singleton, so changing a field changes the
        /// default for every reader.
        /// </summary>
        public class UnitSettings
        {
            /// <summary>
            /// Each argument is copied straight into a field, except levelsUp and levelsDown, which
            /// only seed the timing tables. Positional calls in Populate use this order: size,
            /// setupCost, usageCost, powerUsage, minWorkers, maxWorkers, baseSalary,
            /// efficiencyLevelUp, workersLevelUp, opCostLevelUp, costToLevelUp, timeToBuild,
            /// timeToDestroy, and then the optional maxNumOfInstances.
            /// </summary>
            public UnitSettings(Vector2Int size, int setupCost, int usageCost, int powerUsage, int minWorkers, int maxWorkers, int baseSalary, float efficiencyLevelUp, float workersLevelUp, float opCostLevelUp, float costToLevelUp,
                float timeToBuild, float timeToDestroy, int maxNumOfInstances = int.MaxValue, float levelsUp = 0f, float levelsDown = 0f)
            {
                m_Size = size;
                m_SetupCost = setupCost;
                m_UsageCost = usageCost;
                m_PowerUsage = powerUsage;
                m_MinWorkers = minWorkers;
                m_MaxWorkers = maxWorkers;
                m_BaseSalary = baseSalary;
                m_EfficiencyLevelUp = efficiencyLevelUp;
                m_WorkersLevelUp = workersLevelUp;
                m_OpCostLevelUp = opCostLevelUp;
                m_PercCostToLevelUp = costToLevelUp;
                // Defaults to int.MaxValue when omitted. Populate passes 1 only for
                // Administration, CommunicationTower, InterColonyDepartment and InterColonyMarket.
                m_MaxNumOfInstances = maxNumOfInstances;
                // A new ResourceUnit is created for each settings object, so SetResource calls on
                // one type never write into another type's usage.
                m_ResourceUsage = new ResourceUnit();
                m_TimeToBuild = timeToBuild;
                m_TimeToDestroy = timeToDestroy;
                // Both tables must exist before the SetAll calls below, because those calls write
                // into them.
                m_TimeToLevelDown = new Dictionary<int, float>();
                m_TimeToLevelUp = new Dictionary<int, float>();
                // Any value of 1 or less, including the 0 default, falls back to 13.2. For
                // example, Ground passes levelsUp: 0f and gets 13.2 for levels 1 to 5, while a
                // value of 2.5 would be kept as given.
                SetAllLevelUp(levelsUp > 1 ? levelsUp : 13.2f);
                // Leveling down follows the same rule with a fallback of 10. No call in Populate
                // passes a value above 1, so every type starts with 13.2 for leveling up and 10
                // for leveling down.
                SetAllLevelDown(levelsDown > 1 ? levelsDown : 10);
            }

            /// <summary>
            /// Writes one time into levels 1 through 5. Missing keys are added and existing ones
            /// are overwritten, so calling it after construction replaces all five values. Keys
            /// outside 1 to 5 are left untouched.
            /// </summary>
            public void SetAllLevelUp(float deltaTime)
            {
                for (int i = 1; i <= 5; i++)
                {
                    if (!m_TimeToLevelUp.ContainsKey(i))
                    {
                        m_TimeToLevelUp.Add(i, deltaTime);
                    }
                    else
                    {
                        m_TimeToLevelUp[i] = deltaTime;
                    }
                }
            }

            /// <summary>
            /// Works the same way as SetAllLevelUp but on m_TimeToLevelDown, using the same five
            /// keys and the same add-or-overwrite handling.
            /// </summary>
            public void SetAllLevelDown(float deltaTime)
            {
                for (int i = 1; i <= 5; i++)
                {
                    if (!m_TimeToLevelDown.ContainsKey(i))
                    {
                        m_TimeToLevelDown.Add(i, deltaTime);
                    }
                    else
                    {
                        m_TimeToLevelDown[i] = deltaTime;
                    }
                }
            }

            /// <summary>
            /// Assigns amountUsage to the resource's slot through ResourceUnit's indexer. Populate
            /// calls it after constructing a type's settings, and at most once per resource for
            /// each type.
            /// </summary>
            public void SetResource(BaseUnit.ColonyResources resource, int amountUsage)
            {
                m_ResourceUsage[resource] = amountUsage;
            }

            /// <summary>
            /// An integer pair for the footprint. Ground is 1 by 1, Administration 3 by 3, and
            /// SolarPowerPlant 5 by 5, which is the largest here.
            /// </summary>
            public Vector2Int m_Size;
            public ResourceUnit m_ResourceUsage;
            public int m_SetupCost; //Cost to plant a unit
            public int m_UsageCost; //Credit usage cost
            public int m_PowerUsage; //Power usage
            public int m_MinWorkers; //Number of workers required at the beginning
            public int m_MaxWorkers; //Number of workers required at max efficiency
            public int m_BaseSalary; //Salary per worker
            public float m_EfficiencyLevelUp; //Efficiency Increased when leveled up on percentage
            public float m_WorkersLevelUp; //Workers increased by each level up on percentage
            public float m_OpCostLevelUp; //Operational Cost increased by each level up on percentage
            public float m_PercCostToLevelUp; //Cost to increase level, percentage of cost to build
            public int m_MaxNumOfInstances; //Maximum number of this unit
            public float m_TimeToBuild; //Time to build this unit
            public float m_TimeToDestroy; //Time to destroy this unit
            public Dictionary<int, float> m_TimeToLevelUp; //Level of unit to the time it takes to level it up. Total is DeltaTime.
            public Dictionary<int, float> m_TimeToLevelDown; //Level of unit to the time it takes to level it down. Total is DeltaTime.
        }

        /// <summary>
        /// Pairs the resource an extractor type yields with an integer stored as m_MaxResource.
        /// WaterTower gets Water with 1500, and SiliconMine gets Silicon with 1.
        /// </summary>
        public class ExtractorSettings
        {
            public ExtractorSettings(BaseUnit.ColonyResources resource, int maxResource)
            {
                m_Resource = resource;
                m_MaxResource = maxResource;
            }
            public BaseUnit.ColonyResources m_Resource;
            public int m_MaxResource;
        }

        /// <summary>
        /// Only Apartments uses this class, with 100 apartments and a maximum occupation of 10.
        /// </summary>
        public class LiveableSettings
        {
            public LiveableSettings(int numOfApartments, int maxApartmentOccupation)
            {
                m_NumOfApartments = numOfApartments;
                m_MaxApartmentOccupation = maxApartmentOccupation;
            }

            public int m_NumOfApartments;
            public int m_MaxApartmentOccupation;
        }

        /// <summary>
        /// Stores three integers as auto-properties. The Mall entry passes sales 50, happiness 65
        /// and taxes 10, in that order.
        /// </summary>
        public class CommerceSettings
        {
            public CommerceSettings(int sales, int happiness, int taxes)
            {
                m_Sales = sales;
                m_Happiness = happiness;
                m_Taxes = taxes;
            }

            public int m_Sales { get; set; }
            public int m_Happiness { get; set; }
            public int m_Taxes { get; set; }
        }

        /// <summary>
        /// The parameter names differ from the property names: quality goes to m_TranspQuality and
        /// cycle goes to m_CycleLength. SpacePort passes 100, 2500 and 15.
        /// </summary>
        public class PortSettings
        {
            public PortSettings(int quality, int capacity, int cycle)
            {
                m_TranspQuality = quality;
                m_Capacity = capacity;
                m_CycleLength = cycle;
            }

            public int m_TranspQuality { get; set; }

            public int m_Capacity { get; set; }

            public int m_CycleLength { get; set; }
        }

        /// <summary>
        /// Copies the params array into a new List, so later changes to the caller's array do not
        /// reach m_AllowedSchooling. With no arguments the list is empty, duplicates are kept in
        /// the given order, and an explicit null array makes the foreach throw.
        /// </summary>
        public class EducationalSettings
        {
            public EducationalSettings(params Human.Schooling[] allowedSchollings)
            {
                m_AllowedSchooling = new List<Human.Schooling>();
                foreach (Human.Schooling current in allowedSchollings)
                {
                    m_AllowedSchooling.Add(current);
                }
            }

            public List<Human.Schooling> m_AllowedSchooling { get; set; }
        }

        /// <summary>
        /// Holds a range and a happiness span. The shown entries keep MinHappiness below
        /// MaxHappiness (Park: 10, 50 to 70; FaithCenter: 35, 70 to 85; Stadium: 50, 75 to 90), but
        /// the constructor does not check this.
        /// </summary>
        public class RecreationSettings
        {
            public RecreationSettings(int range, int minHappiness, int maxHappiness)
            {
                Range = range;
                MinHappiness = minHappiness;
                MaxHappiness = maxHappiness;
            }

            public int Range { get; set; }
            public int MinHappiness { get; set; }
            public int MaxHappiness { get; set; }
        }

        /// <summary>
        /// Holds input and output amounts per product, plus a storage size. Both Ingredients
        /// objects are stored by reference, so calling Reset on either one changes this shared
        /// entry.
        /// </summary>
        public class ProductionSettings
        {
            public ProductionSettings(Ingredients ingredients, Ingredients production, int storageSize)
            {
                m_Ingredients = ingredients;
                m_Production = production;
                m_StorageSize = storageSize;
            }

            public Ingredients m_Ingredients { get; set; }
            public Ingredients m_Production { get; set; }
            public int m_StorageSize { get; set; }

            /// <summary>
            /// A dictionary from product type to amount. GrainsFarm has empty inputs and 20000
            /// Grains as output, while MeatFarm takes 5000 Grains and yields 1500 Milk and 1000
            /// Meat.
            /// </summary>
            public class Ingredients : Dictionary<ProductionUnit.ProductTypes, int>
            {
                /// <summary>
                /// Sets every key that is already present to zero and adds no keys, so the key set
                /// stays the same. For example, MeatFarm's output becomes Milk 0 and Meat 0, and an
                /// empty Ingredients stays empty.
                /// </summary>
                public void Reset()
                {
                    // Locks on the dictionary object itself, so other code only waits on this lock
                    // if it also locks on the same Ingredients instance.
                    lock (this)
                    {
                        // Iterating the enum values, rather than the dictionary's own keys, means
                        // the loop never enumerates the collection it writes to.
                        foreach (ProductionUnit.ProductTypes value in Enum.GetValues(typeof(ProductionUnit.ProductTypes)))
                        {
                            if (ContainsKey(value))
                            {
                                this[value] = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Holds a capacity together with a good range and a maximum range. For example, Apartments
        /// and Preschool both pass 100, 20 and 30.
        /// </summary>
        public class MultiFloorCapacitySettings
        {
            public MultiFloorCapacitySettings(int capacity, int goodRange, int maxRange)
            {
                m_Capacity = capacity;
                // Clamps the good range to at least 1, so 0 or a negative input becomes 1.
                // SewerProcessor's 2 and TrashDispatcher's 3 pass through unchanged.
                m_GoodRange = Math.Max(goodRange, 1);
                // Raises the maximum to goodRange when it is smaller; (100, 40, 30) would store 40
                // as the maximum. Every shown entry passes a maximum above goodRange, so the
                // values are stored as given.
                m_MaxRange = Math.Max(maxRange, goodRange);
            }

            public int m_Capacity { get; set; }
            public int m_MaxRange { get; set; }
            public int m_GoodRange { get; set; }
        }

        /// <summary>
        /// Holds a single integer boost. The four entries are set near the end of Populate.
        /// </summary>
        public class DepartmentSettings
        {
            public DepartmentSettings(int boost)
            {
                m_Boost = boost;
            }
            public int m_Boost { get; set; }
        }

        /// <summary>
        /// Maps a level number, starting at 1, to a height. Every instance Populate creates has
        /// exactly the keys 1 through 5.
        /// </summary>
        public class HeightSettings : Dictionary<int, float>
        {
            public HeightSettings() : base()
            {

            }

            /// <summary>
            /// Element i is stored under key i + 1. For example, { 15, 15, 15, 17, 17 } gives
            /// Administration 15 for levels 1 to 3 and 17 for levels 4 and 5. An array of a
            /// different length yields that many keys, and an explicit null array throws on Length.
            /// </summary>
            public HeightSettings(params float[] heights) : this()
            {
                for (int i = 0; i < heights.Length; i++)
                {
                    Add(i + 1, heights[i]);
                }

            }

            /// <summary>
            /// Fills keys 1 to 5 with one height. A call with a single number, such as new
            /// HeightSettings(2), binds here rather than to the params constructor, because C#
            /// prefers an overload that applies without params expansion; the int 2 converts to 2f.
            /// </summary>
            public HeightSettings(float floorHeight) : this()
            {
                for (int i = 1; i <= 5; i++)
                {
                    Add(i, floorHeight);
                }
            }
        }

        /// <summary>
        /// Creates the fourteen dictionaries first. It then registers each type in turn: it builds
        /// the type's UnitSettings, sets its resource usage, and adds entries to whichever tables
        /// apply. Dictionary.Add throws ArgumentException on a repeated key, so adding a type to
        /// the same table twice makes construction fail.
        /// </summary>
        private void Populate()
        {
            // All allocations must come before any Add below. The private constructor calls
            // Populate only once, so the tables start empty.
            m_UnitSettings = new Dictionary<UnitManager.UnitTypes, UnitSettings>();
            m_ExtractorSettings = new Dictionary<UnitManager.UnitTypes, ExtractorSettings>();
            m_PowerProductionSettings = new Dictionary<UnitManager.UnitTypes, int>();
            m_LiveableSettings = new Dictionary<UnitManager.UnitTypes, LiveableSettings>();
            m_EducationalSettings = new Dictionary<UnitManager.UnitTypes, EducationalSettings>();
            m_CommerceSettings = new Dictionary<UnitManager.UnitTypes, CommerceSettings>();
            m_PortSettings = new Dictionary<UnitManager.UnitTypes, PortSettings>();
            m_ProductionSettings = new Dictionary<UnitManager.UnitTypes, ProductionSettings>();
            m_RecreationSettings = new Dictionary<UnitManager.UnitTypes, RecreationSettings>();
            m_FloorHeightSettings = new Dictionary<UnitManager.UnitTypes, HeightSettings>();
            m_SingleFloorHeightSettings = new Dictionary<UnitManager.UnitTypes, HeightSettings>();
            m_MultiFloorCapacitySettings = new Dictionary<UnitManager.UnitTypes, MultiFloorCapacitySettings>();
            m_DepartmentSettings = new Dictionary<UnitManager.UnitTypes, DepartmentSettings>();
            m_UnitRequeriments = new Dictionary<UnitManager.UnitTypes, List<UnitManager.UnitTypes>>();

            // Ground is 1 by 1, with setup 5, usage 2, no power, exactly 10 workers, salary 1000,
            // zero level-up percentages, 8.333 to build and destroy, and no instance cap. The
            // explicit 0f level arguments hit the fallback, giving 13.2 and 10.
            UnitSettings groundSettings = new UnitSettings(new Vector2Int(1, 1), 5, 2, 0, 10, 10, 1000, 0, 0, 0, 0, 8.333f, 8.333f, int.MaxValue,
                levelsUp: 0f, levelsDown: 0f);

            m_UnitSettings.Add(UnitManager.UnitTypes.Ground, groundSettings);
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.Ground, new HeightSettings(2));
            // An empty list, which makes Ground the only type with nothing listed. Other types
            // chain back to it: Apartments lists Administration, which lists WindPowerPlant and
            // WaterTower, and each of those lists Ground.
            m_UnitRequeriments.Add(UnitManager.UnitTypes.Ground, new List<UnitManager.UnitTypes>());

            // Positionally this gives setup 50, usage 30, power 0, workers 100 to 200, salary
            // 1200, percentages 40, 25, 30 and 110, then 5 to build and 5 to destroy. The level
            // arguments are omitted, so the defaults apply.
            UnitSettings waterSettings = new UnitSettings(new Vector2Int(1, 1), 50, 30, 0, 100, 200, 1200, 40, 25, 30, 110, 5f, 5f);

            m_UnitSettings.Add(UnitManager.UnitTypes.WaterTower, waterSettings);
            // Sets Water with 1500 as m_MaxResource. WaterTower itself never calls SetResource.
            m_ExtractorSettings.Add(UnitManager.UnitTypes.WaterTower, new ExtractorSettings(BaseUnit.ColonyResources.Water, 1500));
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.WaterTower, new HeightSettings(10));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.WaterTower, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.Ground
            });

            // Its percentages, 150, 90, 80 and 400, are larger than the 40, 25, 30 and 110 used by
            // WaterTower and many of the mine and school types.
            UnitSettings windSettings = new UnitSettings(new Vector2Int(1, 1), 100, 20, 0, 50, 150, 2000, 150, 90, 80, 400, 4.583f, 4.583f);

            m_UnitSettings.Add(UnitManager.UnitTypes.WindPowerPlant, windSettings);
            // Wind output is 50, compared with 5000 for NuclearPowerPlant and 2000 for
            // SolarPowerPlant.
            m_PowerProductionSettings.Add(UnitManager.UnitTypes.WindPowerPlant, 50);
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.WindPowerPlant, new HeightSettings(10));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.WindPowerPlant, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.Ground
            });

            // The trailing 1 sets m_MaxNumOfInstances. Its percentages, 40, 25, 20 and 50, differ
            // from WaterTower's set in the last two values.
            UnitSettings administrationSettings = new UnitSettings(new Vector2Int(3, 3), 1000, 750, 10, 200, 500, 1000, 40, 25, 20, 50, 5f, 5f, 1);
            // Water at 45 is the only resource this type sets.
            administrationSettings.SetResource(BaseUnit.ColonyResources.Water, 45);

            m_UnitSettings.Add(UnitManager.UnitTypes.Administration, administrationSettings);
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.Administration, new HeightSettings(new float[] { 15, 15, 15, 17, 17 }));

            m_UnitRequeriments.Add(UnitManager.UnitTypes.Administration, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.WindPowerPlant, UnitManager.UnitTypes.WaterTower
            });

            // Sets power 25, workers 10 to 25, and its own percentages of 90, 10, 60 and 150.
            UnitSettings apartmentSettings = new UnitSettings(new Vector2Int(3, 2), 500, 200, 25, 10, 25, 1400, 90, 10, 60, 150, 4.167f, 4.167f);
            apartmentSettings.SetResource(BaseUnit.ColonyResources.Water, 450);

            m_UnitSettings.Add(UnitManager.UnitTypes.Apartments, apartmentSettings);
            // Sets 100 apartments with an occupation cap of 10 each.
            m_LiveableSettings.Add(UnitManager.UnitTypes.Apartments, new LiveableSettings(100, 10));
            m_MultiFloorCapacitySettings.Add(UnitManager.UnitTypes.Apartments, new MultiFloorCapacitySettings(100, 20, 30));
            // Apartments appear in both height tables: 1.6 per level here and 4 per level in the
            // single-floor table below, each for levels 1 to 5.
            m_FloorHeightSettings.Add(UnitManager.UnitTypes.Apartments, new HeightSettings(1.6f));
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.Apartments, new HeightSettings(4));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.Apartments, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.Administration
            });

            // Sets setup 20000 and workers 2500 to 5000. It then uses three resources, Water 4500,
            // Iron 75 and Uranium 7, with one call each.
            UnitSettings nuclearPowerPlantSettings = new UnitSettings(new Vector2Int(2, 1), 20000, 200, 0, 2500, 5000, 2000, 150, 90, 80, 400, 5f, 5f);
            nuclearPowerPlantSettings.SetResource(BaseUnit.ColonyResources.Water, 4500);
            nuclearPowerPlantSettings.SetResource(BaseUnit.ColonyResources.Iron, 75);
            nuclearPowerPlantSettings.SetResource(BaseUnit.ColonyResources.Uranium, 7);

            m_UnitSettings.Add(UnitManager.UnitTypes.NuclearPowerPlant, nuclearPowerPlantSettings);
            m_PowerProductionSettings.Add(UnitManager.UnitTypes.NuclearPowerPlant, 5000);
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.NuclearPowerPlant, new HeightSettings(7));
            // The chain from here runs UraniumMine, IronMine, SoilProcessor, RockExtractor,
            // Apartments, Administration, then WindPowerPlant and WaterTower, and finally Ground.
            m_UnitRequeriments.Add(UnitManager.UnitTypes.NuclearPowerPlant, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.UraniumMine
            });

            // Sets setup 12000, usage 2000 and power 100. It uses Water, Rock and Soil, which
            // WaterTower, RockExtractor and SoilProcessor extract.
            UnitSettings ironMineSettings = new UnitSettings(new Vector2Int(2, 1), 12000, 2000, 100, 700, 2000, 1200, 40, 25, 30, 110, 5f, 5f);
            ironMineSettings.SetResource(BaseUnit.ColonyResources.Water, 3000);
            ironMineSettings.SetResource(BaseUnit.ColonyResources.Rock, 120);
            ironMineSettings.SetResource(BaseUnit.ColonyResources.Soil, 45);

            m_UnitSettings.Add(UnitManager.UnitTypes.IronMine, ironMineSettings);
            // Iron at 200. The Iron this mine yields is also set as usage by UraniumMine, GoldMine
            // and SiliconMine further down.
            m_ExtractorSettings.Add(UnitManager.UnitTypes.IronMine, new ExtractorSettings(BaseUnit.ColonyResources.Iron, 200));
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.IronMine, new HeightSettings(6));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.IronMine, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.SoilProcessor
            });

            // Takes 4.667 to build and destroy. Its usage includes Iron 15 on top of Water, Rock
            // and Soil.
            UnitSettings uraniumMineSettings = new UnitSettings(new Vector2Int(2, 2), 20000, 12000, 150, 1500, 2500, 1200, 40, 25, 30, 110, 4.667f, 4.667f);
            uraniumMineSettings.SetResource(BaseUnit.ColonyResources.Water, 4000);
            uraniumMineSettings.SetResource(BaseUnit.ColonyResources.Rock, 150);
            uraniumMineSettings.SetResource(BaseUnit.ColonyResources.Soil, 70);
            uraniumMineSettings.SetResource(BaseUnit.ColonyResources.Iron, 15);

            m_UnitSettings.Add(UnitManager.UnitTypes.UraniumMine, uraniumMineSettings);
            // Uranium at 10, which is above GoldMine's 5 and SiliconMine's 1.
            m_ExtractorSettings.Add(UnitManager.UnitTypes.UraniumMine, new ExtractorSettings(BaseUnit.ColonyResources.Uranium, 10));
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.UraniumMine, new HeightSettings(9));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.UraniumMine, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.IronMine
            });

            // Sets a 3 by 1 footprint, setup 7500, and usage of Water 1000 and Rock 95.
            UnitSettings soilProcessorSettings = new UnitSettings(new Vector2Int(3, 1), 7500, 4000, 60, 500, 1200, 1200, 40, 25, 30, 110, 5f, 5f);
            soilProcessorSettings.SetResource(BaseUnit.ColonyResources.Water, 1000);
            soilProcessorSettings.SetResource(BaseUnit.ColonyResources.Rock, 95);

            m_UnitSettings.Add(UnitManager.UnitTypes.SoilProcessor, soilProcessorSettings);
            // Soil at 100.
            m_ExtractorSettings.Add(UnitManager.UnitTypes.SoilProcessor, new ExtractorSettings(BaseUnit.ColonyResources.Soil, 100));
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.SoilProcessor, new HeightSettings(6));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.SoilProcessor, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.RockExtractor
            });

            // Setup 5000, with Water 100 as its only resource.
            UnitSettings rockExtractorSettings = new UnitSettings(new Vector2Int(2, 1), 5000, 2000, 35, 300, 700, 1200, 40, 25, 30, 110, 5f, 5f);
            rockExtractorSettings.SetResource(BaseUnit.ColonyResources.Water, 100);

            m_UnitSettings.Add(UnitManager.UnitTypes.RockExtractor, rockExtractorSettings);
            // Rock at 400, the largest amount among the mines and processors.
            m_ExtractorSettings.Add(UnitManager.UnitTypes.RockExtractor, new ExtractorSettings(BaseUnit.ColonyResources.Rock, 400));
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.RockExtractor, new HeightSettings(7));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.RockExtractor, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.Apartments
            });

            // Sets a 3 by 1 footprint, setup 1500 and power 20, with Water 50.
            UnitSettings preschoolSettings = new UnitSettings(new Vector2Int(3, 1), 1500, 250, 20, 200, 600, 1200, 40, 25, 30, 110, 4.667f, 4.667f);
            preschoolSettings.SetResource(BaseUnit.ColonyResources.Water, 50);

            m_UnitSettings.Add(UnitManager.UnitTypes.Preschool, preschoolSettings);
            // Passing an explicit array binds to the params parameter in its normal form, so the
            // list holds only Kindergarten.
            m_EducationalSettings.Add(UnitManager.UnitTypes.Preschool, new EducationalSettings(new Human.Schooling[] { Human.Schooling.Kindergarten }));
            m_MultiFloorCapacitySettings.Add(UnitManager.UnitTypes.Preschool, new MultiFloorCapacitySettings(100, 20, 30));
            m_FloorHeightSettings.Add(UnitManager.UnitTypes.Preschool, new HeightSettings(1.594f));
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.Preschool, new HeightSettings(4));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.Preschool, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.RockExtractor
            });

            // Sets setup 20000, usage 1000 and power 45, with Water 100.
            UnitSettings mallSettings = new UnitSettings(new Vector2Int(2, 2), 20000, 1000, 45, 100, 300, 1200, 40, 25, 30, 110, 4.667f, 4.667f);
            mallSettings.SetResource(BaseUnit.ColonyResources.Water, 100);

            m_UnitSettings.Add(UnitManager.UnitTypes.Mall, mallSettings);
            // Sales 50, happiness 65 and taxes 10.
            m_CommerceSettings.Add(UnitManager.UnitTypes.Mall, new CommerceSettings(50, 65, 10));
            m_FloorHeightSettings.Add(UnitManager.UnitTypes.Mall, new HeightSettings(0.818f));
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.Mall, new HeightSettings(6));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.Mall, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.Apartments
            });
            // Added after the requirement list, unlike the other types. The order of Add calls
            // does not affect lookup.
            m_MultiFloorCapacitySettings.Add(UnitManager.UnitTypes.Mall, new MultiFloorCapacitySettings(2000, 50, 100));

            // A 5 by 5 footprint and no power usage. It is the only type that sets Rock without
            // Water.
            UnitSettings solarPowerPlantSettings = new UnitSettings(new Vector2Int(5, 5), 3500, 600, 0, 1000, 2000, 2000, 150, 90, 80, 400, 4.667f, 4.667f);
            solarPowerPlantSettings.SetResource(BaseUnit.ColonyResources.Rock, 35);

            m_UnitSettings.Add(UnitManager.UnitTypes.SolarPowerPlant, solarPowerPlantSettings);
            m_PowerProductionSettings.Add(UnitManager.UnitTypes.SolarPowerPlant, 2000);
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.SolarPowerPlant, new HeightSettings(6));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.SolarPowerPlant, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.RockExtractor
            });

            // Sets setup 100000, usage 35000 and workers 5000 to 6000. It uses four resources,
            // including Gold 5.
            UnitSettings spacePortSettings = new UnitSettings(new Vector2Int(2, 2), 100000, 35000, 250, 5000, 6000, 2000, 150, 90, 80, 400, 5f, 5f);
            spacePortSettings.SetResource(BaseUnit.ColonyResources.Water, 500);
            spacePortSettings.SetResource(BaseUnit.ColonyResources.Iron, 150);
            spacePortSettings.SetResource(BaseUnit.ColonyResources.Uranium, 20);
            spacePortSettings.SetResource(BaseUnit.ColonyResources.Gold, 5);

            m_UnitSettings.Add(UnitManager.UnitTypes.SpacePort, spacePortSettings);
            // Quality 100, capacity 2500 and cycle 15, in constructor order.
            m_PortSettings.Add(UnitManager.UnitTypes.SpacePort, new PortSettings(100, 2500, 15));
            m_FloorHeightSettings.Add(UnitManager.UnitTypes.SpacePort, new HeightSettings(2.792f));
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.SpacePort, new HeightSettings(4));
            // Four listed types, the most of any list here; every other list has one or two.
            m_UnitRequeriments.Add(UnitManager.UnitTypes.SpacePort, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.SecurityStation,
                UnitManager.UnitTypes.NuclearPowerPlant,
                UnitManager.UnitTypes.GoldMine,
                UnitManager.UnitTypes.University
            });
            // Capacity 5000, with ranges 150 and 300.
            m_MultiFloorCapacitySettings.Add(UnitManager.UnitTypes.SpacePort, new MultiFloorCapacitySettings(5000, 150, 300));

            // Sets setup 30000, with Water 1000, Rock 5 and Soil 4.
            UnitSettings farmSettings = new UnitSettings(new Vector2Int(2, 2), 30000, 1000, 100, 1000, 2500, 2000, 150, 90, 80, 400, 4.667f, 4.667f);
            farmSettings.SetResource(BaseUnit.ColonyResources.Water, 1000);
            farmSettings.SetResource(BaseUnit.ColonyResources.Rock, 5);
            farmSettings.SetResource(BaseUnit.ColonyResources.Soil, 4);

            m_UnitSettings.Add(UnitManager.UnitTypes.GrainsFarm, farmSettings);
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.GrainsFarm, new HeightSettings(2));
            // Empty inputs, so nothing is listed as consumed. The output is Grains 20000, with a
            // storage size of 5000000.
            m_ProductionSettings.Add(UnitManager.UnitTypes.GrainsFarm,
                new ProductionSettings(new ProductionSettings.Ingredients(),
                                   new ProductionSettings.Ingredients() { { ProductionUnit.ProductTypes.Grains, 20000 } },
                                   5000000));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.GrainsFarm, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.SoilProcessor
            });

            // Sets setup 10500 and workers 400 to 1000, with Water 450.
            UnitSettings highSchoolSettings = new UnitSettings(new Vector2Int(2, 2), 10500, 750, 40, 400, 1000, 1200, 40, 25, 30, 110, 4.667f, 4.667f);
            highSchoolSettings.SetResource(BaseUnit.ColonyResources.Water, 450);

            m_UnitSettings.Add(UnitManager.UnitTypes.HighSchool, highSchoolSettings);
            // Only the High schooling is allowed.
            m_EducationalSettings.Add(UnitManager.UnitTypes.HighSchool, new EducationalSettings(new Human.Schooling[] { Human.Schooling.High }));
            m_MultiFloorCapacitySettings.Add(UnitManager.UnitTypes.HighSchool, new MultiFloorCapacitySettings(250, 35, 50));
            m_FloorHeightSettings.Add(UnitManager.UnitTypes.HighSchool, new HeightSettings(0.979f));
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.HighSchool, new HeightSettings(2.5f));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.HighSchool, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.ElementarySchool
            });

            // A 3 by 2 footprint with setup 45000 and workers 1500 to 2800.
            UnitSettings meatFarmSettings = new UnitSettings(new Vector2Int(3, 2), 45000, 1000, 150, 1500, 2800, 2000, 150, 90, 80, 400, 5f, 5f);
            meatFarmSettings.SetResource(BaseUnit.ColonyResources.Water, 2000);
            meatFarmSettings.SetResource(BaseUnit.ColonyResources.Rock, 10);
            meatFarmSettings.SetResource(BaseUnit.ColonyResources.Soil, 6);

            m_UnitSettings.Add(UnitManager.UnitTypes.MeatFarm, meatFarmSettings);
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.MeatFarm, new HeightSettings(5));
            // Takes Grains 5000 as input and yields Milk 1500 and Meat 1000, with a storage size
            // of 500000, one tenth of GrainsFarm's.
            m_ProductionSettings.Add(UnitManager.UnitTypes.MeatFarm,
                new ProductionSettings(new ProductionSettings.Ingredients() { { ProductionUnit.ProductTypes.Grains, 5000 } },
                                   new ProductionSettings.Ingredients() { { ProductionUnit.ProductTypes.Milk, 1500 }, { ProductionUnit.ProductTypes.Meat, 1000 } },
                                   500000));
            // Lists GrainsFarm, the type whose production output is the Grains used here as input.
            m_UnitRequeriments.Add(UnitManager.UnitTypes.MeatFarm, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.GrainsFarm
            });

            // A 4 by 4 footprint with setup 50000 and usage 25000. It is among the few types that
            // set Silicon.
            UnitSettings researchCenterSettings = new UnitSettings(new Vector2Int(4, 4), 50000, 25000, 200, 1500, 2500, 2000, 150, 90, 80, 400, 5f, 5f);
            researchCenterSettings.SetResource(BaseUnit.ColonyResources.Water, 2500);
            researchCenterSettings.SetResource(BaseUnit.ColonyResources.Uranium, 5);
            researchCenterSettings.SetResource(BaseUnit.ColonyResources.Gold, 15);
            researchCenterSettings.SetResource(BaseUnit.ColonyResources.Silicon, 1);

            m_UnitSettings.Add(UnitManager.UnitTypes.ResearchCenter, researchCenterSettings);
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.ResearchCenter, new HeightSettings(9));
            // Lists University and SiliconMine.
            m_UnitRequeriments.Add(UnitManager.UnitTypes.ResearchCenter, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.University, UnitManager.UnitTypes.SiliconMine
            });

            // Sets setup 5000 and workers 300 to 700, with Water 250.
            UnitSettings elementarySchoolSettings = new UnitSettings(new Vector2Int(3, 2), 5000, 500, 30, 300, 700, 1200, 40, 25, 30, 110, 5f, 5f);
            elementarySchoolSettings.SetResource(BaseUnit.ColonyResources.Water, 250);

            m_UnitSettings.Add(UnitManager.UnitTypes.ElementarySchool, elementarySchoolSettings);
            // Two schoolings, Elementary and Middle, kept in this order.
            m_EducationalSettings.Add(UnitManager.UnitTypes.ElementarySchool, new EducationalSettings(new Human.Schooling[]
            {
                    Human.Schooling.Elementary,
                    Human.Schooling.Middle
            }));
            // Capacity 150, with ranges 25 and 40.
            m_MultiFloorCapacitySettings.Add(UnitManager.UnitTypes.ElementarySchool, new MultiFloorCapacitySettings(150, 25, 40));
            m_FloorHeightSettings.Add(UnitManager.UnitTypes.ElementarySchool, new HeightSettings(0.785f));
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.ElementarySchool, new HeightSettings(2));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.ElementarySchool, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.Preschool
            });

            // Salary 2000 and the 150, 90, 80, 400 percentage set, with Water 350.
            UnitSettings parkSettings = new UnitSettings(new Vector2Int(2, 2), 6000, 250, 10, 150, 250, 2000, 150, 90, 80, 400, 5f, 5f);
            parkSettings.SetResource(BaseUnit.ColonyResources.Water, 350);

            m_UnitSettings.Add(UnitManager.UnitTypes.RecreationPark, parkSettings);
            // Range 10, with happiness from 50 to 70.
            m_RecreationSettings.Add(UnitManager.UnitTypes.RecreationPark, new RecreationSettings(10, 50, 70));
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.RecreationPark, new HeightSettings(2.7f));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.RecreationPark, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.Preschool
            });

            // Sets setup 15000 and workers 1000 to 2000. Its Water 2500 and Uranium 2 are set
            // separately.
            UnitSettings universitySettings = new UnitSettings(new Vector2Int(3, 3), 15000, 2500, 60, 1000, 2000, 1200, 40, 25, 30, 110, 5f, 5f);
            universitySettings.SetResource(BaseUnit.ColonyResources.Water, 2500);
            universitySettings.SetResource(BaseUnit.ColonyResources.Uranium, 2);

            m_UnitSettings.Add(UnitManager.UnitTypes.University, universitySettings);
            // Three schoolings, College, PostGrad and Specialist, in this order.
            m_EducationalSettings.Add(UnitManager.UnitTypes.University, new EducationalSettings(new Human.Schooling[]
            {
                Human.Schooling.College,
                Human.Schooling.PostGrad,
                Human.Schooling.Specialist
            }));
            m_MultiFloorCapacitySettings.Add(UnitManager.UnitTypes.University, new MultiFloorCapacitySettings(400, 50, 75));
            // Floor heights vary by level: 0.51, 0.945 and 1.385, then 1.79 for both levels 4 and
            // 5.
            m_FloorHeightSettings.Add(UnitManager.UnitTypes.University, new HeightSettings(new float[] { 0.51f, 0.945f, 1.385f, 1.79f, 1.79f }));
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.University, new HeightSettings(10));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.University, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.UraniumMine, UnitManager.UnitTypes.HighSchool
            });

            // Sets power 125 and workers 500 to 2000, with Water 500.
            UnitSettings clinicSettings = new UnitSettings(new Vector2Int(2, 2), 7000, 2000, 125, 500, 2000, 1200, 40, 25, 30, 110, 4.667f, 4.667f);
            clinicSettings.SetResource(BaseUnit.ColonyResources.Water, 500);

            m_UnitSettings.Add(UnitManager.UnitTypes.HealthClinic, clinicSettings);
            m_FloorHeightSettings.Add(UnitManager.UnitTypes.HealthClinic, new HeightSettings(0.828f));
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.HealthClinic, new HeightSettings(6));
            // Capacity 1000, good range 25 and maximum range 70.
            m_MultiFloorCapacitySettings.Add(UnitManager.UnitTypes.HealthClinic, new MultiFloorCapacitySettings(1000, 25, 70));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.HealthClinic, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.Mall
            });

            // Sets setup 35000 and power 350. Its Water usage of 6000 is second only to
            // SiliconMine's 7000.
            UnitSettings goldMineSettings = new UnitSettings(new Vector2Int(2, 2), 35000, 4000, 350, 2500, 3000, 1200, 40, 25, 30, 110, 4.667f, 4.667f);
            goldMineSettings.SetResource(BaseUnit.ColonyResources.Water, 6000);
            goldMineSettings.SetResource(BaseUnit.ColonyResources.Rock, 180);
            goldMineSettings.SetResource(BaseUnit.ColonyResources.Soil, 75);
            goldMineSettings.SetResource(BaseUnit.ColonyResources.Iron, 25);

            m_UnitSettings.Add(UnitManager.UnitTypes.GoldMine, goldMineSettings);
            // Gold at 5.
            m_ExtractorSettings.Add(UnitManager.UnitTypes.GoldMine, new ExtractorSettings(BaseUnit.ColonyResources.Gold, 5));
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.GoldMine, new HeightSettings(5));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.GoldMine, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.UraniumMine
            });

            // Sets setup 50000, usage 20000 and power 500, with four resources.
            UnitSettings siliconMineSettings = new UnitSettings(new Vector2Int(3, 2), 50000, 20000, 500, 3500, 5000, 1200, 40, 25, 30, 110, 5f, 5f);
            siliconMineSettings.SetResource(BaseUnit.ColonyResources.Water, 7000);
            siliconMineSettings.SetResource(BaseUnit.ColonyResources.Rock, 200);
            siliconMineSettings.SetResource(BaseUnit.ColonyResources.Soil, 100);
            siliconMineSettings.SetResource(BaseUnit.ColonyResources.Iron, 35);

            m_UnitSettings.Add(UnitManager.UnitTypes.SiliconMine, siliconMineSettings);
            // Silicon at 1, the smallest extraction amount in the table.
            m_ExtractorSettings.Add(UnitManager.UnitTypes.SiliconMine, new ExtractorSettings(BaseUnit.ColonyResources.Silicon, 1));
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.SiliconMine, new HeightSettings(6));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.SiliconMine, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.GoldMine
            });

            // A 4 by 3 footprint with setup 10000, and usage of Water 500 and Rock 75.
            UnitSettings sewerProcessorSettings = new UnitSettings(new Vector2Int(4, 3), 10000, 1700, 70, 1000, 2000, 1200, 40, 25, 30, 110, 5f, 5f);
            sewerProcessorSettings.SetResource(BaseUnit.ColonyResources.Water, 500);
            sewerProcessorSettings.SetResource(BaseUnit.ColonyResources.Rock, 75);

            m_UnitSettings.Add(UnitManager.UnitTypes.SewerProcessor, sewerProcessorSettings);
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.SewerProcessor, new HeightSettings(6));
            // Capacity 5000, good range 2 and maximum range 5. Both pass the constructor's clamps
            // unchanged.
            m_MultiFloorCapacitySettings.Add(UnitManager.UnitTypes.SewerProcessor, new MultiFloorCapacitySettings(5000, 2, 5));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.SewerProcessor, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.HealthClinic
            });

            // A 3 by 3 footprint with setup 30000 and usage 12000.
            UnitSettings dispatcherSettings = new UnitSettings(new Vector2Int(3, 3), 30000, 12000, 250, 2000, 3000, 1200, 40, 25, 30, 110, 5f, 5f);
            dispatcherSettings.SetResource(BaseUnit.ColonyResources.Water, 100);
            dispatcherSettings.SetResource(BaseUnit.ColonyResources.Rock, 15);

            m_UnitSettings.Add(UnitManager.UnitTypes.TrashDispatcher, dispatcherSettings);
            // Heights of 4.7 for levels 1 and 2 and 5.8 for levels 3 to 5.
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.TrashDispatcher, new HeightSettings(new float[] { 4.7f, 4.7f, 5.8f, 5.8f, 5.8f }));
            // Capacity 15000, the largest in this table, with ranges 3 and 5.
            m_MultiFloorCapacitySettings.Add(UnitManager.UnitTypes.TrashDispatcher, new MultiFloorCapacitySettings(15000, 3, 5));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.TrashDispatcher, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.FireStation
            });

            // A 2 by 1 footprint with setup 60000, and Gold 1 alongside Water 150.
            UnitSettings faithCenterSettings = new UnitSettings(new Vector2Int(2, 1), 60000, 12500, 100, 1000, 1400, 2000, 150, 90, 80, 400, 5f, 5f);
            faithCenterSettings.SetResource(BaseUnit.ColonyResources.Water, 150);
            faithCenterSettings.SetResource(BaseUnit.ColonyResources.Gold, 1);

            m_UnitSettings.Add(UnitManager.UnitTypes.FaithCenter, faithCenterSettings);
            // Range 35, with happiness from 70 to 85.
            m_RecreationSettings.Add(UnitManager.UnitTypes.FaithCenter, new RecreationSettings(35, 70, 85));
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.FaithCenter, new HeightSettings(new float[] { 3.79f, 5.24f, 5.24f, 5.57f, 6.42f }));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.FaithCenter, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.HighSchool, UnitManager.UnitTypes.GoldMine
            });

            // Sets all seven resources that SetResource is called with anywhere in Populate, from
            // Water 1000 down to Silicon 2.
            UnitSettings maintenanceDptSettings = new UnitSettings(new Vector2Int(3, 2), 100000, 35000, 600, 5000, 7000, 2000, 150, 90, 80, 400, 5f, 5f);
            maintenanceDptSettings.SetResource(BaseUnit.ColonyResources.Water, 1000);
            maintenanceDptSettings.SetResource(BaseUnit.ColonyResources.Rock, 400);
            maintenanceDptSettings.SetResource(BaseUnit.ColonyResources.Soil, 80);
            maintenanceDptSettings.SetResource(BaseUnit.ColonyResources.Iron, 80);
            maintenanceDptSettings.SetResource(BaseUnit.ColonyResources.Uranium, 10);
            maintenanceDptSettings.SetResource(BaseUnit.ColonyResources.Gold, 10);
            maintenanceDptSettings.SetResource(BaseUnit.ColonyResources.Silicon, 2);

            m_UnitSettings.Add(UnitManager.UnitTypes.MaintenanceDepartment, maintenanceDptSettings);
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.MaintenanceDepartment, new HeightSettings(new float[] { 2.78f, 5.32f, 5.32f, 5.86f, 5.86f }));
            // Boost 150.
            m_DepartmentSettings.Add(UnitManager.UnitTypes.MaintenanceDepartment, new DepartmentSettings(150));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.MaintenanceDepartment, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.ResearchCenter, UnitManager.UnitTypes.SiliconMine
            });

            // Sets setup 10000, usage 1700 and power 250, with Water 200 and Iron 75.
            UnitSettings securityStationSettings = new UnitSettings(new Vector2Int(2, 1), 10000, 1700, 250, 200, 600, 1200, 40, 25, 30, 110, 5f, 5f);
            securityStationSettings.SetResource(BaseUnit.ColonyResources.Water, 200);
            securityStationSettings.SetResource(BaseUnit.ColonyResources.Iron, 75);

            m_UnitSettings.Add(UnitManager.UnitTypes.SecurityStation, securityStationSettings);
            m_FloorHeightSettings.Add(UnitManager.UnitTypes.SecurityStation, new HeightSettings(0.979f));
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.SecurityStation, new HeightSettings(new float[] { 3.7f, 4.3f, 4.5f, 4.5f, 4.5f }));
            // Capacity 10000, good range 30 and maximum range 100.
            m_MultiFloorCapacitySettings.Add(UnitManager.UnitTypes.SecurityStation, new MultiFloorCapacitySettings(10000, 30, 100));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.SecurityStation, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.IronMine, UnitManager.UnitTypes.HealthClinic
            });

            // Uses the same UnitSettings arguments as SecurityStation apart from its 2 by 2
            // footprint. Its resource usage differs: Water 1000 and Iron 25.
            UnitSettings fireStationSettings = new UnitSettings(new Vector2Int(2, 2), 10000, 1700, 250, 200, 600, 1200, 40, 25, 30, 110, 5f, 5f);
            fireStationSettings.SetResource(BaseUnit.ColonyResources.Water, 1000);
            fireStationSettings.SetResource(BaseUnit.ColonyResources.Iron, 25);

            m_UnitSettings.Add(UnitManager.UnitTypes.FireStation, fireStationSettings);
            m_FloorHeightSettings.Add(UnitManager.UnitTypes.FireStation, new HeightSettings(0.831f));
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.FireStation, new HeightSettings(new float[] { 2.9f, 3.3f, 4.32f, 4.32f, 4.5f }));
            // Capacity 12000, with ranges 30 and 50.
            m_MultiFloorCapacitySettings.Add(UnitManager.UnitTypes.FireStation, new MultiFloorCapacitySettings(12000, 30, 50));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.FireStation, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.SewerProcessor
            });

            // The integer times 5 and 5 convert to float, and the trailing 1 sets
            // m_MaxNumOfInstances. It has a 1 by 1 footprint but a setup cost of 200000.
            UnitSettings towerSettings = new UnitSettings(new Vector2Int(1, 1), 200000, 50000, 1000, 7000, 10000, 2000, 150, 90, 80, 400, 5, 5, 1);
            towerSettings.SetResource(BaseUnit.ColonyResources.Water, 1100);
            towerSettings.SetResource(BaseUnit.ColonyResources.Rock, 500);
            towerSettings.SetResource(BaseUnit.ColonyResources.Soil, 100);
            towerSettings.SetResource(BaseUnit.ColonyResources.Iron, 120);
            towerSettings.SetResource(BaseUnit.ColonyResources.Uranium, 12);
            towerSettings.SetResource(BaseUnit.ColonyResources.Gold, 12);
            towerSettings.SetResource(BaseUnit.ColonyResources.Silicon, 3);

            m_UnitSettings.Add(UnitManager.UnitTypes.CommunicationTower, towerSettings);
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.CommunicationTower, new HeightSettings(10));
            // Boost 300, the second highest after InterColonyMarket.
            m_DepartmentSettings.Add(UnitManager.UnitTypes.CommunicationTower, new DepartmentSettings(300));
            m_UnitRequeriments.Add(UnitManager.UnitTypes.CommunicationTower, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.ResearchCenter
            });

            // Sets setup 250000 and salary 2500, with the trailing 1 as its instance cap.
            UnitSettings interColonyDepSettings = new UnitSettings(new Vector2Int(3, 2), 250000, 40000, 1200, 8500, 12000, 2500, 150, 90, 80, 400, 5, 5, 1);
            interColonyDepSettings.SetResource(BaseUnit.ColonyResources.Water, 1300);
            interColonyDepSettings.SetResource(BaseUnit.ColonyResources.Rock, 500);
            interColonyDepSettings.SetResource(BaseUnit.ColonyResources.Soil, 100);
            interColonyDepSettings.SetResource(BaseUnit.ColonyResources.Iron, 150);
            interColonyDepSettings.SetResource(BaseUnit.ColonyResources.Uranium, 5);
            interColonyDepSettings.SetResource(BaseUnit.ColonyResources.Gold, 5);
            interColonyDepSettings.SetResource(BaseUnit.ColonyResources.Silicon, 1);

            m_UnitSettings.Add(UnitManager.UnitTypes.InterColonyDepartment, interColonyDepSettings);
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.InterColonyDepartment, new HeightSettings(new float[] { 5.6f, 6f, 6.4f, 7.5f, 7.8f }));
            // Boost 250.
            m_DepartmentSettings.Add(UnitManager.UnitTypes.InterColonyDepartment, new DepartmentSettings(250));
            // Lists SpacePort and CommunicationTower.
            m_UnitRequeriments.Add(UnitManager.UnitTypes.InterColonyDepartment, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.SpacePort, UnitManager.UnitTypes.CommunicationTower
            });

            // Setup 500000, the highest in the table, with salary 3000 and an instance cap of 1.
            UnitSettings interColonyMktSettings = new UnitSettings(new Vector2Int(2, 2), 500000, 50000, 1500, 10000, 15000, 3000, 150, 90, 80, 400, 5, 5, 1);
            interColonyMktSettings.SetResource(BaseUnit.ColonyResources.Water, 1500);
            interColonyMktSettings.SetResource(BaseUnit.ColonyResources.Rock, 500);
            interColonyMktSettings.SetResource(BaseUnit.ColonyResources.Soil, 100);
            interColonyMktSettings.SetResource(BaseUnit.ColonyResources.Iron, 200);
            interColonyMktSettings.SetResource(BaseUnit.ColonyResources.Uranium, 15);
            interColonyMktSettings.SetResource(BaseUnit.ColonyResources.Gold, 10);
            interColonyMktSettings.SetResource(BaseUnit.ColonyResources.Silicon, 5);

            m_UnitSettings.Add(UnitManager.UnitTypes.InterColonyMarket, interColonyMktSettings);
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.InterColonyMarket, new HeightSettings(new float[] { 6.8f, 7f, 7.8f, 8.2f, 8.6f }));
            // Boost 500.
            m_DepartmentSettings.Add(UnitManager.UnitTypes.InterColonyMarket, new DepartmentSettings(500));
            // Lists only InterColonyDepartment, which itself lists SpacePort and
            // CommunicationTower.
            m_UnitRequeriments.Add(UnitManager.UnitTypes.InterColonyMarket, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.InterColonyDepartment
            });

            // A 3 by 4 footprint, workers 2000 to 2400 and salary 2500. Rock is set last here; the
            // call order does not matter, since each call fills a different slot.
            UnitSettings stadiumSettings = new UnitSettings(new Vector2Int(3, 4), 80000, 25000, 250, 2000, 2400, 2500, 150, 90, 80, 400, 5f, 5f);
            stadiumSettings.SetResource(BaseUnit.ColonyResources.Water,200);
            stadiumSettings.SetResource(BaseUnit.ColonyResources.Soil, 50);
            stadiumSettings.SetResource(BaseUnit.ColonyResources.Iron, 50);
            stadiumSettings.SetResource(BaseUnit.ColonyResources.Rock, 75);

            m_UnitSettings.Add(UnitManager.UnitTypes.Stadium, stadiumSettings);
            // Range 50, with happiness from 75 to 90, the highest span of the three recreation
            // entries.
            m_RecreationSettings.Add(UnitManager.UnitTypes.Stadium, new RecreationSettings(50, 75, 90));
            m_SingleFloorHeightSettings.Add(UnitManager.UnitTypes.Stadium, new HeightSettings(new float[] { 4.9f, 5.25f, 5.52f, 5.9f, 6.72f }));
            // Stadium is the last type Populate adds. Once this list is stored, the constructor
            // returns and GetInstance saves the instance.
            m_UnitRequeriments.Add(UnitManager.UnitTypes.Stadium, new List<UnitManager.UnitTypes>
            {
                UnitManager.UnitTypes.RecreationPark, UnitManager.UnitTypes.University
            });
        }
    }
}
