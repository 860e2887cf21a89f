/*
 * Defines achievements as sets of requirements and checks them against the colony's state. A
 * static catalog is built the first time m_Trophies is read. It holds each trophy's tier, id,
 * reward and requirements, which are set through chained setters that each return the same
 * instance. Verify then tests one trophy against a UnitManager and a PopulationManager. The trophy
 * passes only if the total population, the unit count for each required type, and the optional
 * happiness state all reach the stored minimums.
 */
using System.Collections.Generic;
using LorroVel.nStations.Controllers;
using LorroVel.nStations.Units;
using LorroVel.nStations.Localization;
using LorroVel.nStations.DataManagement;

namespace LorroVel.nStations.Achievements {
    public class Trophy {
        /// <summary>
        /// Ids are grouped in bands of a hundred per tier: bronze from 0, silver from 100, golden
        /// from 200 and platinum at 300. None (-1) sits outside every band.
        /// </summary>
        public enum Ids {
            None = -1,

            // Basic trophies (Bronze)
            MyFirstGround = 0,
            WeHavePower = 1,
            WaterPlease = 2,
            ImAlive = 3,
            LetsPlay = 4,
            TakeCareOfOurChildren = 5,
            WeCanRead = 6,
            TwoAndTwo = 7,
            ARealStudent = 8,
            HealthyPeople = 9,
            CallTheGuards = 10,
            LetsShop = 11,
            NoMoreSmells = 12,
            TrashItAway = 13,
            WeHaveGold = 14,
            ShallWePray = 15,
            FootBall = 16,
            Transporter = 17,
            FixIt = 18,
            FireFireFire = 19,
            OnLine = 20,
            NotHungry = 21,
            PoorCows = 22,
            DirtyPower = 23,
            HelpUsSun = 24,
            NewTechnology = 25,

            // Silver
            GoodGround = 100,
            ANiceColony = 101,
            Educator = 102,
            Secure = 103,
            Resourceful = 104,
            FullPower = 105,

            // Golden
            WeWalkGreat = 200,
            InterColony = 201,
            Relaxed = 202,
            Researcher = 203,
            FedAndHappy = 204,

            // Platinum            
            Solved = 300
        }

        /// <summary>
        /// Values count up from Bronze = 0 to Platinum = 3, in the same tier order as the Ids
        /// bands.
        /// </summary>
        public enum Types {
            Bronze = 0,
            Silver,
            Golden,
            Platinum
        }

        /// <summary>
        /// These defaults stay in place only when the parameterless constructor is used; the
        /// two-argument constructor overwrites both.
        /// </summary>
        public Ids m_Id = Ids.MyFirstGround;

        public Types m_TrophyType = Types.Bronze;

        /// <summary>
        /// Minimum total population tested by Verify. The default of 0 lets the test pass for any
        /// population that is not negative.
        /// </summary>
        public int m_Population = 0;

        public int m_Money = 0;

        public int m_Units = 0;

        /// <summary>
        /// Minimum count for each unit type, tested by Verify. There is one entry per type, because
        /// SetUnitTypeRequirement overwrites an existing key instead of adding to it.
        /// </summary>
        public Dictionary<UnitManager.UnitTypes, int> m_UnitQtByType = new Dictionary<UnitManager.UnitTypes, int>();

        public Dictionary<UnitManager.GroupTypes, int> m_UnitQtByGroup = new Dictionary<UnitManager.GroupTypes, int>();

        public int m_ProducedPower = 0;

        public ResourceUnit m_ResourcesExtracted = new ResourceUnit();

        /// <summary>
        /// Reward attached to the trophy by SetReward; Verify does not read it.
        /// </summary>
        public int m_Reward = 0;

        /// <summary>
        /// Backing store for m_Trophies; it stays null until the property is first read.
        /// </summary>
        private static List<Trophy> trophies;

        public Trophy() { }

        /// <summary>
        /// UnDef means there is no happiness requirement, and Verify skips its happiness test for
        /// that value.
        /// </summary>
        public PopulationManager.HappinessStates m_HappinessState = PopulationManager.HappinessStates.UnDef;

        /// <summary>
        /// Sets only the tier and the id; requirements and reward come from the chained setters
        /// that follow.
        /// </summary>
        public Trophy(Types trophytype, Ids id) {
            this.m_Id = id;
            this.m_TrophyType = trophytype;
        }

        /// <summary>
        /// Builds the catalog on the first read and returns that same list on every later read, so
        /// changes made to the list or to its trophies last for the rest of the run. The order is
        /// bronze, silver, golden, and Ids.Solved has no trophy in the list.
        /// </summary>
        public static List<Trophy> m_Trophies {
            get {
                if (trophies == null) {
                    // Each entry is checked as a whole. GoodGround passes with at least 100 Ground
                    // units. FedAndHappy needs all five unit counts, a population of 5000 and at
                    // least the Happy state at once.
                    trophies = new List<Trophy>{
            // Bronze trophies
            new Trophy(Types.Bronze, Ids.MyFirstGround)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.Ground, 1)
                .SetReward(1),
            new Trophy(Types.Bronze, Ids.WeHavePower)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.WindPowerPlant, 1)
                .SetReward(1),
            new Trophy(Types.Bronze, Ids.WaterPlease)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.WaterTower, 1)
                .SetReward(1),
            new Trophy(Types.Bronze, Ids.ImAlive)
                .SetPopulation(300)
                .SetHappiness(PopulationManager.HappinessStates.Passive)
                .SetReward(5),
            new Trophy(Types.Bronze, Ids.LetsPlay)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.RecreationPark, 1)
                .SetReward(6),
            new Trophy(Types.Bronze, Ids.TakeCareOfOurChildren)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.Preschool, 1)
                .SetReward(7),
            new Trophy(Types.Bronze, Ids.WeCanRead)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.ElementarySchool, 1)
                .SetReward(8),
            new Trophy(Types.Bronze, Ids.TwoAndTwo)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.HighSchool, 1)
                .SetReward(9),
            new Trophy(Types.Bronze, Ids.ARealStudent)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.University, 1)
                .SetReward(10),
            new Trophy(Types.Bronze, Ids.HealthyPeople)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.HealthClinic, 1)
                .SetReward(15),
			new Trophy(Types.Bronze, Ids.CallTheGuards )
                .SetUnitTypeRequirement(UnitManager.UnitTypes.SecurityStation, 1)
                .SetReward(16),
            new Trophy(Types.Bronze, Ids.LetsShop)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.Mall, 1)
                .SetReward(11),
            new Trophy(Types.Bronze, Ids.NoMoreSmells)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.SewerProcessor, 1)
                .SetReward(15),
            new Trophy(Types.Bronze, Ids.TrashItAway)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.TrashDispatcher, 1)
                .SetReward(15),
            new Trophy(Types.Bronze, Ids.WeHaveGold)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.GoldMine, 1)
                .SetReward(19),
            new Trophy(Types.Bronze, Ids.ShallWePray)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.FaithCenter, 1)
                .SetReward(20),
            new Trophy(Types.Bronze, Ids.FootBall)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.Stadium, 1)
                .SetReward(20),
            new Trophy(Types.Bronze, Ids.Transporter)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.SpacePort, 1)
                .SetReward(20),
            new Trophy(Types.Bronze, Ids.FixIt)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.MaintenanceDepartment, 1)
                .SetReward(20),
            new Trophy(Types.Bronze, Ids.FireFireFire)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.FireStation, 1)
                .SetReward(20),
            new Trophy(Types.Bronze, Ids.OnLine)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.CommunicationTower, 1)
                .SetReward(25),
            new Trophy(Types.Bronze, Ids.NotHungry)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.GrainsFarm, 1)
                .SetReward(16),
            new Trophy(Types.Bronze, Ids.PoorCows)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.MeatFarm, 1)
                .SetReward(16),
            new Trophy(Types.Bronze, Ids.DirtyPower)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.NuclearPowerPlant, 1)
                .SetReward(16),
            new Trophy(Types.Bronze, Ids.HelpUsSun)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.SolarPowerPlant, 1)
                .SetReward(16),
            new Trophy(Types.Bronze, Ids.NewTechnology)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.ResearchCenter, 1)
                .SetReward(25),

			//  Silver Trophies
			new Trophy(Types.Silver, Ids.GoodGround)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.Ground, 100)
				.SetReward(50),
			new Trophy(Types.Silver, Ids.ANiceColony)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.Ground, 40)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.WindPowerPlant, 2)
				.SetUnitTypeRequirement(UnitManager.UnitTypes.WaterTower, 1)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.Apartments, 1)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.Administration, 1).SetReward(50),
			new Trophy(Types.Silver, Ids.Educator)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.Preschool, 1)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.ElementarySchool, 1)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.HighSchool, 1)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.University, 1).SetReward(60),
			new Trophy(Types.Silver, Ids.Secure)
				.SetUnitTypeRequirement(UnitManager.UnitTypes.HealthClinic, 1)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.SecurityStation, 1)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.FireStation, 1).SetReward(60),
			new Trophy(Types.Silver, Ids.Resourceful)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.RockExtractor, 1)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.SoilProcessor, 1)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.IronMine, 1)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.GoldMine, 1)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.UraniumMine, 1)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.SiliconMine, 1).SetReward(60),

            //  Golden Trophies
			new Trophy(Types.Golden, Ids.WeWalkGreat)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.Ground, 300).SetReward(200),
			new Trophy(Types.Golden, Ids.InterColony)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.SpacePort, 1)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.InterColonyDepartment, 1)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.InterColonyMarket, 1)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.CommunicationTower, 1).SetReward(200),
			new Trophy(Types.Golden, Ids.Relaxed)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.RecreationPark, 1)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.Stadium, 1)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.Mall, 1)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.FaithCenter, 1).SetReward(200),
			new Trophy(Types.Golden, Ids.Researcher)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.Preschool, 3)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.ElementarySchool, 2)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.HighSchool, 1)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.University, 1)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.ResearchCenter, 1).SetReward(250),
			new Trophy(Types.Golden, Ids.FedAndHappy)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.MeatFarm, 5)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.GrainsFarm, 5)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.RecreationPark, 3)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.Stadium, 2)
                .SetUnitTypeRequirement(UnitManager.UnitTypes.FaithCenter, 1)
                .SetPopulation(5000)
                .SetHappiness(PopulationManager.HappinessStates.Happy)
				.SetReward(300)

		            };
                }
                // Every read after the first returns this same instance without rebuilding it.
                return trophies;
            }
        }

        /// <summary>
        /// Adds or replaces the minimum count for one unit type and returns this for chaining.
        /// Repeating a type keeps only the last value: Ground 40 followed by Ground 100 leaves 100,
        /// not 140. Counts are not validated, and even a qt of 0 still needs the type to be present
        /// in the unit manager's map for Verify to pass.
        /// </summary>
        public Trophy SetUnitTypeRequirement(UnitManager.UnitTypes unitType, int qt) {
            if (!this.m_UnitQtByType.ContainsKey(unitType))
                this.m_UnitQtByType.Add(unitType, qt);
            else
                this.m_UnitQtByType[unitType] = qt;
            return this;
        }

		/// <summary>
		/// Returns this so it can end a chain, as each catalog entry does.
		/// </summary>
		public Trophy SetReward(int reward){
			this.m_Reward = reward;
			return this;
		}

        /// <summary>
        /// Stores the minimum total population that Verify compares against m_TotalPopulation, and
        /// returns this for chaining.
        /// </summary>
        public Trophy SetPopulation(int populationSize) {
            this.m_Population = populationSize;
            return this;
        }

        /// <summary>
        /// Setting UnDef turns the happiness test off again; any other state becomes the lowest
        /// state that still passes.
        /// </summary>
        public Trophy SetHappiness(PopulationManager.HappinessStates hs) {
            this.m_HappinessState = hs;
            return this;
        }

        /// <summary>
        /// Checks three conditions in order and returns false at the first failure: total
        /// population, then each required unit type's count, then happiness. For example, ImAlive
        /// with 300 colonists and a state at or above Passive passes. With 299 colonists it fails
        /// at the population test without checking anything else.
        /// </summary>
        public bool Verify(UnitManager unitManager, PopulationManager populationManager) {
            if (this.m_Population > populationManager.m_TotalPopulation)
                return false;

            foreach (KeyValuePair<UnitManager.UnitTypes, int> pair in this.m_UnitQtByType) {
                // A required type that is missing from the manager's map fails, even if the
                // required count is 0.
                if (!unitManager.m_Units.ContainsKey(pair.Key))
                    return false;

                // Compares the Count of the collection stored for that type with the minimum. Two
                // wind plants meet ANiceColony's requirement of 2, while one fails.
                if (unitManager.m_Units[pair.Key].Count < pair.Value)
                    return false;
            }

            // This passes only when the colony's state, cast to int, is greater than or equal to
            // the required state. A lower int value than the required one fails.
            if (this.m_HappinessState != PopulationManager.HappinessStates.UnDef)
                if ((int)this.m_HappinessState > (int)populationManager.m_HappinessState)
                    return false;

            // Reached only when every requirement held. A trophy with no requirements at all would
            // pass here.
            return true;
        }
    }
}
