using UnityEngine;
using UnityEngine.UI;

namespace LorroVel.nStations.GUI
{
    public class NewGameNode : MonoBehaviour
    {
        public MainMenu mm;

        public Button okButton; // To be set in the IDE
        public Text textVisual; // To be set in the IDE
        public InputField iF; // To be set in the IDE

        /// <summary>
        /// Sets the OK state from whatever text is present when shown.
        /// </summary>
        void OnEnable()
        {
            UpdateText();
        }

        /// <summary>
        /// Only OnEnable calls this here, so the OK state follows the text only when it is called
        /// on each edit.
        /// </summary>
        public void UpdateText()
        {
            if (IsNameValid(this.iF.text))
            {
                EnterNormalState();

            }
            else
            {
                EnterNoEntryState();
            }
        }

        void EnterNoEntryState()
        {
            okButton.interactable = false;
            textVisual.color = Color.red;
        }

        void EnterNormalState()
        {
            okButton.interactable = true;
            textVisual.color = Color.white;
        }

        // Returns true if player has typed an unused colony name or false if it is empty or already exists
        private bool IsNameValid(string name)
        {
            bool res = true;
            // The name is upper-cased before the lookup, so m_ColonyNames must hold upper-case
            // names; "Alpha" is refused when "ALPHA" is listed. A name of only spaces counts as
            // valid.
            if (string.IsNullOrEmpty(name) || mm.m_ColonyNames.Contains(name.ToUpper()))
            {
                res = false;
            }
            else
            {
                res = true;
            }
            return res;
        }
    }
}
