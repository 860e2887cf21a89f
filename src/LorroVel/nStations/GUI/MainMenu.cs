/*
 * Drives the main menu: it swaps which panel is visible, fills the saved-colony list and the
 * language dropdown from stored data, previews volume changes, and loads a colony into GameScene
 * while a loading panel shows progress and rotating tutorial tips. Awake builds everything and
 * only then sets m_StartFiringEvents, which the slider handlers check before acting. Every panel
 * switch first calls CorrectTextureButtons on the panel being hidden. Update runs two timers: one
 * stops a background-music preview, the other cycles tips while m_ShowingToolTip is set.
 */
using LorroVel.nStations.DataManagement;
using LorroVel.nStations.Localization;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace LorroVel.nStations.GUI
{
    public class MainMenu : MonoBehaviour
    {
        #region reference
        public GameObject m_LoadColonyTemplate;
        public GameObject m_LoadColonyContent;
        public GameObject m_MainNode;

        public GameObject m_MainPainel;
        public GameObject m_QuitQuestion;
        public GameObject m_NewColonyName;
        public GameObject m_ColonyList;
        public GameObject m_Settings;

        public GameObject m_LoadingPanel;
        public Text m_ToolTipText;
        public float m_TimeToolTip = 5.0f;

        public Slider m_LoadLevelProgress;
        public InputField m_NewColonyInput;

        public Button m_LoadButton;

        public Text m_DisabledLable;

        protected List<SummaryData> m_ColonySummaryData;

        public List<string> m_ColonyNames;

        protected List<string> m_Languages;
        public Dropdown m_AvailableLanguages;
        public Slider m_BkgVolume;
        public Slider m_SoundEffectSlider;



        private string m_LastLanguage;

        public GameObject m_BkgMusic;
        public GameObject m_SoundEffects;
        public float m_TimePlayingSound;
        public bool m_IsPlayingMusic;


        public bool m_StartFiringEvents;
        public bool m_ShowingToolTip;
        public float m_AccumulatedTime;

        public GameObject m_ExpiredWarning;


        #endregion


        #region IEnumerables

        // Use this for initialization
        void Awake()
        {
            m_QuitQuestion.SetActive(false);
            m_NewColonyName.SetActive(false);
            m_ColonyList.SetActive(false);
            m_Settings.SetActive(false);
            m_LoadingPanel.SetActive(false);


            m_ColonySummaryData = GameData.GetSavedList();
            // Upper-cased copies of the saved colony names, in the same order as
            // m_ColonySummaryData.
            m_ColonyNames = m_ColonySummaryData.ConvertAll(sd => sd.m_ColonyName.ToUpper());



            // The load button is usable only when at least one save exists; with none, it also
            // gets the disabled sprite and label colour further down.
            m_LoadButton.enabled = m_ColonySummaryData.Count > 0;

            // List rows are built only when there is more than one save; with exactly one,
            // LoadGame loads it directly and never shows the list.
            if ( m_ColonySummaryData.Count > 1 )
            {
                foreach (SummaryData sd in m_ColonySummaryData )
                {
                    AddColony(sd);
                }
            }

            m_Languages = LocalizationData.GetLanguageList();
            m_AvailableLanguages.options.Clear();

            foreach (string lang in m_Languages)
            {
                m_AvailableLanguages.options.Add(new Dropdown.OptionData(lang));
            }

            m_LastLanguage = Preferences.GetInstance().m_Language;
            // IndexOf gives -1 when the stored language is not in the list.
            m_AvailableLanguages.value = m_Languages.IndexOf(m_LastLanguage);

            // If these sliders' change events call the volume handlers, those handlers return
            // early here because m_StartFiringEvents is still false.
            m_SoundEffectSlider.value = Preferences.GetInstance().m_FxSoundVolume;
            m_BkgVolume.value = Preferences.GetInstance().m_BkgSoundVolume;


            if (!m_LoadButton.enabled)
            {
                m_LoadButton.image.sprite = GUIDefs.m_BtnDisabledSprite;
                m_DisabledLable.color = GUIDefs.m_BtnDisabledColor;
            }

            m_MainPainel.SetActive(true);

            m_StartFiringEvents = true;
        }// Awake()


        void Update()
        {
            if (m_IsPlayingMusic)
            {
                m_TimePlayingSound += Time.deltaTime;

                // Background-music previews started by BckVolumeChanged stop once they have played
                // for more than 2 seconds.
                if (m_TimePlayingSound > 2.0f)
                {
                    StopMusic();
                }

            }

            if (m_ShowingToolTip)
            {
                m_AccumulatedTime += Time.deltaTime;

                if (m_AccumulatedTime > m_TimeToolTip )
                {
                    SwitchToolTip();
                    // Subtracting the interval instead of zeroing keeps the overshoot: with a 5 s
                    // interval and 5.03 s accumulated, the tip changes and 0.03 s carries into the
                    // next interval.
                    m_AccumulatedTime -= m_TimeToolTip;
                }

            }


        }// Update()


        /// <summary>
        /// Shows the tip at the index stored in Preferences, then advances that index with
        /// wrap-around: with 3 tips, index 2 is shown and the next index becomes 0. Because the
        /// index is stored in Preferences, the rotation resumes from where it stopped.
        /// </summary>
        private void SwitchToolTip()
        {
            m_ToolTipText.text = LocalizationData.GetInstance().tutorial[Preferences.GetInstance().m_CurrentToolTipoLoadingScreen].Text;

            Preferences.GetInstance().m_CurrentToolTipoLoadingScreen = (Preferences.GetInstance().m_CurrentToolTipoLoadingScreen + 1) >= LocalizationData.GetInstance().tutorial.Count
                                                                    ? 0 : Preferences.GetInstance().m_CurrentToolTipoLoadingScreen + 1;
        }

        private void StopMusic()
        {
            m_IsPlayingMusic = false;
            m_TimePlayingSound = 0;
            m_BkgMusic.GetComponent<AudioSource>().Stop();
        }

        /// <summary>
        /// Returns every enabled button under go to the normal sprite and text colour, so a button
        /// hidden while showing its mouse-over look reappears normal. A button with no child Text
        /// throws on the colour line, and the empty catch skips it, leaving its sprite unchanged as
        /// well.
        /// </summary>
        private void CorrectTextureButtons( GameObject go )
        {
            Button[] btns = go.GetComponentsInChildren<Button>();

            foreach( Button b in btns )
            {
                try
                {
                    if ( b.enabled )
                    {
                        b.GetComponentInChildren<Text>().color = GUIDefs.m_BtnNormalColor;
                        b.image.sprite = GUIDefs.m_BtnNormalSprite;
                    }
                }
                catch { }
            }
        }

        #endregion

        #region Event
        public void BckVolumeChanged(float volume) 
        {
            // Returns while Awake is still setting up, so loading the saved volume plays no
            // preview.
            if ( !m_StartFiringEvents )
                return;

            // StopMusic resets the 2-second preview timer before the music restarts at the new
            // volume.
            StopMusic();

            m_BkgMusic.GetComponent<AudioSource>().volume = m_BkgVolume.value;
            m_BkgMusic.GetComponent<AudioSource>().Play();
            m_IsPlayingMusic = true;
        }

        public void SndEffectsChanged(float volume)
        {
            if ( !m_StartFiringEvents )
                return;

            // Stops any background-music preview so the effect sound plays alone; the effect clip
            // has no timer and plays to its end.
            StopMusic();

            m_SoundEffects.GetComponent<AudioSource>().volume = m_SoundEffectSlider.value;
            m_SoundEffects.GetComponent<AudioSource>().Play();
        }
        #endregion
        #region IOs

        public void ShowSettings()
        {
            CorrectTextureButtons(m_MainPainel);
            m_MainPainel.SetActive(false);
            m_Settings.SetActive(true);
        }

        public void ChangeLanguage( int index)
        {
            // Reads the dropdown's current value instead of the index argument. It stores that
            // language in Preferences without saving, and has the localization MainMenu on
            // m_MainNode reload its labels.
            Preferences.GetInstance().m_Language = m_Languages[m_AvailableLanguages.value];

            m_MainNode.GetComponent<Localization.MainMenu>().LoadLanguage();
        }

        public void SettingsOK()
        {
            // Makes the shown language the one that Cancel restores and copies both volumes into
            // Preferences; SettingsCancel then closes the panel.
            m_LastLanguage = Preferences.GetInstance().m_Language;
            Preferences.GetInstance().m_BkgSoundVolume = m_BkgVolume.value;
            Preferences.GetInstance().m_FxSoundVolume = m_SoundEffectSlider.value;


            SettingsCancel();
        }

        public void SettingsCancel()
        {
            // Choosing the last language again reloads its labels through ChangeLanguage.
            m_AvailableLanguages.value = m_Languages.IndexOf(m_LastLanguage);
            Preferences.GetInstance().m_Language = m_LastLanguage;
            m_Settings.SetActive(false);
            m_MainPainel.SetActive(true);
        }

        public void Quit()
        {
            Application.Quit();
        }

        public void CancelQuit()
        {
            CorrectTextureButtons(m_QuitQuestion);
            m_QuitQuestion.SetActive(false);
            m_MainPainel.SetActive(true);
        }

        public void QuitQuestion()
        {
            CorrectTextureButtons(m_MainPainel);
            m_MainPainel.SetActive(false);
            m_QuitQuestion.SetActive(true);
        }

        public void NewGame()
        {
            CorrectTextureButtons(m_MainPainel);
            m_MainPainel.SetActive(false);
            m_NewColonyName.SetActive(true);
            // Proposes a default name: the localized colony label followed by a random integer
            // from 0 to 99999, since Range's integer maximum is exclusive.
            m_NewColonyInput.text = LocalizationData.GetInstance().GetMessage(LocalizationData.Message.Messages.HUD_Colony).Text + UnityEngine.Random.Range(0, 100000);
        }

        public void OKNewGame()
        {
            LoadColony(m_NewColonyInput.text);
        }

        public void CancelNewGame()
        {
            CorrectTextureButtons(m_NewColonyName);
            m_NewColonyName.SetActive(false);
            m_MainPainel.SetActive(true);
        }

        public void OnNewGameNameChanged(string name)
        {

        }

        public void AddColony(LorroVel.nStations.DataManagement.SummaryData colonySummaryData)
        {
            GameObject templateInstance = Instantiate(m_LoadColonyTemplate);
            templateInstance.SetActive(true);

            templateInstance.transform.SetParent(m_LoadColonyContent.transform);


            // ReadAllBytes throws if the colony's thumbnail file does not exist, so every listed
            // save needs one.
            byte[] img = System.IO.File.ReadAllBytes(SummaryData.GetThumbFileName(colonySummaryData.m_ColonyName));

            // Create a texture. Texture size does not matter, since
            // LoadImage will replace with with incoming image size.
            Texture2D tex = new Texture2D(2, 2);
            tex.LoadImage(img);

            // The callback captures this save's summary, so each row's button loads its own colony
            // by name; the sprite's pivot is its centre, at 100 pixels per unit.
            templateInstance.GetComponent<TemplateScript>().SetData(  colonySummaryData,
                                                                        () => { LoadColony(colonySummaryData.m_ColonyName); },
                                                                        Sprite.Create( tex, new Rect(0, 0, tex.width,tex.height), new Vector2(.5f,.5f), 100 ));


        }

        public void LoadColony(string colonyName)
        {
            StartCoroutine(LoadAsyncLevel(colonyName));
        }

        private IEnumerator LoadAsyncLevel(string colonyName)
        {
            // Scene loading starts first so that it runs while the colony data is read between the
            // yields below.
            AsyncOperation operation = SceneManager.LoadSceneAsync("GameScene");

            m_LoadLevelProgress.value = 0.0f;

            m_MainPainel.SetActive(false);
            m_NewColonyName.SetActive(false);
            m_ColonyList.SetActive(false);

            SwitchToolTip();
            m_LoadingPanel.SetActive(true);

            // Each yield gives the loading panel and progress bar a frame to draw before the next
            // blocking load step.
            yield return null;

            GameData.Load(colonyName);
            m_LoadLevelProgress.value = 0.1f;

            yield return null;
            SummaryData.Load(colonyName);
            m_LoadLevelProgress.value = 0.2f;

            yield return null;

            // wait until scene is loaded
            while (!operation.isDone)
            {
                // This equals operation.progress / 0.9, clamped to 0..1: Unity reports at most 0.9
                // until activation, so dividing maps that to a full bar. At progress 0.45 the bar
                // shows 0.2 + (0.5 - 0.2) = 0.5; early on it can drop below the 0.2 set above.
                float progress = Mathf.Clamp01(0.2f + ( operation.progress / 0.9f - 0.2f ));

                m_LoadLevelProgress.value = progress;

                yield return null;
            }
        }

        public void LoadGame()
        {
            CorrectTextureButtons(m_MainPainel);

            // With one save there is nothing to choose, so it loads at once; otherwise the list
            // built in Awake is shown.
            if (m_ColonySummaryData.Count == 1)
            {
                LoadColony(m_ColonySummaryData[0].m_ColonyName);
            }
            else
            {
                m_MainPainel.SetActive(false);
                m_ColonyList.SetActive(true);
            }
            
        }

        public void OKLoadGame()
        {

        }

        public void CancelLoadGame()
        {
            CorrectTextureButtons(m_ColonyList);
            m_ColonyList.SetActive(false);
            m_MainPainel.SetActive(true);
        }

        public void OnChangeColonySelection( int selection )
        {
        }

        #endregion

    }// class MainMenu
}// namespace LorroVel.nStations.GUI
