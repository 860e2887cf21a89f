/*
 * Plays the game scene's construction flow end to end through host text commands: click, world
 * click, point, hover, key and seconds. It then reads money, unit states, grid occupations,
 * outline colors and UI texts and sprites to check placement, costs, warnings, locks and
 * destruction. Each test loads the Alpha game and summary data and opens GameScene. Ground lays
 * cells that other buildings need ready beneath them, and Pick then Place spend money on one
 * building. World positions map to grid cells five units apart, so x 5, z 0 is cell (1, 0).
 */
using System.Linq;
using LorroVel.nStations.Controllers;
using LorroVel.nStations.DataManagement;
using LorroVel.nStations.Units;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Types = LorroVel.nStations.Controllers.UnitManager.UnitTypes;

namespace Game.Tests
{
    public class ConstructionTests : GameTest
    {
        /// <summary>
        /// Found by name in the loaded scene each time it is read.
        /// </summary>
        GameManager Manager { get { return Host.Game.Find("Game").GetComponent<GameManager>(); } }
        UnitManager Units { get { return Manager.m_UnitManager; } }
        /// <summary>
        /// The most recently added unit of that type, which is the one a test has just placed.
        /// </summary>
        BaseUnit Unit(Types type) { return Units.m_Units[type].Last(); }

        /// <summary>An active text's content, null when it is not shown.</summary>
        static string Shown(string name) { return Host.Game.Find(name)?.GetComponent<Text>().text; }
        /// <summary>
        /// The null-conditional on sprite yields null for a missing sprite rather than throwing.
        /// </summary>
        static string Sprite(string name) { return Host.Game.Find(name).GetComponent<Image>().sprite?.name; }
        static bool On(string button) { return Host.Game.Find(button).GetComponent<Button>().interactable; }
        static void Do(params string[] lines) { foreach (string line in lines) Host.Game.Do(line); }

        void Open()
        {
            // Data loads before the scene so the scene starts from the Alpha save; two frames
            // follow.
            GameData.Load("Alpha");
            SummaryData.Load("Alpha");
            Do("scene GameScene", "frames 2");
        }

        /// <summary>Ground on a block of cells, then the command cancelled.</summary>
        void Ground(int x0, int z0, int nx, int nz)
        {
            Do("click AddGround");
            // Cell (x, z) sits at world (5x, 5z), so the loops click every cell of an nx by nz
            // block. Escape then leaves the command.
            for (int x = x0; x < x0 + nx; x++) for (int z = z0; z < z0 + nz; z++) Do("wclick " + x * 5 + " " + z * 5);
            Do("key Escape");
        }

        /// <summary>
        /// Button ids are the UnitTypes enum's integer values.
        /// </summary>
        void Pick(string group, Types type) { Do("click Construct", "click " + group, "click Btn_" + (int)type); }

        [Fact]
        public void MenuSwitchesGroupsAndTilesShowTheirInfoAndLocks()
        {
            Open();
            // Construct and Destruct stay disabled until some ground exists. The AddGround sprite
            // keeps changing between 0.6 and 1.1 s and settles on AddLandsBTN once ground is laid.
            Assert.False(On("Construct"));
            Assert.False(On("Destruct"));
            EngineLoop.Run(0.6f);
            string blink = Sprite("AddGround");
            EngineLoop.Run(0.5f);
            Assert.NotEqual(blink, Sprite("AddGround"));

            Ground(0, 0, 1, 1);
            Assert.True(On("Construct"));
            Assert.Equal("AddLandsBTN", Sprite("AddGround"));
            // Education opens its group in place of a type picker.
            Do("click Construct", "click PublicServices", "click Education");
            Assert.True(Host.Game.Find("EducationGroup").activeSelf);
            Assert.Null(Host.Game.Find("SelectType"));
            // Administration shows one needed resource in red as short and lists Wind Power Plant
            // and Water Tower as missing. Its tile is therefore locked, and clicking it leaves the
            // game Playing.
            Do("click Back", "click Back", "click Admin", "hover Btn_3");
            Assert.Equal("Administration", Shown("InfoCaption"));
            Assert.Equal("Size: 3 X 3", Shown("InfoTexSize"));
            Assert.Equal("Cost: 1000 Usage: 750", Shown("InfoTextCost"));
            Assert.Equal("45", Shown("NeededResourcesTxt_1"));
            Assert.Equal(Color.red, Host.Game.Find("NeededResourcesTxt_1").GetComponent<Text>().color);
            Assert.Equal(" Wind Power Plant,  Water Tower", Shown("Requirements"));
            Assert.Equal("BuildingTileLocked", Sprite("Panel_3"));
            Do("click Btn_3");
            Assert.Equal(GameManager.GameStates.Playing, Manager.GetGameState());

            Do("click Back", "click Power", "hover Btn_2");
            Assert.Equal("BuildingTileSelected", Sprite("Panel_2"));
            // A hover with no target hides the info panel and returns the tile to its normal
            // sprite. Clicking Construct again closes the panel.
            Do("hover");
            Assert.Null(Host.Game.Find("InfoPanel"));
            Assert.Equal("BuildingTileNormal", Sprite("Panel_2"));
            Do("click Construct");
            Assert.Null(Host.Game.Find("ConstruPanel"));
        }

        [Fact]
        public void GroundFollowsThePointerLandsAndBecomesReady()
        {
            Open();
            Do("click AddGround", "point 0 0");
            GameObject blue = Host.Game.Find("GhostBlue(Clone)");
            Assert.True(new Vector3(0, 0, 0) == blue.transform.position);
            // A placed ground costs 5 and starts arriving, and the ghost turns red over the taken
            // cell. It turns blue again once the pointer moves to a free neighbour.
            Do("wclick 0 0");
            Assert.Equal(SummaryData.DEFAULTMONEY - 5, Manager.m_Money);
            Assert.Equal(BaseUnit.UnitStates.Arriving, Unit(Types.Ground).m_CurrentState);
            Assert.False(blue.activeSelf);
            Assert.True(Host.Game.Find("GhostRed(Clone)").activeSelf);
            Do("point 5 0");
            Assert.True(blue.activeSelf);
            Assert.True(new Vector3(5, 0, 0) == blue.transform.position);
            // Both grounds reach Ready within 11 s, and only their two cells are marked as having
            // ground.
            Do("wclick 5 0", "key Escape", "seconds 11");
            Assert.All(Units.m_AllUnits, u => Assert.Equal(BaseUnit.UnitStates.Ready, u.m_CurrentState));
            Assert.Equal(new Vector3(5, 0, 0), Unit(Types.Ground).m_Position);
            Assert.Equal(2, Manager.m_GridManager.m_Occupations.Count(o => o.Value.m_HasGround));
        }

        /// <summary>Places a picked building by a click at (x, z) and gives the money it took.</summary>
        int Place(string group, Types type, float x, float z)
        {
            Pick(group, type);
            // Money is read after Pick so only the placing click's cost is counted.
            int money = Manager.m_Money;
            Do("wclick " + x + " " + z);
            return money - Manager.m_Money;
        }

        [Fact]
        public void FirstMissionBuildingsGoUpOnGroundAndTakeMoney()
        {
            Open();
            // A six by three block, ready after 10 s, holds the water tower at cell (3, 2) and the
            // wind plant at (4, 2), which cost 50 and 100.
            Ground(0, 0, 6, 3);
            EngineLoop.Run(10f);
            Assert.Equal(50, Place("Resources", Types.WaterTower, 15, 10));
            Assert.Equal(100, Place("Power", Types.WindPowerPlant, 20, 10));
            // The wait lets both finish, since Administration requires them. At (5, 5) it costs
            // 1000 and fills cells (0, 0) to (2, 2), the rest linking to (0, 0). The limit warning
            // shows right after.
            EngineLoop.Run(7f);
            Assert.Equal(1000, Place("Admin", Types.Administration, 5, 5));
            Assert.Equal("Limit reached", Shown("WarningCaption"));
            Assert.Equal(500, Place("Habita", Types.Apartments, 20, 2));
            // Escape and 7 s bring every unit to Ready.
            Do("key Escape", "seconds 7");
            Assert.All(Units.m_AllUnits, u => Assert.Equal(BaseUnit.UnitStates.Ready, u.m_CurrentState));
            var grid = Manager.m_GridManager.m_Occupations;
            Assert.Equal(Types.Administration, grid[new GridManager.Cell(0, 0)].m_Building.m_UnitType);
            Assert.Equal(new GridManager.Cell(0, 0), grid[new GridManager.Cell(2, 2)].m_ParentLink);
            Assert.Equal(Types.Apartments, grid[new GridManager.Cell(5, 1)].m_Building.m_UnitType);

            Do("click Construct", "click Admin", "hover Btn_3");
            Assert.Equal("The colony already has the most buildings of this type.", Shown("Requirements"));
            Assert.Equal("BuildingTileLocked", Sprite("Panel_3"));
            // Opening a group outlines its built units in green and clears the outlines of the
            // other group.
            Do("hover", "click Back", "click Resources");
            Outline water = Unit(Types.WaterTower).plotData.outLineScript, wind = Unit(Types.WindPowerPlant).plotData.outLineScript;
            Assert.True(water.enabled);
            Assert.Equal(Color.green, water.OutlineColor);
            Assert.False(wind.enabled);
            Do("click Back", "click Power");
            Assert.False(water.enabled);
            Assert.True(wind.enabled);
        }

        [Fact]
        public void RefusedSpotsShowWhy()
        {
            Open();
            Ground(0, 0, 1, 1);
            Do("click AddGround", "point 10 0");
            // Each refusal shows its own caption. The cases are a cell touching no ground, an
            // occupied cell, no ground under a building, and ground still arriving.
            Assert.Equal("No connection", Shown("WarningCaption"));
            Do("point 0 0");
            Assert.Equal("Position occupied", Shown("WarningCaption"));
            Assert.Equal("Something is already built here.", Shown("WarningText"));
            Do("key Escape");
            Pick("Resources", Types.WaterTower);
            Do("wclick 20 20");
            Assert.Equal("Ground needed", Shown("WarningCaption"));
            Do("point 0 0");
            Assert.Equal("Ground not ready", Shown("WarningCaption"));
            Do("wclick 0 0", "key Escape");
            // The refused click builds nothing, so the single ground stays the only unit.
            Assert.Single(Units.m_AllUnits);
            Ground(0, 1, 1, 1);
            EngineLoop.Run(10f);
            Manager.m_Money = 133; // enough for one wind power plant only
            Pick("Power", Types.WindPowerPlant);
            // The first click pays 100 of the 133, and the second finds 33 and is refused.
            Do("wclick 0 0", "wclick 0 5");
            Assert.Equal("Not enough money", Shown("WarningCaption"));
            Assert.Equal(33, Manager.m_Money);
            Do("key Escape");

            Manager.m_Money = 40; // a colony short of money
            // At 40, below the water tower's 50, picking creates no ghost and the game stays
            // Playing.
            Pick("Resources", Types.WaterTower);
            Assert.Equal(GameManager.GameStates.Playing, Manager.GetGameState());
            Assert.Null(Units.m_Ghost);
        }

        [Fact]
        public void DestructRemovesAUnitAndItsCellCanBeBuiltAgain()
        {
            Open();
            Ground(0, 0, 2, 1);
            EngineLoop.Run(10f);
            Place("Power", Types.WindPowerPlant, 5, 0);
            Do("key Escape", "seconds 6.5", "click Destruct", "point 50 50");
            // Pointing at empty space warns. Over the wind plant the warning clears and the plant
            // is outlined red.
            Assert.Equal("Nothing to remove", Shown("WarningCaption"));
            Do("point 5 0");
            Assert.Null(Shown("WarningCaption"));
            BaseUnit wind = Unit(Types.WindPowerPlant);
            Assert.True(wind.plotData.outLineScript.enabled);
            Assert.Equal(Color.red, wind.plotData.outLineScript.OutlineColor);
            Do("wclick 5 0");
            // The click starts destruction and frees the cell at once. After 7 s the unit is gone,
            // leaving only the two grounds.
            Assert.Equal(BaseUnit.UnitStates.Destructing, wind.m_CurrentState);
            Assert.Null(Manager.m_GridManager.m_Occupations[new GridManager.Cell(1, 0)].m_Building);
            EngineLoop.Run(7f);
            Assert.DoesNotContain(wind, Units.m_AllUnits);
            Assert.Equal(2, Units.m_AllUnits.Count);

            Do("click Construct", "click Admin", "hover Btn_3");
            // With the wind plant gone, Administration lists both requirements again.
            Assert.Equal(" Wind Power Plant,  Water Tower", Shown("Requirements"));
            Do("hover", "click Construct");
            Assert.Equal(100, Place("Power", Types.WindPowerPlant, 5, 0));
            Ground(0, 1, 4, 3);
            EngineLoop.Run(10f);
            Place("Resources", Types.WaterTower, 15, 5);
            EngineLoop.Run(7f);
            Assert.Equal(1000, Place("Admin", Types.Administration, 5, 10));
            // Destroying the only Administration unlocks its tile again.
            Do("key Escape", "seconds 7", "click Destruct", "wclick 5 10", "seconds 7", "click Construct", "click Admin", "hover Btn_3");
            Assert.Equal("BuildingTileSelected", Sprite("Panel_3")); // the only administration gone, it can be built again
        }

        [Fact]
        public void ADestroyedFarmLeavesTheColonyStorage()
        {
            GameData.Load("Alpha");
            SummaryData.Load("Alpha");
            // Unlocking the farm type and stocking water, rock and soil before the scene loads
            // lets the farm be built in this save.
            GameData.m_CurrentData.m_UnlockedUnitTypes.Add(Types.GrainsFarm);
            foreach (var r in new[] { BaseUnit.ColonyResources.Water, BaseUnit.ColonyResources.Rock, BaseUnit.ColonyResources.Soil }) GameData.m_CurrentData.m_Extracted[r] = 5000;
            Do("scene GameScene", "frames 2");
            Ground(0, 0, 2, 2);
            EngineLoop.Run(10f);
            // (2.5, 2.5) lies between the block's four ground cells.
            Do("click Construct", "click Goods", "click Farms", "click Btn_" + (int)Types.GrainsFarm, "wclick 2.5 2.5", "key Escape", "seconds 7");
            var farm = (ProductionUnit)Unit(Types.GrainsFarm);
            // A finished farm is listed in the colony's grain storage. Destroying it removes it
            // from there as well as from all units.
            Assert.Contains(farm, Units.m_GlobalStorage[ProductionUnit.ProductTypes.Grains]);
            Do("click Destruct", "wclick 2.5 2.5", "seconds 7");
            Assert.DoesNotContain(farm, Units.m_AllUnits);
            Assert.DoesNotContain(farm, Units.m_GlobalStorage[ProductionUnit.ProductTypes.Grains]);
        }

        [Fact]
        public void DestructRefusesWhatItWarnsAbout()
        {
            Open();
            Ground(0, 0, 3, 1);
            EngineLoop.Run(10f);
            // Three ground cells are ready and a fourth, at cell (3, 0), is still arriving.
            Ground(3, 0, 1, 1);
            Do("click Destruct", "point 5 0");
            Assert.Equal("Ground must stay connected", Shown("WarningCaption"));
            // Removing the middle cell would split the ground, and the arriving cell is not ready.
            // Both clicks are refused, so all four cells stay and nothing is Destructing.
            Do("wclick 5 0", "point 15 0");
            Assert.Equal("Not ready", Shown("WarningCaption"));
            Do("wclick 15 0");
            Assert.Equal(4, Manager.m_GridManager.m_Occupations.Count);
            Assert.DoesNotContain(Units.m_AllUnits, u => u.m_CurrentState == BaseUnit.UnitStates.Destructing);
        }

        [Fact]
        public void GroundFlyingInStillHoldsItsCell()
        {
            Open();
            // A second click on the cell whose ground is still arriving places nothing, so there
            // are two units and 10 spent at 5 each.
            Do("click AddGround", "wclick 0 0", "wclick 5 0", "wclick 5 0");
            Assert.Equal(2, Units.m_AllUnits.Count);
            Assert.Equal(SummaryData.DEFAULTMONEY - 10, Manager.m_Money);
        }
    }
}
