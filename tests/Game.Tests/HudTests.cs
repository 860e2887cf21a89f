/*
 * Checks the in-game HUD against the model figures it reports. HudColony, a class fixture, builds
 * and saves one colony per test class in a folder of its own. Each HudTests constructor copies
 * that colony's data and summary files into the test's new folder and opens it, so every test
 * starts from the same state and may change it freely. Tests compare GameManager, UnitManager and
 * PopulationManager values with the text, active flags, colours and fill amounts of HUD components
 * under the Game object, often after pausing so values stop moving between reading and comparing.
 */
using System;
using System.IO;
using System.Linq;
using LorroVel.nStations.Achievements;
using LorroVel.nStations.Controllers;
using LorroVel.nStations.DataManagement;
using LorroVel.nStations.FrameWork;
using LorroVel.nStations.GUI;
using LorroVel.nStations.Units;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static LorroVel.nStations.Controllers.UnitManager;

namespace Game.Tests
{
    /// <summary>A colony built once and saved: ground, a water tower, a wind power plant and
    /// apartments (the administration, unlocked by the first two, not yet built). Units are made
    /// through UnitManager.CreateUnit as the grid's click makes them.</summary>
    public class HudColony : IDisposable
    {
        /// <summary>
        /// Kept apart from each test's folder; the fixture starts its own game here and removes the
        /// folder in Dispose.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "game-hud-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Runs before the class's tests; the test class constructor then starts a second game in
        /// the test's own folder.
        /// </summary>
        public HudColony()
        {
            Host.Game.Output = null;
            Host.Game.Start(Dir);
            GameTest.AcceptTrial();
            GameData.Load("Hud");
            SummaryData.Load("Hud");
            Host.Game.Do("scene GameScene");
            // Ground covers 4 by 2 cells, and 14 seconds pass before the buildings go down on it.
            for (int x = 0; x < 4; x++) for (int z = 0; z < 2; z++) Place(UnitTypes.Ground, x, z);
            EngineLoop.Run(14);
            Place(UnitTypes.WaterTower, 3, 0);
            Place(UnitTypes.WindPowerPlant, 3, 1);
            Place(UnitTypes.Apartments, 0, 0);
            EngineLoop.Run(12);
            // Saves into Dir and gives the save five frames to finish before any test copies the
            // files.
            Host.Game.Do("key S");
            Host.Game.Frames(5);
        }

        /// <summary>
        /// Skips the UI: it selects the type as a grid click would, then passes CreateUnit a corner
        /// at x*5, z*5 and a centre shifted by (size-1)*2.5 on each axis. For example, a unit 2
        /// cells wide at cell 3,0 gets corner 15,0,0 and centre 17.5,0,0. CancelConstruCommand
        /// clears the selection afterwards.
        /// </summary>
        static void Place(UnitTypes type, int x, int z)
        {
            GameManager game = Host.Game.Find("Game").GetComponent<GameManager>();
            Vector2Int size = DefaultUnitSettings.GetInstance().m_UnitSettings[type].m_Size;
            game.SetSelectedUnitType(type);
            game.m_UnitManager.CreateUnit(type, absUnit.Rotations.Normal, new Vector3(x * 5, 0, z * 5), new Vector3(x * 5 + (size.x - 1) * 2.5f, 0, z * 5 + (size.y - 1) * 2.5f));
            game.CancelConstruCommand();
        }

        public void Dispose()
        {
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }

    public class HudTests : GameTest, IClassFixture<HudColony>
    {
        /// <summary>Each test opens its own copy of the saved colony.</summary>
        public HudTests(HudColony colony)
        {
            // Overwrites with true, so a test always opens the fixture's saved colony.
            foreach (string file in new[] { "data/Hud.dat", "summary/Hud.dat" }) File.Copy(Path.Combine(colony.Dir, file), Path.Combine(m_Dir, file), true);
            GameData.Load("Hud");
            SummaryData.Load("Hud");
            Host.Game.Do("scene GameScene");
            Host.Game.Frames(2);
        }

        GameManager Manager { get { return Host.Game.Find("Game").GetComponent<GameManager>(); } }

        UnitManager Units { get { return Manager.m_UnitManager; } }

        /// <summary>
        /// The true argument includes inactive children, so hidden panels and icons are still
        /// found.
        /// </summary>
        static T Hud<T>() where T : Component { return Host.Game.Find("Game").GetComponentInChildren<T>(true); }

        /// <summary>
        /// Reads the object's own flag, so an icon counts as shown even if a parent panel is
        /// hidden.
        /// </summary>
        static bool Active(Component c) { return c.gameObject.activeSelf; }

        /// <summary>Pauses from the in-game menu so the figures hold still, and lets the HUD refresh.</summary>
        void Pause()
        {
            EngineLoop.Run(3);
            Host.Game.Do("click Menu");
            EngineLoop.Run(1.1f);
        }

        [Fact]
        public void TopBarShowsTheColonyFigures()
        {
            ResourcesManager bar = Hud<ResourcesManager>();
            EngineLoop.Run(1);
            // Before any month has recorded happiness the value is -1, and the happiness panel
            // stays hidden.
            Assert.Equal(-1, Manager.m_PopulationManager.m_Happiness);
            Assert.False(bar.m_HappinessPanel.activeSelf);
            EngineLoop.Run(2); // a new month records the happiness
            Pause();
            // Pairs each resource's text, warning and error images with its enum so one loop
            // checks all seven.
            var items = new (Text text, Image wrn, Image err, BaseUnit.ColonyResources res)[]
            {
                (bar.m_Water, bar.m_WaterWrn, bar.m_WaterErr, BaseUnit.ColonyResources.Water), (bar.m_Rock, bar.m_RockWrn, bar.m_RockErr, BaseUnit.ColonyResources.Rock),
                (bar.m_Soil, bar.m_SoilWrn, bar.m_SoilErr, BaseUnit.ColonyResources.Soil), (bar.m_Iron, bar.m_IronWrn, bar.m_IronErr, BaseUnit.ColonyResources.Iron),
                (bar.m_Uranium, bar.m_UraniumWrn, bar.m_UraniumErr, BaseUnit.ColonyResources.Uranium), (bar.m_Silicon, bar.m_SiliconWrn, bar.m_SiliconErr, BaseUnit.ColonyResources.Silicon),
                (bar.m_Gold, bar.m_GoldWrn, bar.m_GoldErr, BaseUnit.ColonyResources.Gold),
            };
            foreach (var i in items)
            {
                // Text must match the same formatter the model figures use, and each icon's state
                // must mirror GetResourceState.
                Assert.Equal(UnityFmt.Res2Txt(Units.m_Extracted[i.res]), i.text.text);
                Assert.Equal(Units.GetResourceState(i.res) == ResourceStates.Warning, Active(i.wrn));
                Assert.Equal(Units.GetResourceState(i.res) == ResourceStates.Error, Active(i.err));
            }
            PopulationManager people = Manager.m_PopulationManager;
            Assert.Equal(UnityFmt.Res2Txt(Units.m_ProducedPower), bar.m_Power.text);
            Assert.Equal(Manager.m_Money.ToString(), bar.m_Money.text);
            Assert.Equal(Units.m_NCards.ToString(), bar.m_NCard.text);
            // The date is shown as day, month and four-digit year.
            Assert.Equal(Manager.m_CurrDate.ToString("dd/MM/yyyy"), bar.m_DateTime.text);
            Assert.Equal(people.m_TotalPopulation.ToString(), bar.m_Population.text);
            Assert.Equal(people.m_Happiness + "%", bar.m_HappinessText.text);
            Assert.True(bar.m_HappinessPanel.activeSelf);
            Assert.Equal("Hud", bar.m_ColonyName.text);

            // Requiring one unit of water more than is extracted per cycle, for example 11 against
            // 10, must give a warning only. Power needed above both per-cycle output and store
            // must give an error. 0.6 seconds let the bar update.
            Units.m_RequiredPerCycle[BaseUnit.ColonyResources.Water] = Units.m_ExtractedPerCycle[BaseUnit.ColonyResources.Water] + 1;
            Units.m_PowerReqPerCycle = Units.m_PowerPerCycle + Units.m_ProducedPower + 1;
            EngineLoop.Run(0.6f);
            Assert.Equal((true, false), (Active(bar.m_WaterWrn), Active(bar.m_WaterErr)));
            Assert.Equal((false, true), (Active(bar.m_PowerWrn), Active(bar.m_PowerErr)));
        }

        [Fact]
        public void HoveringTheTopBarShowsEachInfoPanel()
        {
            Pause();
            ResourceInfo info = Hud<ResourceInfo>();
            Host.Game.Do("hover Water");
            Assert.True(info.m_ResourcePanel.activeSelf);
            Assert.Equal("Water", info.m_ResourceNameText.text);
            Assert.Equal("Stored - " + UnityFmt.Res2Txt(Units.m_Extracted[BaseUnit.ColonyResources.Water]), info.m_ResStoredValue.text);
            Assert.Equal("Extracted per cycle - " + UnityFmt.Res2Txt(Units.m_ExtractedPerCycle[BaseUnit.ColonyResources.Water]), info.m_ResExtractedValue.text);
            Assert.Equal("Required per cycle - " + UnityFmt.Res2Txt(Units.m_RequiredPerCycle[BaseUnit.ColonyResources.Water]), info.m_ResRequiredValue.text);
            // The slider shows the share used: a remaining text of "75%" must give a slider value
            // of 25.
            Assert.Equal(100 - float.Parse(info.m_ResRemaining.text.Split('%')[0]), info.m_ResSlider.value, 2);
            Assert.True(Active(info.m_ResStateOK));

            // Power is hovered by full path, and opening it must close the resource panel.
            Host.Game.Do("hover Game/HUD/Power");
            Assert.False(info.m_ResourcePanel.activeSelf);
            Assert.Equal(new[] { "Produced per cycle - " + Units.m_PowerPerCycle, "Required per cycle - " + Units.m_PowerReqPerCycle, "Stored - " + Units.m_ProducedPower },
                new[] { info.m_PowerProducedPerCycleValue.text, info.m_PowerRequiredPerCycleValue.text, info.m_PowerStoredValue.text });

            Host.Game.Do("hover NCard");
            var trophies = Manager.GetComponent<TrophiesManager>().m_Achieved;
            Assert.Equal("Completed missions: " + Manager.GetComponent<MissionsManager>().m_CompletedMissions.Count, info.m_NCardAccomplished.text);
            Assert.Equal("Bronze trophies: " + trophies[Trophy.Types.Bronze].Count, info.m_NCardBronze.text);
            Assert.Equal("Level up points: " + Manager.m_LevelPoints, info.m_NCardLevelUP.text);

            Host.Game.Do("hover Population");
            PopulationManager people = Manager.m_PopulationManager;
            Assert.Equal(new[] { "Total population: " + people.m_TotalPopulation, "Unemployed: " + people.m_UnEmployed.Count, "Homeless: " + people.m_Homeless.Count, "Workers: " + people.m_EmployedCount },
                new[] { info.m_TotalPopulation.text, info.m_Unemployed.text, info.m_Homeless.text, info.m_WorkersText.text });
            // The worker bar is filled to employed over total; for example, 3 workers in 12 people
            // gives 0.25.
            Assert.Equal((float)people.m_EmployedCount / people.m_TotalPopulation, info.m_WorkersBarUtil.fillImage.fillAmount, 3);
            BaseUnit tower = Units.m_Units[UnitTypes.WaterTower][0];
            // Hovering population also turns on emoticons above buildings, and a bare hover then
            // clears both the panel and the emoticons.
            Assert.True(tower.buildingFXUnit.emoticonsNode.gameObject.activeSelf);

            Host.Game.Do("hover");
            Assert.False(info.m_PopulationPanel.activeSelf);
            Assert.False(tower.buildingFXUnit.emoticonsNode.gameObject.activeSelf);
        }

        [Fact]
        public void ClickingAUnitShowsItsPopupUntilEscape()
        {
            EngineLoop.Run(1);
            UnitInfoManager popup = Manager.GetComponent<UnitInfoManager>();
            BaseUnit tower = Units.m_Units[UnitTypes.WaterTower][0];
            // Hits the water tower, placed at cell 3,0 (3*5 = 15).
            Host.Game.Do("wclick 15 0");
            Assert.True(popup.m_PanelInfo.activeSelf);
            Assert.Equal("Water Tower", popup.m_InfoCaption.text);
            string[] lines = popup.m_InfoText.text.Split('\n');
            // The first popup line states activity and the second ends with the unit's level.
            Assert.Equal("<b>Active:</b> Yes", lines[0].Trim());
            Assert.EndsWith("<b>Level:</b> " + tower.m_Level, lines[1].Trim());
            Host.Game.Do("key Escape");
            Assert.False(popup.m_PanelInfo.activeSelf);

            LiveableUnit flats = (LiveableUnit)Units.m_Units[UnitTypes.Apartments][0];
            // The apartments were placed from cell 0,0, so this click relies on their footprint
            // reaching cell 2,1.
            Host.Game.Do("wclick 10 5");
            Assert.Equal("Apartments", popup.m_InfoCaption.text);
            Assert.Contains("<b>Floors:</b> " + flats.m_NumberOfFloors, popup.m_InfoText.text);
            Assert.Contains("<b>Occupied apartments:</b> " + flats.m_NumOfOccupiedApartments + "/" + flats.m_Capacity, popup.m_InfoText.text);
        }

        [Fact]
        public void PopupNamesEveryReasonForAnInactiveUnitAndEachProductionState()
        {
            Pause();
            UnitInfoManager popup = Manager.GetComponent<UnitInfoManager>();
            BaseUnit tower = Units.m_Units[UnitTypes.WaterTower][0];
            // With no workers the tower is inactive, and Show is called directly so the popup's
            // first line names the reason.
            tower.m_Workers.Clear();
            popup.Show(tower);
            Assert.Equal("<b>Active:</b> No, missing: Workers", popup.m_InfoText.text.Split('\n')[0].Trim());

            // A farm is made at the origin; each ProductionStates value cast from 0 to 3 must map
            // to the text at that index, so this relies on the enum's order.
            ProductionUnit farm = (ProductionUnit)Units.CreateUnit(UnitTypes.GrainsFarm, Vector3.zero, true);
            var texts = new[] { "Active", "Not enough ingredients", "No ingredients", "Storage is full" };
            for (int state = 0; state < texts.Length; state++)
            {
                farm.m_CurrentProductionState = (ProductionUnit.ProductionStates)state;
                popup.Show(farm);
                Assert.Contains("<b>Producing:</b> " + texts[state] + " Food points: ", popup.m_InfoText.text);
            }
        }

        [Fact]
        public void AlertIconsShowWhatTheColonyLacks()
        {
            EngineLoop.Run(1);
            GlobalIconsNode alerts = Hud<GlobalIconsNode>();
            // The administration is unlocked but not built, so its alert and the background show
            // while the other four alerts stay off.
            Assert.Contains(UnitTypes.Administration, Units.m_Unlocked);
            Assert.True(alerts.adminMissing.activeSelf);
            Assert.True(alerts.bg.enabled);
            Assert.Equal(new[] { false, false, false, false }, new[] { alerts.noSewer, alerts.noTrash, alerts.unSecure, alerts.fireHazard }.Select(a => a.activeSelf));
        }

        [Fact]
        public void BuildingsShortOfMoneyShowTheirMissingIcons()
        {
            EngineLoop.Run(1);
            // Zero money must make every non-ground building show its money icon within two
            // seconds.
            Manager.m_Money = 0;
            EngineLoop.Run(2);
            foreach (BaseUnit unit in Units.m_AllUnits.Where(u => u.m_UnitType != UnitTypes.Ground))
            {
                // Icons are matched to buildings by x and z; Single fails if no icon, or more than
                // one, sits above a building.
                MissingResource icons = EngineLoop.AllObjects().Select(g => g.GetComponent<MissingResource>()).Single(m => m != null && m.transform.position.x == unit.m_Position.x && m.transform.position.z == unit.m_Position.z);
                Assert.True(icons.m_MainCanvas.activeSelf);
                Assert.True(unit.m_NoMoney && icons.m_Money.activeSelf);
                Assert.Equal(unit.m_IsMissingPower, icons.m_Power.activeSelf);
                Assert.Equal(unit.m_NotEnoughWorkers, icons.m_Workers.activeSelf);
                // The icon floats 2 units above the building's top.
                Assert.Equal(unit.m_Position.y + unit.m_Height + 2, icons.transform.position.y);
            }
        }

        [Fact]
        public void PickingACategoryShowsTheOverlaysOverTheBuildings()
        {
            EngineLoop.Run(1);
            BaseUnit tower = Units.m_Units[UnitTypes.WaterTower][0], wind = Units.m_Units[UnitTypes.WindPowerPlant][0], flats = Units.m_Units[UnitTypes.Apartments][0];
            Host.Game.Do("click Construct");
            // The Power category outlines only power buildings, in green.
            Host.Game.Do("click Power");
            Assert.True(wind.plotData.outLineScript.enabled);
            Assert.Equal(Color.green, wind.plotData.outLineScript.OutlineColor);
            Assert.False(tower.plotData.outLineScript.enabled);

            Host.Game.Do("click Back");
            flats.m_IsFullCapacity = true; // the apartments fill up over the next seconds
            Host.Game.Do("click Habita");
            Assert.Equal("Full", flats.buildingFXUnit.messageNode.messageText.text);
            // A full building gets the "Full" message and two colour requests, red at width 8 then
            // green at width 4, in that order.
            Assert.Equal(new[] { (Color.red, 8f), (Color.green, 4f) }, flats.plotData.colorRequests.Select(r => (r.color, r.width)));
            Assert.False(tower.buildingFXUnit.messageNode.messageRoot.gameObject.activeSelf);

            Host.Game.Do("click Back");
            // Waste shows a pollution bar and message on every building, and the tower's bar is
            // scaled to 20 in y.
            Host.Game.Do("click PublicServices");
            Host.Game.Do("click Waste");
            foreach (BaseUnit unit in new[] { tower, wind, flats })
            {
                Assert.True(unit.buildingFXUnit.barsNode.pollutionBar.gameObject.activeSelf);
                Assert.Equal("Pollution", unit.buildingFXUnit.messageNode.messageText.text);
            }
            Assert.Equal(20, tower.buildingFXUnit.barsNode.pollutionBar.barRoot.localScale.y, 3);

            Host.Game.Do("click Back");
            Host.Game.Do("click Back");
            Host.Game.Do("click Admin");
            // The Admin category needs just over a second before emoticons appear.
            EngineLoop.Run(1.1f);
            Assert.True(tower.buildingFXUnit.emoticonsNode.gameObject.activeSelf);
            Assert.NotEmpty(tower.buildingFXUnit.emoticonsNode.GetComponentsInChildren<SpriteRenderer>());

            // Returning to Construct must clear every overlay shown before it.
            Host.Game.Do("click Construct");
            Assert.False(tower.buildingFXUnit.emoticonsNode.gameObject.activeSelf);
            Assert.False(wind.plotData.outLineScript.enabled);
            Assert.False(tower.buildingFXUnit.messageNode.messageRoot.gameObject.activeSelf);
        }
    }
}
