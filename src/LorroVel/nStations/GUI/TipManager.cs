/*
 * Shows a tip text in a panel and hides it automatically once it has been visible for longer than
 * m_DisplayTime seconds; the panel starts hidden through Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorroVel.nStations.GUI
{
    public class TipManager : MonoBehaviour
    {
        public GameObject m_Panel;
        public Text m_TipText;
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

                if (m_TimeElapsed > m_DisplayTime)
                {
                    Hide();
                }
            }
        }

        /// <summary>
        /// Calling Show while a tip is already visible replaces the text and restarts the timer, so
        /// the new tip gets the full display time.
        /// </summary>
        public void Show(string text)
        {
            m_Panel.SetActive(true);
            m_TipText.text = text;
            m_IsShown = true;
            m_TimeElapsed = 0f;
        }

        public void Hide()
        {
            m_IsShown = false;
            m_TimeElapsed = 0f;
            m_Panel.SetActive(false);
        }
    }
}
