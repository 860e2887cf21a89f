/*
 * Drives the main menu with text commands sent to the game host ("scene", "click", "type",
 * "slide", "choose", "frames") and checks the widgets, preferences and current game data that
 * follow. Each test opens MainMenuScene first and looks up objects by name through the helpers.
 * Save writes a colony the way the load screen expects it: game data, a summary with fixed figures
 * and a screenshot thumbnail, all under one colony name. The cases cover starting a colony,
 * loading one or several saves, sound and language settings, language files, label styling and the
 * quit question.
 */
using System.IO;
using System.Linq;
using LorroVel.nStations.DataManagement;
using LorroVel.nStations.Localization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MainMenuTests : GameTest
    {
        /// <summary>
        /// Passes true to Find and returns the named object's component of type T; when Find
        /// returns null, the GetComponent call throws NullReferenceException instead of returning
        /// null.
        /// </summary>
        static T Get<T>(string name) where T : Component { return Host.Game.Find(name, true).GetComponent<T>(); }
        /// <summary>
        /// An object counts as shown when Find, called without the second argument, returns it.
        /// </summary>
        static bool Shown(string name) { return Host.Game.Find(name) != null; }
        /// <summary>
        /// Runs each line as one host command, in the order given.
        /// </summary>
        static void Do(params string[] lines) { foreach (string l in lines) Host.Game.Do(l); }

        /// <summary>A save as the game writes one: game data, summary and thumbnail.</summary>
        static void Save(string name, int money = 100000)
        {
            // The summary's figures are fixed so the list test can read them back: 3661 seconds of
            // play is 1 h 1 min 1 s, shown as 01:01:01.
            new GameData(false) { m_ColonyName = name }.Save();
            new SummaryData { m_ColonyName = name, m_Money = money, m_Population = 12, m_Income = 34, m_averageHappiness = 56, m_TimePlayedInSec = 3661 }.Save();
            // The list test checks that this thumbnail's texture is as wide as Screen.width.
            ScreenCapture.CaptureScreenshot(SummaryData.GetThumbFileName(name));
        }

        [Fact]
        public void WithoutSavesLoadIsOffAndMusicPlaysAtTheSavedVolume()
        {
            // Set before the scene opens, so the menu has to read it at start: both the music
            // source and the slider must show 0.3.
            Preferences.GetInstance().m_BkgSoundVolume = 0.3f;
            // With no saves, clicking Load must leave the main panel in place.
            Do("scene MainMenuScene", "click Load");
            Assert.False(Get<Button>("Load").enabled);
            Assert.True(Shown("MainPanel"));
            AudioSource music = Get<AudioSource>("MenuMusic");
            Assert.True(music.isPlaying);
            Assert.Equal(0.3f, music.volume);
            Assert.Equal(0.3f, Get<Slider>("MusicVolume").value);
        }

        [Fact]
        public void NewColonyShowsATipThenAsksForGameSceneWithItsData()
        {
            Do("scene MainMenuScene", "click New");
            // The name field is prefilled with "Colony" followed by digits.
            string name = Get<InputField>("ColonyName").text;
            Assert.Matches("^Colony[0-9]+$", name);
            // After OK the loading panel replaces the dialog, shows the first tutorial tip and
            // sets the tip counter to 1.
            Do("click NewOK");
            Assert.True(Shown("Loading"));
            Assert.False(Shown("NewColony"));
            Assert.Equal(LocalizationData.GetInstance().tutorial[0].Text, Get<Text>("Tip").text);
            Assert.Equal(1, Preferences.GetInstance().m_CurrentToolTipoLoadingScreen);
            // Three frames later the game scene is active, and both current data objects hold the
            // typed name and the default money.
            Host.Game.Frames(3);
            Assert.Equal("GameScene", Scene);
            Assert.Equal(name, GameData.m_CurrentData.m_ColonyName);
            Assert.Equal(name, SummaryData.m_CurrentData.m_ColonyName);
            Assert.Equal(SummaryData.DEFAULTMONEY, SummaryData.m_CurrentData.m_Money);
        }

        /// <summary>
        /// Runs with one save and with two, so the clash check is not tested against a single entry
        /// only.
        /// </summary>
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void AUsedNameWhateverItsCaseTurnsOkOff(int saves)
        {
            Save("Alpha");
            if (saves > 1) Save("Beta");
            // Lower-case "alpha" must clash with the saved "Alpha", so name comparison ignores
            // case; an unused name turns OK back on.
            Do("scene MainMenuScene", "click New", "type ColonyName alpha");
            Assert.False(Get<Button>("NewOK").interactable);
            Do("type ColonyName Gamma");
            Assert.True(Get<Button>("NewOK").interactable);
        }

        [Fact]
        public void OneSaveLoadsAtOnce()
        {
            // With exactly one save, Load opens it directly; money 1234 shows that the summary
            // came from that save.
            Save("Alpha", 1234);
            Do("scene MainMenuScene", "click Load", "frames 3");
            Assert.Equal("GameScene", Scene);
            Assert.Equal("Alpha", GameData.m_CurrentData.m_ColonyName);
            Assert.Equal(1234, SummaryData.m_CurrentData.m_Money);
        }

        [Fact]
        public void SeveralSavesAreListedAndAClickLoadsThatColony()
        {
            Save("Alpha");
            Save("Beta", 1234);
            Do("scene MainMenuScene", "click Load");
            Assert.True(Shown("ColonyList"));
            // The entries under Content follow the order of the saves, Alpha before Beta.
            TemplateScript[] entries = Get<Transform>("Content").GetComponentsInChildren<TemplateScript>();
            Assert.Equal(new[] { "Alpha", "Beta" }, entries.Select(e => e.colonyNameText.text));
            TemplateScript beta = entries[1];
            // EndsWith leaves free whatever text comes before "Money: 1234".
            Assert.EndsWith("Money: 1234", beta.moneyText.text);
            Assert.Equal("Population: 12", beta.populationText.text);
            Assert.Equal("Income: 34", beta.incomeText.text);
            Assert.Equal("Happiness: 56%", beta.averageHappinessText.text);
            Assert.Equal("Played time: 01:01:01", beta.playedTimeText.text);
            Assert.Equal(Screen.width, beta.buttonImage.sprite.texture.width);
            // "#2" picks the second ColonyButton, which is Beta's entry.
            Do("click ColonyButton#2", "frames 3");
            Assert.Equal("GameScene", Scene);
            Assert.Equal("Beta", GameData.m_CurrentData.m_ColonyName);
            Assert.Equal(1234, SummaryData.m_CurrentData.m_Money);
        }

        [Fact]
        public void SettingsPreviewTheSoundOkStoresCancelKeeps()
        {
            // Moving the slider previews the music on BkgMusic at the new volume.
            Do("scene MainMenuScene", "click Settings", "slide MusicVolume 0.7");
            AudioSource music = Get<AudioSource>("BkgMusic");
            Assert.Equal(0.7f, music.volume);
            // After 2.1 seconds of engine time the preview has stopped and the menu music plays
            // again.
            EngineLoop.Run(2.1f);
            Assert.False(music.isPlaying);
            Assert.True(Get<AudioSource>("MenuMusic").isPlaying);
            Do("slide EffectsVolume 0.9");
            Assert.True(Get<AudioSource>("SoundEffects").isPlaying);
            // OK stores both volumes in the preferences; a second visit ended with Cancel leaves
            // the stored 0.7 unchanged.
            Do("click SettingsOK");
            Assert.True(Shown("MainPanel"));
            Assert.Equal(0.7f, Preferences.GetInstance().m_BkgSoundVolume);
            Assert.Equal(0.9f, Preferences.GetInstance().m_FxSoundVolume);
            Do("click Settings", "slide MusicVolume 0.2", "click SettingsCancel");
            Assert.Equal(0.7f, Preferences.GetInstance().m_BkgSoundVolume);
        }

        [Fact]
        public void AnotherLanguageReloadsEveryLabelAndCancelRestoresTheChoice()
        {
            // The language file holds only two button texts: id 0, which appears on New, and id 4,
            // which appears on SettingsOK.
            File.WriteAllText(Path.Combine(LocalizationData.m_Folder, "Zulu.lng"), "{\"buttons\":[{\"Id\":0,\"Text\":\"Nova\"},{\"Id\":4,\"Text\":\"Kulungile\"}]}");
            Do("scene MainMenuScene", "click Settings", "choose Language Zulu");
            Assert.Equal("Zulu", Preferences.GetInstance().m_Language);
            // Choosing a language that has no file throws ArgumentException and keeps the current
            // choice.
            Assert.Throws<System.ArgumentException>(() => Do("choose Language Klingon"));
            Assert.Equal("Zulu", Preferences.GetInstance().m_Language);
            Assert.Equal("Kulungile", Get<Transform>("SettingsOK").GetComponentInChildren<Text>().text);
            // The true argument makes GetComponentInChildren search inactive children as well.
            Assert.Equal("Nova", Get<Transform>("New").GetComponentInChildren<Text>(true).text);
            // Choosing English relabels New at once; Cancel then restores Zulu in the preferences,
            // in the labels and as the selected dropdown option.
            Do("click SettingsOK", "click Settings", "choose Language English");
            Assert.Equal("New colony", Get<Transform>("New").GetComponentInChildren<Text>(true).text);
            Do("click SettingsCancel");
            Assert.Equal("Zulu", Preferences.GetInstance().m_Language);
            Assert.Equal("Nova", Get<Transform>("New").GetComponentInChildren<Text>(true).text);
            Assert.Equal("Zulu", Get<Dropdown>("Language").options[Get<Dropdown>("Language").value].text);
        }

        [Fact]
        public void LanguageIsSavedUnderATypedNameAndLoadedBackAndLabelsAreStyled()
        {
            // Saves the current language as "Mine" and loads it back; the list then holds English
            // and Mine, and no log line mentions Mine.
            Do("scene MainMenuScene", "type LanguageName Mine", "click SaveLanguage", "click LoadLanguage");
            Assert.Equal(new[] { "English", "Mine" }, LocalizationData.GetLanguageList());
            Assert.DoesNotContain(Host.Game.Log, l => l.Contains("Mine"));
            // Loading a name with no file writes this exact error line to the log.
            Do("type LanguageName None", "click LoadLanguage");
            Assert.Contains("error: Language not found: None", Host.Game.Log);
            // Labels are styled per place: 28 on the New button, 24 and black on the settings
            // header, 22 on the quit text.
            Assert.Equal(28, Get<Transform>("New").GetComponentInChildren<Text>().fontSize);
            Do("click Settings");
            Assert.Equal(24, Get<Text>("SettingsHeader").fontSize);
            Assert.Equal(Color.black, Get<Text>("SettingsHeader").color);
            Do("click SettingsCancel", "click Quit");
            Assert.Equal(22, Get<Text>("QuitText").fontSize);
        }

        [Fact]
        public void QuitAsksFirstThenCancelsOrQuits()
        {
            // Quit first swaps the main panel for a question; No brings the panel back without
            // quitting, and Yes quits.
            Do("scene MainMenuScene", "click Quit");
            Assert.True(Shown("QuitQuestion"));
            Assert.False(Shown("MainPanel"));
            Do("click QuitNo");
            Assert.True(Shown("MainPanel"));
            Assert.False(Application.hasQuit);
            Do("click Quit", "click QuitYes");
            Assert.True(Application.hasQuit);
        }
    }
}
