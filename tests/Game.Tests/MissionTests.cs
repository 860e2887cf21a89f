/*
 * Plays the tutorial mission in the game scene through host commands and checks the mission lines,
 * trophies, card count and what survives a save and reload. Open loads a colony's data, enters
 * GameScene and hooks the onScale events of the missions and trophy pop-ups, so Played can tell
 * which pop-ups fired since the colony opened. Open has to hook after the scene is loaded, because
 * it takes the triggers from that scene's MissionsManager, and it clears the record each time.
 * Grounds and Plants replay the tutorial's build steps at world points (0,0) and (5,0), and Plants
 * needs the grounds that Grounds lays. NCards reads the UnitManager's card count, which the
 * rewards raise.
 */
using System.Collections.Generic;
using System.Linq;
using LorroVel.nStations.Achievements;
using LorroVel.nStations.Controllers;
using LorroVel.nStations.DataManagement;
using LorroVel.nStations.FrameWork;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MissionTests : GameTest
    {
        /// <summary>
        /// Looked up on every access, so it follows each scene load.
        /// </summary>
        static GameObject Root { get { return Host.Game.Find("Game"); } }
        static MissionsManager Missions { get { return Root.GetComponent<MissionsManager>(); } }
        static int NCards { get { return Root.GetComponent<UnitManager>().m_NCards; } }
        static string Line(int i) { return Host.Game.Find("MissionLine_" + i).GetComponent<Text>().text; }
        static void Do(params string[] lines) { foreach (string l in lines) Host.Game.Do(l); }

        /// <summary>
        /// Names of the pop-ups whose onScale fired since the last Open.
        /// </summary>
        readonly List<string> m_Played = new List<string>();

        /// <summary>A pop-up played since the colony opened, and shown at its normal scale.</summary>
        bool Played(string name) { return m_Played.Contains(name) && Host.Game.Find(name).transform.localScale == Vector3.one; }

        void Open(string colony)
        {
            // The data is loaded before the scene, so the scene starts from that colony.
            GameData.Load(colony);
            SummaryData.Load(colony);
            Do("scene GameScene");
            m_Played.Clear();
            foreach (ScaleFromZeroTrigger z in new[] { Missions.sZT_Missions, Missions.sZT_Trophy })
            {
                // Each trigger gets a fresh event whose one listener records the trigger's object
                // name.
                z.onScale = new UnityEvent();
                z.onScale.AddListener(() => m_Played.Add(z.name));
            }
            // One second lets the scene start and show the first mission.
            Do("seconds 1");
        }

        /// <summary>Two grounds, left until they are ready.</summary>
        static void Grounds() { Do("click AddGround", "wclick 0 0", "click AddGround", "wclick 5 0", "seconds 11"); }

        /// <summary>The tutorial's water tower and wind power plant on them.</summary>
        static void Plants() { Do("click Construct", "click Resources", "click Btn_1", "wclick 0 0", "click Construct", "click Power", "click Btn_2", "wclick 5 0", "seconds 1"); }

        [Fact]
        public void TutorialMissionCountsStrikesCompletesAndPaysWithItsTrophies()
        {
            Open("Alpha");
            // The first requirement starts at 0 of 2 grounds.
            Assert.Equal(" Ground 0/2", Line(0));
            Grounds();
            Assert.Equal(1, NCards);                       // MyFirstGround, paid once
            Assert.True(Played("TrophyWon"));
            // A met requirement stays on its line, struck through, and the next one appears on the
            // following line.
            Assert.Equal(VisualFX.StrikeThrough(" Ground 2/2"), Line(0));
            Assert.Equal(" Water Tower 0/1", Line(1));
            Assert.False(Played("MissionDone"));
            Plants();
            Assert.True(Played("MissionDone"));
            // Two seconds after Space the mission panel is back at full scale, compared to two
            // decimal places.
            Do("key Space", "seconds 2");
            Assert.Equal(1f, Host.Game.Find("Mission").transform.localScale.x, 2);
            Assert.Equal(1 + 1 + 1 + 5, NCards);           // WaterPlease, WeHavePower, the mission
            Assert.Equal(Mission.Ids.TutorialMission, Missions.m_CompletedMissions.Single().m_Id);
            Assert.Equal(" Administration 0/1", Line(0));  // FirstStructures, unlocked by MyFirstGround
        }

        [Fact]
        public void QuitMissionDismissesItAndNoneFollows()
        {
            Open("Beta");
            // Quitting the mission clears the current one, moves it to the dismissed list and
            // removes the Mission object.
            Do("click QuitMission", "seconds 1");
            Assert.Null(Missions.m_Current);
            Assert.Equal(Mission.Ids.TutorialMission, Missions.m_DismissedMissions.Single().m_Id);
            Assert.Null(Host.Game.Find("Mission"));
        }

        [Fact]
        public void SaveAndLoadKeepTrophiesAndMissionsWithoutPayingOrPlayingThemAgain()
        {
            Open("Gamma");
            Grounds();
            Plants();
            // S saves; five frames pass before the colony is reopened from that save.
            Do("key S", "frames 5");
            Open("Gamma");
            Do("seconds 2");
            // After reloading, the eight cards are not paid again, the three bronze trophies stay,
            // and neither pop-up plays.
            Assert.Equal(8, NCards);
            Assert.Equal(3, Root.GetComponent<TrophiesManager>().m_Achieved[Trophy.Types.Bronze].Count);
            Assert.Equal(Mission.Ids.TutorialMission, Missions.m_CompletedMissions.Single().m_Id);
            Assert.Equal(Mission.Ids.FirstStructures, Missions.m_Current.m_Id);
            Assert.Empty(Missions.m_UnlockedMissions);
            Assert.False(Played("TrophyWon") || Played("MissionDone"));

            // Dismissing the follow-up mission and saving again must persist too: nothing is
            // current after reload, and the completed list still holds one mission.
            Do("click QuitMission", "key S", "frames 5");
            Open("Gamma");
            Assert.Null(Missions.m_Current);
            Assert.Empty(Missions.m_UnlockedMissions);
            Assert.Equal(Mission.Ids.FirstStructures, Missions.m_DismissedMissions.Single().m_Id);
            Assert.Single(Missions.m_CompletedMissions);
        }

        [Fact]
        public void HappinessRequirementIsMetOnceMeasuredAtOrAboveIt()
        {
            Open("Delta");
            Do("click AddGround", "wclick 0 0");
            PopulationManager people = Root.GetComponent<PopulationManager>();
            UnitManager units = Root.GetComponent<UnitManager>();
            // A trophy that asks for at least Angry happiness; Verify fails while happiness has
            // not been measured yet.
            Trophy calm = new Trophy(Trophy.Types.Bronze, Trophy.Ids.ImAlive).SetHappiness(PopulationManager.HappinessStates.Angry);
            Assert.False(calm.Verify(units, people));      // not measured yet
            // Advances in steps of 10 seconds, at most 40 of them, until happiness is no longer
            // below zero.
            for (int i = 0; i < 40 && people.m_Happiness < 0; i++) Do("seconds 10");
            Assert.InRange(people.m_Happiness, 0, 100);
            Assert.True(calm.Verify(units, people));
        }
    }
}
