using UnityEngine;

namespace LorroVel.nStations.Localization
{
    /// <summary>
    /// Sits on the main menu's root object and refreshes its labels after the language changes.
    /// </summary>
    public class MainMenu : MonoBehaviour
    {
        /// <summary>
        /// Loads the language now named in Preferences and reloads the text of every LocalizedText
        /// under this object, inactive ones included.
        /// </summary>
        public void LoadLanguage()
        {
            LocalizationData.GetInstance();

            foreach (LocalizedText localizedText in GetComponentsInChildren<LocalizedText>(true))
            {
                localizedText.LoadText();
            }
        }
    }
}
