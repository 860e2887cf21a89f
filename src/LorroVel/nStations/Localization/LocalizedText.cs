/*
 * Shows a localized string in the UI Text on the same object, fetched from the LocalizationData
 * singleton at Start and again whenever LoadText is called. Awake caches the Text first, and
 * m_Source decides which of the three key fields is used.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorroVel.nStations.Localization {

    [RequireComponent(typeof(UnityEngine.UI.Text))]
    public class LocalizedText : MonoBehaviour {

        public enum LocalizationSources {
            Button,
            Message,
            Tutorial
        }


        private Text m_Text;
        public LocalizationSources m_Source;
        public LocalizationData.Button.Buttons m_Button;
        public LocalizationData.Tutorial.TutorialStep m_Tutorial;
        public LocalizationData.Message.Messages m_Message;
        public bool m_ReplaceBlankByNewLine;


        /// <summary>
        /// LoadText does nothing while m_Text is null, so a call made before Awake has cached the
        /// component does not change the text.
        /// </summary>
        private void Awake() {
            m_Text = GetComponent<Text>();
        }

        private void Start() {
            LoadText();
        }

        #region PUBLIC_METHODS
        public void LoadText() {
            if (m_Text != null) {
                string text = string.Empty;
                // Only the key field that matches m_Source is read. The other two are ignored, and
                // an unmatched source leaves the text empty.
                switch (m_Source) {
                    case LocalizationSources.Button:
                        text = LocalizationData.GetInstance().GetButton(m_Button, false).Text;
                        break;
                    case LocalizationSources.Message:
                        text = LocalizationData.GetInstance().GetMessage(m_Message, false).Text;
                        break;
                    case LocalizationSources.Tutorial:
                        text = LocalizationData.GetInstance().GetTutorial(m_Tutorial, false).Text;
                        break;
                }
                // Every space becomes a line break, so "Start Game" is shown on two lines.
                if (m_ReplaceBlankByNewLine) {
                    text = text.Replace(" ", "\n");
                }
                m_Text.text = text;
            }
        }
        #endregion
    }
}
