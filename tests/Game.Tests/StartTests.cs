/*
 * Tests the game's startup sequence by advancing the engine clock with EngineLoop.Run and then
 * checking the active scene, the files written on first run and the loaded language data. Each
 * test begins in the splash scene, as the first test asserts, so every timing counts from its
 * start. The splash ends just after 2 seconds, each intro video then runs about 3 seconds, and the
 * license scene follows.
 */
using System.IO;
using Host;
using LorroVel.nStations.DataManagement;
using LorroVel.nStations.Localization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        public StartTests() : base(false) { }

        [Fact]
        public void SplashVideoEndLoadsIntroScene()
        {
            // The splash ends between 1.9 and 2.1 seconds, and the two runs bracket that moment.
            Assert.Equal("SplashScene", Scene);
            EngineLoop.Run(1.9f);
            Assert.Equal("SplashScene", Scene);
            EngineLoop.Run(0.2f);
            Assert.Equal("IntroScene", Scene);
        }

        [Fact]
        public void FirstRunCreatesFoldersLanguagesAndConfig()
        {
            foreach (string folder in new[] { "data", "summary", "thumbs", "languages" })
                Assert.True(Directory.Exists(Path.Combine(m_Dir, folder)), folder);
            string english = File.ReadAllText(Path.Combine(m_Dir, "languages", "English.lng"));
            Assert.Equal(Resources.Load<TextAsset>("Distribute/Languages/English").text, english);
            Assert.Equal("LastVersion=1.0.0", File.ReadAllText(Path.Combine(m_Dir, "nstations.cfg")).Trim());
        }

        [Fact]
        public void IntroVideosPlayInTurnThenSkipOnKey()
        {
            // At 2.1 seconds the splash is over, so the intro has begun and the play counter has
            // gone up once.
            EngineLoop.Run(2.1f);
            Assert.Equal(1, Preferences.GetInstance().m_TimesPlayed);
            VideoPlayerUnit first = Host.Game.Find("Video1").GetComponent<VideoPlayerUnit>();
            VideoPlayerUnit second = Host.Game.Find("Video2").GetComponent<VideoPlayerUnit>();
            // At 2.6 seconds only the first video plays, and the skip control does not exist yet.
            EngineLoop.Run(0.5f);
            Assert.True(first.player.isPlaying);
            Assert.False(second.player.isPlaying);
            Assert.Null(Host.Game.Find("Skip"));
            // At 5.6 seconds the second video has taken over and the skip control has appeared.
            // Pressing Space then leaves the intro after one frame.
            EngineLoop.Run(3f);
            Assert.True(second.player.isPlaying);
            Assert.NotNull(Host.Game.Find("Skip"));
            Host.Game.Do("key Space");
            Host.Game.Frames(1);
            Assert.Equal("LicenseScene", Scene);
        }

        [Fact]
        public void LastIntroVideoEndLoadsNextScene()
        {
            // Splash 2.1, plus two 3-second videos, plus a 0.2 margin gives 8.3 seconds. By then
            // the license scene has loaded without any input.
            EngineLoop.Run(2.1f + 3f + 3f + 0.2f);
            Assert.Equal("LicenseScene", Scene);
        }

        [Fact]
        public void DevModeSkipsTheIntro()
        {
            // The variable applies to the whole process, so the finally block clears it to keep it
            // out of other tests.
            System.Environment.SetEnvironmentVariable("GAME_DEV_MODE", "1");
            try
            {
                EngineLoop.Run(2.2f);
                Assert.Equal("LicenseScene", Scene);
            }
            finally { System.Environment.SetEnvironmentVariable("GAME_DEV_MODE", null); }
        }

        [Fact]
        public void LanguageServesMessagesTipsAndSavesUnderANewName()
        {
            LocalizationData english = LocalizationData.GetInstance();
            // Unit-type names follow HUD_None in the message list at an offset of one plus the
            // unit type's value. The expected text keeps its leading space.
            Assert.Equal(" Water Tower", english.GetMessage(LocalizationData.Message.Messages.HUD_None + 1 + (int)LorroVel.nStations.Controllers.UnitManager.UnitTypes.WaterTower).Text);
            Assert.True(english.tutorial.Count > 0);
            Assert.All(english.tutorial, t => Assert.False(string.IsNullOrEmpty(t.Text)));
            Assert.Equal(new[] { "English" }, LocalizationData.GetLanguageList());

            // Saving under a new name adds a second language, which is listed before English.
            english.SaveAs("Copy", null);
            Assert.True(LocalizationData.LanguageExists("Copy"));
            Assert.Equal(new[] { "Copy", "English" }, LocalizationData.GetLanguageList());
            LocalizationData copy = LocalizationData.GetLocalizationData("Copy");
            Assert.Equal(english.GetMessage(LocalizationData.Message.Messages.HUD_Money).Text, copy.GetMessage(LocalizationData.Message.Messages.HUD_Money).Text);
        }
    }
}
