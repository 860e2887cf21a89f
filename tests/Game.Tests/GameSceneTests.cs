/*
 * Drives GameScene end to end through Host.Game command strings. Each test loads a colony's
 * GameData and SummaryData, switches scene, then clicks, presses keys, drags and advances frames
 * or seconds before reading GameManager fields back. Save round trips capture figures first,
 * reopen the same colony name, and compare the captured figures with those of the freshly built
 * scene. Every test inherits GameTest's default constructor, so each starts past LicenseScene in a
 * temporary folder of its own, where the save files checked below are written.
 */
using System;
using System.IO;
using System.Linq;
using LorroVel.nStations.Controllers;
using LorroVel.nStations.DataManagement;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameSceneTests : GameTest
    {
        /// <summary>
        /// Looked up on every read rather than cached, so after a colony is reopened it returns the
        /// new scene's GameManager; the save test relies on this to hold the old and new instances
        /// side by side.
        /// </summary>
        protected GameManager Manager { get { return Host.Game.Find("Game").GetComponent<GameManager>(); } }

        /// <summary>Opens a colony as the main menu does: its data loaded, then GameScene.</summary>
        protected void Open(string colony)
        {
            // Both stores are loaded before the scene switch, which then opens that colony; a name
            // with no saved files gives a new colony, as the first test's default money shows.
            GameData.Load(colony);
            SummaryData.Load(colony);
            Host.Game.Do("scene GameScene");
            // Two frames let the scene's start-up code run before tests read state.
            Host.Game.Frames(2);
        }

        /// <summary>
        /// The button click selects the build tool and the world click places one unit at ground
        /// coordinates x and z.
        /// </summary>
        protected void Build(string button, float x, float z)
        {
            Host.Game.Do("click " + button);
            Host.Game.Do("wclick " + x + " " + z);
        }

        [Fact]
        public void NewColonyOpensPlayingWithDefaultMoneyAndDate()
        {
            Open("Alpha");
            Assert.Equal(GameManager.GameStates.Playing, Manager.GetGameState());
            Assert.Equal(SummaryData.DEFAULTMONEY, Manager.m_Money);
            DateTime start = Manager.m_CurrDate;
            // Two seconds of engine time must move the date by two days, one day per second;
            // rounding absorbs a partial frame at either end.
            EngineLoop.Run(2f);
            Assert.Equal(2, (int)Math.Round((Manager.m_CurrDate - start).TotalDays));
        }

        [Fact]
        public void MenuSaveWritesTheColonyAndLoadGivesItBack()
        {
            Open("Beta");
            Build("AddGround", 0, 0);
            Build("AddGround", 5, 0);
            EngineLoop.Run(3f);
            GameManager before = Manager;
            // Captured before saving so they can be compared with a separate GameManager after the
            // reopen.
            int money = before.m_Money, people = before.m_PopulationManager.m_TotalPopulation, units = before.m_UnitManager.m_AllUnits.Count;
            Host.Game.Do("click Menu");
            Assert.True(before.m_IsPaused);
            Host.Game.Do("click Save");
            Host.Game.Frames(5);
            // The date is read after the save frames have run, and the final check compares
            // calendar days only, so time passing during the save does not matter.
            DateTime date = before.m_CurrDate;
            // Five frames must be enough for the save to finish and for the pause that the menu
            // set to be lifted.
            Assert.False(before.m_IsSaving);
            Assert.False(before.m_IsPaused);
            // One save writes three files in the test folder: game data, summary and thumbnail.
            foreach (string file in new[] { "data/Beta.dat", "summary/Beta.dat", "thumbs/Beta.jpg" })
                Assert.True(File.Exists(Path.Combine(m_Dir, file)), file);

            Open("Beta");
            GameManager after = Manager;
            // Proves the scene was rebuilt from the files rather than reused.
            Assert.NotSame(before, after);
            Assert.Equal(money, after.m_Money);
            Assert.Equal(people, after.m_PopulationManager.m_TotalPopulation);
            Assert.Equal(units, after.m_UnitManager.m_AllUnits.Count);
            Assert.Equal(before.m_GridManager.m_Occupations.Count, after.m_GridManager.m_Occupations.Count);
            Assert.Equal(date.Date, after.m_CurrDate.Date);
        }
    
        [Fact]
        public void SKeySavesAndCKeyCapturesWhilePlaying()
        {
            Open("Gamma");
            // The thumbnail file is checked with no frames run, so C must write it within the key
            // handling itself.
            Host.Game.Do("key C");
            Assert.True(File.Exists(Path.Combine(m_Dir, "thumbs/Gamma.jpg")));
            Host.Game.Do("key S");
            Host.Game.Frames(5);
            Assert.False(Manager.m_IsSaving);
            // S saves without the menu, so the state stays Playing and the saving animation must
            // already be stopped.
            Assert.False(Manager.GetComponent<SavingAnimation>().m_Animated);
            Assert.Equal(GameManager.GameStates.Playing, Manager.GetGameState());
            Assert.True(File.Exists(Path.Combine(m_Dir, "data/Gamma.dat")));
        }

        [Fact]
        public void MainMenuButtonSavesAndReturnsToTheMenu()
        {
            Open("Delta");
            Host.Game.Do("click Menu");
            Host.Game.Do("click MainMenu");
            EngineLoop.Run(1.5f);
            Assert.Equal("MainMenuScene", Scene);
            // Leaving for the main menu must have saved the colony, since it appears in the saved
            // list.
            Assert.Contains(GameData.GetSavedList(), d => d.m_ColonyName == "Delta");
        }

        [Fact]
        public void ColonyListKeepsTheSummaryOfTheColonyPlayed()
        {
            Open("Omega");
            Host.Game.Do("key S");
            Host.Game.Frames(5);
            Open("Delta");
            Host.Game.Do("click Menu");
            Host.Game.Do("click MainMenu");
            EngineLoop.Run(1.5f);
            // Two colonies were saved, so the main menu lists two names, while the current summary
            // is the one last played.
            Assert.Equal(2, Host.Game.Find("MainMenu").GetComponent<LorroVel.nStations.GUI.MainMenu>().m_ColonyNames.Count);
            Assert.Equal("Delta", SummaryData.m_CurrentData.m_ColonyName);
        }

        [Fact]
        public void DragsAndWheelPanTurnAndZoomTheCameraRigButNotWhilePaused()
        {
            Open("Epsilon");
            Transform rig = Host.Game.Find("CameraRig").transform;
            Vector3 position = rig.position;
            Host.Game.Do("drag 0 200 0");
            Assert.True(rig.position.x > position.x);
            Assert.Equal(position.y, rig.position.y, 3);
            // Button 1 drags tilt the rig; the large opposite drag below must pin the tilt at
            // exactly 60 degrees, so the angle is clamped.
            Host.Game.Do("drag 1 0 300");
            Assert.InRange(rig.eulerAngles.x, 10f, 59f);
            Host.Game.Do("drag 1 0 -900");
            Assert.Equal(60f, rig.eulerAngles.x, 2);
            position = rig.position;
            Host.Game.Do("wheel 1");
            // One wheel step moves the rig down and forward.
            Assert.True(rig.position.y < position.y && rig.position.z > position.z);
            position = rig.position;
            // With the menu open, the pan and wheel that follow must leave the position unchanged.
            Host.Game.Do("click Menu");
            Host.Game.Do("drag 0 200 0");
            Host.Game.Do("wheel 1");
            Assert.Equal(position, rig.position);
        }
    
        [Fact]
        public void SavedBuildingsKeepTheirCellsAfterLoad()
        {
            Open("Zeta");
            Host.Game.Do("click AddGround");
            // Ground on a 6 by 3 grid at 5-unit spacing, x from 0 to 25 and z from 0 to 10, then
            // Escape leaves the tool.
            for (int x = 0; x < 6; x++) for (int z = 0; z < 3; z++) Host.Game.Do("wclick " + x * 5 + " " + z * 5);
            Host.Game.Do("key Escape");
            EngineLoop.Run(10f);
            Place("Resources", UnitManager.UnitTypes.WaterTower, "15 10");
            Place("Power", UnitManager.UnitTypes.WindPowerPlant, "20 10");
            EngineLoop.Run(7f);
            // The administration is placed only after the water tower and power plant have had
            // time to run.
            Place("Admin", UnitManager.UnitTypes.Administration, "5 5");
            EngineLoop.Run(7f);
            // Lists the cells that hold a building as "x,z" strings sorted as text, so the order
            // of the occupation dictionary does not affect the comparison.
            string Cells(GameManager m) => string.Join(" ", m.m_GridManager.m_Occupations.Where(o => o.Value.m_Building != null).Select(o => o.Key.x + "," + o.Key.z).OrderBy(c => c));
            string before = Cells(Manager);
            // A known occupied cell keeps the equality after reload from passing on two empty
            // lists.
            Assert.Contains("2,2", before);
            Host.Game.Do("key S");
            Host.Game.Frames(5);
            Open("Zeta");
            Assert.Equal(before, Cells(Manager));
        }

        static void Place(string group, UnitManager.UnitTypes type, string at)
        {
            // Goes through the construction menu: category, the unit's button named Btn_ plus the
            // enum's integer value, a world click at the "x z" text, then Escape to leave the
            // tool.
            foreach (string line in new[] { "click Construct", "click " + group, "click Btn_" + (int)type, "wclick " + at, "key Escape" }) Host.Game.Do(line);
        }
    }
}
