/*
 * Exercises LicenseScene from a blank data folder; base(false) skips the automatic trial
 * acceptance so tests see the first-run screen. Trial state stays in PlayerPrefs across
 * Host.Game.Start calls on the same folder, which NextRun uses to check a second launch. Tests
 * rewrite the stored start time, or route the licence host to a local StubServer, to reach the
 * expiry and key-refusal paths.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class LicenseTests : GameTest
    {
        public LicenseTests() : base(false) { }

        static bool Shown(string name) { return Host.Game.Find(name) != null; }
        static string TextOf(string name) { return Host.Game.Find(name).GetComponent<Text>().text; }

        void NextRun()
        {
            // Restarts on the same folder so stored preferences carry over, then gives the scene
            // one frame to decide.
            Host.Game.Start(m_Dir);
            Host.Game.Do("scene LicenseScene");
            Host.Game.Frames(1);
        }

        [Fact]
        public void TrialAcceptGoesOnAndNextRunTicksStraightOn()
        {
            Host.Game.Do("scene LicenseScene");
            Assert.Equal("You have received Free License for 7 days\n Click Accept to proceed", TextOf("AcceptText"));
            Assert.True(Shown("KeySystem"));
            Host.Game.Click("AcceptButton");
            Host.Game.Frames(1);
            Assert.Equal("LoginScene", Scene);
            Assert.False(Shown("Accept") || Shown("KeySystem"));
            Assert.StartsWith("06:23:5", TextOf("TimeDisplay"));
            NextRun();
            Assert.Equal("LoginScene", Scene);
            Assert.False(Shown("Accept") || Shown("KeySystem"));
        }

        [Fact]
        public void ExpiredTrialShowsTheLicenceObjectsAgain()
        {
            Host.Game.Do("scene LicenseScene");
            Host.Game.Click("AcceptButton");
            // The trial start is stored as a DateTime binary in text; moving it back 7 days and 1
            // minute puts it just past the 7-day trial.
            DateTime start = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("sysString")));
            PlayerPrefs.SetString("sysString", start.AddDays(-7).AddMinutes(-1).ToBinary().ToString());
            NextRun();
            Host.Game.Frames(1);
            Assert.True(Shown("KeySystem"));
        }

        [Fact]
        public void TypedKeyIsRefusedAndNothingGranted()
        {
            using var server = StubServer.Start(0);
            Environment.SetEnvironmentVariable("GAME_HOSTS", "api.licence-server.example=127.0.0.1:" + server.Port);
            try
            {
                Host.Game.Do("scene LicenseScene");
                Host.Game.Do("type KeyInput ABCD-1234");
                Host.Game.Click("UseKey");
                Host.Game.Frames(1);
                Assert.Contains("warning: Error: Invalid licence key.", Host.Game.Log);
                Assert.False(Shown("Loading"));
                // The refused key leaves the free type and its 7-day length in preferences.
                Assert.Equal((int)LicenseTypeEnum.Type.Free, PlayerPrefs.GetInt("type"));
                Assert.Equal(7, PlayerPrefs.GetInt("len"));
            }
            finally { Environment.SetEnvironmentVariable("GAME_HOSTS", null); }
        }

        [Fact]
        public void NoInternetPanelStaysOnRetryUntilReachable()
        {
            try
            {
                Host.Game.Do("internet off");
                Host.Game.Do("scene LicenseScene");
                Host.Game.Click("Retry");
                Assert.True(Shown("NoInternet"));
                Assert.False(Shown("Accept"));
                Host.Game.Do("internet on");
                Host.Game.Click("Retry");
                Assert.False(Shown("NoInternet"));
                Assert.True(Shown("Accept"));
            }
            finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
        }
    }
}
