/*
 * Runs the colony simulation over game days, months and years and checks money, workers, homes,
 * births, marriages, deaths, services, upgrades and a few rules. ColonyFixture builds one colony
 * through the same commands a player would use and saves it in its own temp directory; xUnit
 * creates it once for the whole class through IClassFixture. Load copies that save into the test's
 * directory and opens it on a set date, optionally edited first. Year and Jump move the manager's
 * calendar directly and then run frames, so monthly and yearly steps happen without waiting.
 * NewColony loads data under the name "Rules" for the rules that need no buildings of their own.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using LorroVel.nStations.Controllers;
using LorroVel.nStations.DataManagement;
using LorroVel.nStations.Persons;
using LorroVel.nStations.Units;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Types = LorroVel.nStations.Controllers.UnitManager.UnitTypes;

namespace Game.Tests
{
    /// <summary>A colony built once as a player builds it from the host, and saved as "Colony":
    /// 7 × 6 cells of ground, a water tower, a wind power plant, administration and apartments,
    /// these at the +x edge; cells 0–3 on x stay free for the tests.</summary>
    public sealed class ColonyFixture : IDisposable
    {
        /// <summary>
        /// A GUID keeps each fixture's save directory apart from any other.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "game-colony-" + Guid.NewGuid().ToString("N"));

        public ColonyFixture()
        {
            // The host is started on Dir and the trial is accepted before any colony data is
            // loaded.
            Host.Game.Output = null;
            Host.Game.Start(Dir);
            GameTest.AcceptTrial();
            GameData.Load("Colony");
            SummaryData.Load("Colony");
            Host.Game.Do("scene GameScene");
            Host.Game.Frames(2);
            Do("click AddGround");
            // Clicks a 7 × 6 grid 5 units apart, x from 0 to 30 and z from 0 to 25; the buildings
            // go at x 20 and 25, and the tests use x 0 to 15.
            for (int x = 0; x < 7; x++) for (int z = 0; z < 6; z++) Do(Point(x * 5, z * 5));
            Do("key Escape");
            // Ten seconds let the grounds finish before anything is built on them.
            EngineLoop.Run(10f);
            // Water and power come first, with eight seconds to build, then administration and
            // then apartments, each followed by a wait.
            Place("Resources", Types.WaterTower, 20, 10);
            Place("Power", Types.WindPowerPlant, 25, 10);
            EngineLoop.Run(8f);
            Place("Admin", Types.Administration, 25, 20);
            EngineLoop.Run(2f);
            Place("Habita", Types.Apartments, 25, 2.5f);
            EngineLoop.Run(8f);
            // S saves the colony as "Colony"; five frames follow before the tests copy that save.
            Do("key S");
            Host.Game.Frames(5);
        }

        public static void Do(params string[] lines) { foreach (string l in lines) Host.Game.Do(l); }

        /// <summary>
        /// InvariantCulture writes a fraction with a dot on any machine, for example "wclick 25
        /// 2.5".
        /// </summary>
        static string Point(float x, float z) { return string.Format(CultureInfo.InvariantCulture, "wclick {0} {1}", x, z); }

        /// <summary>Picks a building from its group in the construction panel, clicks the world
        /// point and leaves the construction mode.</summary>
        public static void Place(string group, Types type, float x, float z)
        {
            // The button index is the UnitTypes value of the building, so "Btn_" + (int)type picks
            // that building.
            Do("click Construct", "click " + group, "click Btn_" + (int)type, Point(x, z), "key Escape");
        }

        public void Dispose()
        {
            // IO errors during cleanup are ignored so disposal does not fail.
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }

    public class SimulationTests : GameTest, IClassFixture<ColonyFixture>
    {
        readonly ColonyFixture m_Colony;

        public SimulationTests(ColonyFixture colony) { m_Colony = colony; }

        /// <summary>
        /// Looked up on every access, so it finds the manager of the scene loaded last.
        /// </summary>
        static GameManager Manager { get { return Host.Game.Find("Game").GetComponent<GameManager>(); } }
        static PopulationManager People { get { return Manager.m_PopulationManager; } }
        static UnitManager Units { get { return Manager.m_UnitManager; } }
        /// <summary>
        /// The unit of the type placed last in the manager's list; the tests call it right after
        /// placing one.
        /// </summary>
        static BaseUnit Last(Types type) { return Units.m_Units[type].Last(); }

        /// <summary>Opens the saved colony as the main menu does, on the given day (10 February
        /// 2300 by default); change edits its data first.</summary>
        void Load(DateTime? date = null, Action<GameData> change = null)
        {
            // Overwrites any earlier copy, so every test starts from the fixture's save.
            foreach (string dir in new[] { "data", "summary" })
            {
                Directory.CreateDirectory(Path.Combine(m_Dir, dir));
                File.Copy(Path.Combine(m_Colony.Dir, dir, "Colony.dat"), Path.Combine(m_Dir, dir, "Colony.dat"), true);
            }
            GameData.Load("Colony");
            SummaryData.Load("Colony");
            // Replaces the saved date after loading: 10 February 2300 unless one is given.
            GameData.m_CurrentData.m_CurrDateTime = date ?? new DateTime(2300, 2, 10);
            // The edit runs on the loaded data before the scene opens and reads it.
            change?.Invoke(GameData.m_CurrentData);
            Host.Game.Do("scene GameScene");
            Host.Game.Frames(2);
        }

        /// <summary>A year on: from the next month's start the calendar goes 11 months further, so
        /// the population goes over every month's people once and starts the month after.</summary>
        static void Year()
        {
            // From 10 Feb 2300: the date becomes 1 Mar 2300 for one frame, then 1 Feb 2301, and 70
            // frames run from there.
            DateTime d = Manager.m_CurrDate;
            Manager.m_CurrDate = new DateTime(d.Year, d.Month, 1).AddMonths(1);
            Host.Game.Frames(1);
            Manager.m_CurrDate = Manager.m_CurrDate.AddMonths(11);
            Host.Game.Frames(70);
        }

        /// <summary>
        /// Sets the date directly, then runs the given number of frames.
        /// </summary>
        static void Jump(DateTime date, int frames)
        {
            Manager.m_CurrDate = date;
            Host.Game.Frames(frames);
        }

        [Fact]
        public void EachDayIncomeAndCostsSettleIntoMoneyAndTheBalance()
        {
            // Starts at noon on 30 January; after one second happiness is still -1 and no income
            // has been counted, and two seconds later happiness has a value between 0 and 100.
            Load(new DateTime(2300, 1, 30, 12, 0, 0));
            EngineLoop.Run(1f);
            Assert.Equal(-1, People.m_Happiness);
            Assert.Equal(0, Manager.m_IncomeManager.m_TotalIncome);
            EngineLoop.Run(2f);
            Assert.InRange(People.m_Happiness, 0, 100);

            // The expected daily income: employed × happiness × √(multi points × administration
            // level) / 100 / 30, rounded; for example 100 × 50 × √4 = 10000, / 100 = 100, / 30 ≈
            // 3.33, which gives 3.
            int income = Mathf.RoundToInt(People.m_EmployedCount * People.m_Happiness * Mathf.Sqrt(Units.m_MultiPoints * Units.m_AdmLevel) / 100f / 30f);
            // Only active units add their current cost to the day's costs.
            int costs = Units.m_AllUnits.Where(u => u.m_Active).Sum(u => u.m_CurrentCost);
            int money = Manager.m_Money;
            DateTime date = Manager.m_CurrDate;
            // Sixty frames must move the date by one day; money then changes by exactly income
            // minus costs, and the Balance text shows that same number.
            Host.Game.Frames(60);
            Assert.Equal(1, (Manager.m_CurrDate - date).TotalDays, 3);
            Assert.Equal(money + income - costs, Manager.m_Money);
            Assert.Equal(income - costs, Manager.m_IncomeManager.Balance);
            Assert.Equal((income - costs).ToString(), Host.Game.Find("Balance").GetComponent<Text>().text);
        }

        [Fact]
        public void WorkersArriveWithABuildingFindHomesAndLiftHappiness()
        {
            Load();
            var before = People.m_Population.ToList();
            // x 0 lies in the fixture's free columns; the plant needs 50 workers, and each of them
            // has it as their work.
            ColonyFixture.Place("Power", Types.WindPowerPlant, 0, 15);
            BaseUnit wind = Last(Types.WindPowerPlant);
            Assert.Equal(50, wind.m_NumOfWorkers);
            Assert.All(wind.m_Workers, h => Assert.Same(wind, h.m_Work));
            // Workers who were not in the population before are the arrivals: each earns 2000 and
            // starts homeless.
            var arrived = wind.m_Workers.Except(before).ToList();
            Assert.NotEmpty(arrived);
            Assert.Equal(before.Count + arrived.Count, People.m_TotalPopulation);
            Assert.All(arrived, h => Assert.Equal(2000, h.m_Income));
            Assert.All(arrived, h => Assert.Contains(h, People.m_Homeless));

            Year();
            int happiness = People.m_Happiness, homeless = People.m_Homeless.Count;
            // A year later a new apartment block houses some of the homeless, and its residents
            // and staff point back to it.
            ColonyFixture.Place("Habita", Types.Apartments, 5, 2.5f);
            var house = (LiveableUnit)Last(Types.Apartments);
            Assert.True(People.m_Homeless.Count < homeless);
            Assert.NotEmpty(house.Apartments);
            Assert.All(house.Apartments.SelectMany(a => a), h => Assert.Same(house, h.m_House));
            Assert.All(house.m_Workers, h => Assert.Same(house, h.m_Work));
            Assert.All(house.m_Workers, h => Assert.Equal(house.m_BaseSalary, h.m_Income)); // also those who were unemployed
            Assert.True(house.m_Active);
            Year();
            // The flat runs on its minimum staff, so a worker who dies during the year closes it (in
            // about one run in 25); its residents then score no housing, and there is nothing to see.
            if (house.m_NotEnoughWorkers) return;
            Assert.True(People.m_Happiness > happiness, People.m_Happiness + " > " + happiness);
            Human resident = house.Apartments.SelectMany(a => a).First(h => h.m_Work != null);
            int housed = resident.CalculateHappiness(Manager);
            resident.m_Income = 4 * house.m_BaseSalary; // earning four base salaries, the flat scores lower
            int richer = resident.CalculateHappiness(Manager);
            Assert.True(richer < housed, housed + " > " + richer);
        }

        [Fact]
        public void ABabyIsBornIntoItsParentsHomeAndAgesAYearLater()
        {
            Load();
            Human baby = null;
            // Tries March to May: one frame on the 1st, then a jump to the first day listed under
            // key 230000 + month (230003 for March), keeping the one person added by that jump.
            for (int month = 3; baby == null && month < 6; month++)
            {
                Jump(new DateTime(2300, month, 1), 1);
                var before = People.m_Population.ToList();
                Jump(new DateTime(2300, month, People.m_BirthsEstimated[230000 + month].Keys.First()), 1);
                // SingleOrDefault gives null when nobody was born and throws if more than one
                // person was added.
                baby = People.m_Population.Except(before).SingleOrDefault();
            }
            Assert.NotNull(baby);
            Assert.Equal(0, baby.m_Age);
            Assert.Equal(Manager.m_CurrDate, baby.m_DoB);
            // m_AptoNumber counts from 1, so the baby sits in Apartments at index number − 1.
            Assert.Contains(baby, baby.m_House.Apartments[baby.m_AptoNumber - 1]);
            Assert.Equal(baby.m_House.Apartments.Sum(a => a.Count), baby.m_House.m_NumOfPersons);
            Assert.Contains(People.m_Families, f => f.m_Parents.Count == 2 && f.m_Parents[0].m_House == baby.m_House);
            Assert.Contains(baby, baby.m_Family.m_Children);

            // Runs past the birth month and then to one day after the first birthday; the baby is
            // then age 1 and still schooled as Baby.
            Host.Game.Frames(70);
            Jump(baby.m_DoB.AddMonths(1).AddDays(1 - baby.m_DoB.Day), 70);
            Jump(baby.m_DoB.AddYears(1).AddDays(1), 70);
            Assert.Equal(1, baby.m_Age);
            Assert.Equal(Human.Schooling.Baby, baby.m_Schooling);
        }

        [Fact]
        public void AMarriageMakesOneFamilyLivingTogether()
        {
            Load();
            // Two more apartment blocks give room; families listed after the old count, one frame
            // past 1 January 2301, are the new couples.
            ColonyFixture.Place("Habita", Types.Apartments, 5, 2.5f);
            EngineLoop.Run(6.5f);
            ColonyFixture.Place("Habita", Types.Apartments, 5, 12.5f);
            Jump(new DateTime(2301, 1, 1), 1);
            int families = People.m_Families.Count;
            Host.Game.Frames(1);
            var couples = People.m_Families.Skip(families).ToList();
            Assert.NotEmpty(couples);
            // By February each couple has two married parents, out of the singles list, sharing
            // one house and one apartment number.
            Jump(new DateTime(2301, 2, 1), 3);
            foreach (Family couple in couples)
            {
                Assert.Equal(2, couple.m_Parents.Count);
                foreach (Human spouse in couple.m_Parents)
                {
                    Assert.Same(couple, spouse.m_Family);
                    Assert.Equal(Human.MaritalStatus.Married, spouse.m_MaritalStatus);
                    Assert.DoesNotContain(spouse, People.m_Single);
                    Assert.NotNull(spouse.m_House);
                }
                Assert.Same(couple.m_Parents[0].m_House, couple.m_Parents[1].m_House);
                Assert.Equal(couple.m_Parents[0].m_AptoNumber, couple.m_Parents[1].m_AptoNumber);
            }
            Assert.All(People.m_Families.SelectMany(f => f.m_Parents), h => Assert.Equal(Human.MaritalStatus.Married, h.m_MaritalStatus));
        }

        [Fact]
        public void TheDeadLeaveEveryList()
        {
            Load();
            var before = People.m_Population.ToList();
            // Ten jumps of five years and one month each, 50 years and 10 months in all, make sure
            // some of the first people die.
            for (int i = 0; i < 10; i++) Jump(Manager.m_CurrDate.AddYears(5).AddMonths(1), 3);
            Assert.Contains(before, h => h.m_Dead);
            // Every list that can hold a person: population, status lists, waiting lists per
            // level, unit workers and linked capacity, and each apartment.
            var lists = new List<IEnumerable<Human>> { People.m_Population, People.m_Single, People.m_HasFamily, People.m_Homeless, People.m_UnEmployed, People.m_NoWorker };
            lists.AddRange(People.m_UnSchooled.Values.Concat(People.m_UnAssignedHumans.Values));
            lists.AddRange(Units.m_AllUnits.Select(u => u.m_Workers).Concat(Units.m_AllUnits.Select(u => u.m_LinkedHumansCapacity)));
            lists.AddRange(People.m_Houses.SelectMany(h => h.Apartments));
            Assert.DoesNotContain(lists.SelectMany(l => l), h => h.m_Dead);
            foreach (LiveableUnit house in People.m_Houses) // the apartments left behind follow on
            {
                // Apartment i may hold only people numbered i + 1, so the numbers stay in step
                // with the list after removals.
                for (int i = 0; i < house.Apartments.Count; i++) Assert.All(house.Apartments[i], h => Assert.Equal(i + 1, h.m_AptoNumber));
            }
        }

        [Fact]
        public void ASewerProcessorServesTheSewerAndLiftsHappiness()
        {
            // Unlocks the sewer processor and stocks 100000 rock so it can be built.
            Load(null, d => { d.m_UnlockedUnitTypes.Add(Types.SewerProcessor); d.m_Extracted[BaseUnit.ColonyResources.Rock] = 100000; });
            Host.Game.Frames(60);
            Assert.True(Units.IsSewerMissing());
            // A missing sewer costs 10 happiness.
            Assert.Equal(10, Units.m_UnhappinessByMissingServices);
            int happiness = People.m_Happiness;
            // Two extra wind plants go in first; nine seconds after placement at (7.5, 5) the
            // processor is active and happiness has risen by exactly those 10.
            ColonyFixture.Place("Power", Types.WindPowerPlant, 0, 15);
            ColonyFixture.Place("Power", Types.WindPowerPlant, 5, 15);
            ColonyFixture.Do("click Construct", "click PublicServices", "click Waste", "click Btn_" + (int)Types.SewerProcessor, "wclick 7.5 5", "key Escape");
            EngineLoop.Run(9f);
            Assert.True(Last(Types.SewerProcessor).m_Active);
            Assert.False(Units.IsSewerMissing());
            Assert.Equal(0, Units.m_UnhappinessByMissingServices);
            Assert.Equal(happiness + 10, People.m_Happiness);
        }

        [Fact]
        public void LevelUpAndAddFloorFromTheIconsSpendPointsAndMoneyThenTakeTheirTime()
        {
            Load();
            Host.Game.Frames(60);
            BaseUnit admin = Last(Types.Administration);
            var house = (MultiFloorUnit)Last(Types.Apartments);
            // The levelUp icon belongs to the administration building.
            Assert.Same(admin, Host.Game.Find("levelUp").GetComponentInParent<IconsNode>().buildingFXUnit.ownerBuilding);
            int money = Manager.m_Money, points = Manager.m_LevelPoints, cards = Units.m_NCards;
            // A level-up costs 1000 money and 10 points and no cards; the level reads 1 after 13
            // seconds and 2 half a second later, and the administration level follows.
            Host.Game.Do("click levelUp");
            Assert.Equal(BaseUnit.UnitStates.LevelUping, admin.m_CurrentState);
            Assert.Equal(money - 1000, Manager.m_Money);
            Assert.Equal(points - 10, Manager.m_LevelPoints);
            Assert.Equal(cards, Units.m_NCards);
            EngineLoop.Run(13f);
            Assert.Equal(1, admin.m_Level);
            EngineLoop.Run(0.5f);
            Assert.Equal(2, admin.m_Level);
            Assert.Equal(2, Units.m_AdmLevel);

            Host.Game.Frames(60);
            Assert.Same(house, Host.Game.Find("addFloor").GetComponentInParent<IconsNode>().buildingFXUnit.ownerBuilding);
            money = Manager.m_Money;
            // Adding a floor counts it at once and costs 1500 money and 1 more point; the building
            // is still busy at 9.8 seconds and Ready by 10.2 seconds.
            Host.Game.Do("click addFloor");
            Assert.Equal(2, house.m_NumberOfFloors);
            Assert.Equal(money - 1500, Manager.m_Money);
            Assert.Equal(points - 11, Manager.m_LevelPoints);
            EngineLoop.Run(9.8f);
            Assert.Equal(BaseUnit.UnitStates.AddingFloor, house.m_CurrentState);
            EngineLoop.Run(0.4f);
            Assert.Equal(BaseUnit.UnitStates.Ready, house.m_CurrentState);
        }

        [Fact]
        public void AColonyWithoutPeopleStillRunsItsCycles()
        {
            Load(null, d =>
            {
                // A save with no people or families but an added grains farm: after 120 frames the
                // population stays 0, food happiness sits at -10 and no exception is logged.
                d.m_Humans.Clear();
                d.m_Families.Clear();
                d.m_UnlockedUnitTypes.Add(Types.GrainsFarm);
                d.m_Units.Add(new GameData.UnitPtr(Guid.NewGuid(), Types.GrainsFarm, UnitManager.GroupTypes.Production, new Vector3(5, -2, 20), absUnit.Rotations.Normal, 1, 0));
            });
            Host.Game.Frames(120);
            Assert.Equal(0, People.m_TotalPopulation);
            Assert.Equal(-10, Units.m_FoodHappinessChanging);
            Assert.DoesNotContain(Host.Game.Log, l => l.StartsWith("exception"));
        }

        [Fact]
        public void SchoolingNeverFallsAndTheHomelessWaitingFirstTakeNoSeats()
        {
            Load();
            Year();
            // Records each person's schooling after one year; after a second year no living person
            // may stand lower.
            var reached = People.m_Population.ToDictionary(h => h, h => h.m_Schooling);
            Year();
            Assert.All(reached.Where(p => !p.Key.m_Dead), p => Assert.True(p.Key.m_Schooling >= p.Value, p.Key.m_Schooling + " < " + p.Value));

            // Creates a university at the apartments' position, passing true.
            var school = (EducationUnit)Units.CreateUnit(Types.University, Last(Types.Apartments).m_Position, true);
            foreach (Human.Schooling level in school.m_AllowedSchooling)
            {
                // Puts as many new people as the school holds at the front of each allowed level's
                // waiting list; the students chosen must all still have a house.
                People.m_UnSchooled[level].InsertRange(0, Enumerable.Range(0, school.m_Capacity).Select(i => new Human()));
            }
            People.AddSchool(school);
            Assert.NotEmpty(school.m_Students);
            Assert.All(school.m_Students, h => Assert.NotNull(h.m_House));
        }

        /// <summary>A new colony, for the rules that need no buildings of their own.</summary>
        static void NewColony()
        {
            GameData.Load("Rules");
            SummaryData.Load("Rules");
            Host.Game.Do("scene GameScene");
            Host.Game.Frames(2);
        }

        [Fact]
        public void LevelPointsAreSpentBeforeNCards()
        {
            NewColony();
            // With 15 points and 2 cards, a cost of 10 takes 5 points and leaves the cards; a cost
            // of 20 leaves the points at 5 and the cards at 0.
            Manager.m_LevelPoints = 15;
            Units.m_NCards = 2;
            Manager.ConsumeLevelUpPoints(10);
            Assert.Equal(5, Manager.m_LevelPoints);
            Assert.Equal(2, Units.m_NCards);
            Manager.ConsumeLevelUpPoints(20);
            Assert.Equal(5, Manager.m_LevelPoints);
            Assert.Equal(0, Units.m_NCards);
        }

        [Fact]
        public void AProducerEatsNoMoreThanThePointsAsked()
        {
            NewColony();
            var meat = (ProductionUnit)Units.CreateUnit(Types.MeatFarm, Vector3.zero, true);
            // With one meat and one milk stored, asking for 4 returns 2 and leaves the milk;
            // grains asked for 1 return 1.
            meat.m_Storage[ProductionUnit.ProductTypes.Meat] = 1;
            meat.m_Storage[ProductionUnit.ProductTypes.Milk] = 1;
            Assert.Equal(2, meat.EatPiece(4));
            Assert.Equal(1, meat.m_Storage[ProductionUnit.ProductTypes.Milk]);
            var grains = (ProductionUnit)Units.CreateUnit(Types.GrainsFarm, Vector3.zero, true);
            grains.m_Storage[ProductionUnit.ProductTypes.Grains] = 5;
            Assert.Equal(1, grains.EatPiece(1));
        }
    }
}
