/*
 * Button handlers that save or load localization data under the language name typed into a UI text
 * field; the loaded data is not kept.
 */
using LorroVel.nStations.Localization;
using UnityEngine;
using UnityEngine.UI;
namespace LorroVel.nStations.Controllers {
  public class LocalizationManager : MonoBehaviour {
    public UnityEngine.UI.Text m_LanguageInput;

    public UnityEngine.UI.Text m_Tutorial;

    public void SaveLanguage() {
      new LocalizationData().SaveAs(m_LanguageInput.text, null);
    }

    public void LoadLanguage() {
      LocalizationData.GetLocalizationData(m_LanguageInput.text);
    }
  }
}
