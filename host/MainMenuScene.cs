// The host's MainMenuScene: the objects and wiring its scene file would hold.
using LorroVel.nStations.Controllers;
using LorroVel.nStations.DataManagement;
using LorroVel.nStations.GUI;
using LorroVel.nStations.Localization;
using MainMenu = LorroVel.nStations.GUI.MainMenu;
using UnityEngine;
using UnityEngine.UI;
using Btn = LorroVel.nStations.Localization.LocalizationData.Button.Buttons;

namespace Host
{
    public static partial class Game
    {
        /// <summary>
        /// The source is Message only when isMessage is set. Both the button and the message are
        /// stored either way, with message defaulting to 0; the colony header, for example, passes
        /// 0 as its button.
        /// </summary>
        static LocalizedText Localized(Text t, Btn button, LocalizationData.Message.Messages message = 0, bool isMessage = false)
        {
            return Add<LocalizedText>(t.gameObject, l => { l.m_Source = isMessage ? LocalizedText.LocalizationSources.Message : LocalizedText.LocalizationSources.Button; l.m_Button = button; l.m_Message = message; });
        }

        /// <summary>A menu button with its localized label, styled by ButtonTextures.</summary>
        static Button MenuButton(string name, GameObject parent, Object target, string method, Btn label)
        {
            // The label is a child named "Label" with empty text, so LocalizedText supplies its
            // content. ButtonTextures goes on the button itself.
            Button b = ButtonTo(name, parent, target, method);
            Localized(Label("Label", b.gameObject, ""), label);
            Add<ButtonTextures>(b.gameObject);
            return b;
        }

        /// <summary>
        /// Adds a persistent listener to onValueChanged that calls the named method on the target.
        /// </summary>
        static Slider SliderTo(string name, GameObject parent, Object target, string method)
        {
            Slider s = Add<Slider>(Node(name, parent));
            s.onValueChanged.AddPersistentListener(target, method);
            return s;
        }

        // 4: the main menu with its panels; the root node carries Localization.MainMenu.
        static void BuildMainMenuScene()
        {
            GameObject root = Node("MainMenu");
            MainMenu mm = Add<MainMenu>(root, m => { m.m_MainNode = root; m.m_ShowingToolTip = true; });
            // A second MainMenu component, from the localization namespace, shares the root with
            // the GUI one.
            Add<LorroVel.nStations.Localization.MainMenu>(root);
            mm.m_BkgMusic = Node("BkgMusic", root);
            Add<AudioSource>(mm.m_BkgMusic, a => a.loop = true);
            // Separate from m_BkgMusic: another looping AudioSource, this one carrying
            // MainMenuController.
            GameObject music = Node("MenuMusic", root);
            Add<AudioSource>(music, a => a.loop = true);
            Add<MainMenuController>(music);
            mm.m_SoundEffects = Node("SoundEffects", root);
            Add<AudioSource>(mm.m_SoundEffects);

            GameObject main = mm.m_MainPainel = Node("MainPanel", root);
            MenuButton("New", main, mm, "NewGame", Btn.NewGame);
            mm.m_LoadButton = MenuButton("Load", main, mm, "LoadGame", Btn.LoadGame);
            // Finds the Text on the load button's "Label" child, since the button itself carries
            // only Button, Image and ButtonTextures.
            mm.m_DisabledLable = mm.m_LoadButton.GetComponentInChildren<Text>();
            MenuButton("Settings", main, mm, "ShowSettings", Btn.Settings);
            MenuButton("Quit", main, mm, "QuitQuestion", Btn.Quit);

            GameObject quit = mm.m_QuitQuestion = Node("QuitQuestion", root);
            Add<BodyTextSettings>(Label("QuitText", quit, "Quit the game?").gameObject);
            Add<PauseOnEnable>(quit);
            MenuButton("QuitYes", quit, mm, "Quit", Btn.Quit);
            MenuButton("QuitNo", quit, mm, "CancelQuit", Btn.Cancel);

            GameObject colony = mm.m_NewColonyName = Node("NewColony", root);
            // The header takes its text from the HUD_Colony message and has the dark-background
            // flag set.
            Add<HeaderTextSettings>(Localized(Label("NewHeader", colony, ""), 0, LocalizationData.Message.Messages.HUD_Colony, true).gameObject, h => h.m_DarkBackGround = true);
            mm.m_NewColonyInput = Add<InputField>(Node("ColonyName", colony), i => i.textComponent = Label("ColonyNameText", i.gameObject, ""));
            // NewGameNode receives the same input field and that input's text component.
            NewGameNode node = Add<NewGameNode>(colony, n => { n.mm = mm; n.iF = mm.m_NewColonyInput; n.textVisual = mm.m_NewColonyInput.textComponent; });
            // Each edit of the colony name calls UpdateText on NewGameNode.
            mm.m_NewColonyInput.onValueChanged.AddPersistentListener(node, "UpdateText");
            node.okButton = MenuButton("NewOK", colony, mm, "OKNewGame", Btn.OK);
            MenuButton("NewCancel", colony, mm, "CancelNewGame", Btn.Cancel);

            GameObject list = mm.m_ColonyList = Node("ColonyList", root);
            mm.m_LoadColonyContent = Node("Content", list);
            // The colony entry template is inactive inside the list, beside the Content node.
            GameObject entry = mm.m_LoadColonyTemplate = Node("ColonyEntry", list, false);
            TemplateScript ts = Add<TemplateScript>(entry, t =>
            {
                t.colonyNameText = Label("ColonyName", entry, ""); t.moneyText = Label("Money", entry, "");
                t.populationText = Label("Population", entry, ""); t.incomeText = Label("Income", entry, "");
                t.averageHappinessText = Label("Happiness", entry, ""); t.playedTimeText = Label("PlayedTime", entry, "");
                t.isOnlineToggle = Add<Toggle>(Node("Online", entry));
            });
            // buttonImage is the Image that ButtonTo adds to the colony button.
            ts.buttonImage = ButtonTo("ColonyButton", entry, ts, "OnBtnClick").image;
            MenuButton("ListCancel", list, mm, "CancelLoadGame", Btn.Back);

            GameObject settings = mm.m_Settings = Node("SettingsPanel", root);
            Add<HeaderTextSettings>(Localized(Label("SettingsHeader", settings, ""), Btn.Settings).gameObject);
            mm.m_BkgVolume = SliderTo("MusicVolume", settings, mm, "BckVolumeChanged");
            mm.m_SoundEffectSlider = SliderTo("EffectsVolume", settings, mm, "SndEffectsChanged");
            mm.m_AvailableLanguages = Add<Dropdown>(Node("Language", settings));
            // Each change of the language dropdown calls ChangeLanguage.
            mm.m_AvailableLanguages.onValueChanged.AddPersistentListener(mm, "ChangeLanguage");
            MenuButton("SettingsOK", settings, mm, "SettingsOK", Btn.OK);
            MenuButton("SettingsCancel", settings, mm, "SettingsCancel", Btn.Cancel);

            GameObject loading = mm.m_LoadingPanel = Node("Loading", root);
            Add<PermaRotate>(Node("Spinner", loading), p => p.rotateSpeed = 180);
            // AutoselectIFEnable goes on the new-colony panel and is given that panel's name
            // input.
            Add<AutoselectIFEnable>(colony, a => a.iF = mm.m_NewColonyInput);
            mm.m_ToolTipText = Label("Tip", loading, "");
            mm.m_LoadLevelProgress = Add<Slider>(Node("Progress", loading));

            GameObject tool = Node("LanguageTool", root);
            LocalizationManager lm = Add<LocalizationManager>(tool, l => l.m_Tutorial = Label("Tutorial", tool, ""));
            // m_LanguageInput holds the input's Text component, not the InputField itself.
            lm.m_LanguageInput = Add<InputField>(Node("LanguageName", tool), i => i.textComponent = Label("LanguageNameText", i.gameObject, "")).textComponent;
            ButtonTo("SaveLanguage", tool, lm, "SaveLanguage");
            ButtonTo("LoadLanguage", tool, lm, "LoadLanguage");
        }
    }
}
