/*
 * Shows a localized warning caption and text in a panel, hides it after m_DisplayTime seconds, and
 * also hides it whenever the game state is synced back to Playing.
 */
using LorroVel.nStations.Controllers;
using LorroVel.nStations.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace LorroVel.nStations.GUI
{
    public class WarningManager : MonoBehaviour
    {
        public GameObject m_Panel;
        public Text m_WarningText;
        public Text m_WarningCaption;
        public float m_FadeTime = 1f;
        public float m_DisplayTime = 5f;
        private float m_TimeElapsed;
        private bool m_IsShown = false;

        // Use this for initialization
        private void Start()
        {
            Hide();
        }

        // Update is called once per frame
        private void Update()
        {
            if (m_IsShown)
            {
                m_TimeElapsed += Time.deltaTime;

                // With the default 5 seconds the panel hides on the first frame after the total
                // exceeds 5.
                if (m_TimeElapsed > m_DisplayTime)
                {
                    Hide();
                }
            }
        }

        /// <summary>
        /// Both arguments are message ids resolved through LocalizationData; a repeat call while
        /// shown replaces both texts and restarts the display timer.
        /// </summary>
        public void Show(LocalizationData.Message.Messages caption, LocalizationData.Message.Messages text)
        {
            m_Panel.SetActive(true);
            m_WarningText.text = LocalizationData.GetInstance().GetMessage(text, false).Text;
            m_WarningCaption.text = LocalizationData.GetInstance().GetMessage(caption, false).Text;
            m_IsShown = true;
            m_TimeElapsed = 0f;
        }

        public void Hide()
        {
            m_IsShown = false;
            m_TimeElapsed = 0f;
            m_Panel.SetActive(false);
        }

        public void SyncGameState(GameManager.GameStates gameState)
        {
            // Only the Playing state hides the panel; every other state leaves it and its timer
            // untouched.
            if (gameState == GameManager.GameStates.Playing)
            {
                Hide();
            }
        }
    }
}
