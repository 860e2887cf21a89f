/*
 * Fills one list entry with a colony's saved summary and forwards its button click. SetData writes
 * the localized labels, the sprite and the click callback. OnBtnClick invokes that stored
 * callback, so a click does nothing until SetData has run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LorroVel.nStations.Localization;
using LorroVel.nStations.DataManagement;

namespace LorroVel.nStations.DataManagement {
public class TemplateScript : MonoBehaviour {
    public Image buttonImage;
    public Text colonyNameText;
    public Text moneyText;
    public Text incomeText;
    public Text populationText;
    public Text averageHappinessText;
    public Text playedTimeText;
    public Toggle isOnlineToggle;

    private UnityAction m_ClickAction;
    public void SetData (SummaryData summaryData, UnityAction clickAction, Sprite sp) {
        colonyNameText.text = summaryData.m_ColonyName;
        // Each label is the localized HUD caption followed by ": " and the value. Happiness gets a
        // "%" suffix, and the played seconds are formatted through TimeConvertor.
        moneyText.text = LocalizationData.GetInstance ().GetMessage (LocalizationData.Message.Messages.HUD_Money, false).Text + ": " + summaryData.m_Money.ToString ();
        populationText.text = LocalizationData.GetInstance ().GetMessage (LocalizationData.Message.Messages.HUD_Population, false).Text + ": " + summaryData.m_Population.ToString ();
        incomeText.text = LocalizationData.GetInstance ().GetMessage (LocalizationData.Message.Messages.HUD_Income, false).Text + ": " + summaryData.m_Income.ToString ();
        averageHappinessText.text = LocalizationData.GetInstance ().GetMessage (LocalizationData.Message.Messages.HUD_Happiness, false).Text + ": " + summaryData.m_averageHappiness + "%";
        playedTimeText.text = LocalizationData.GetInstance ().GetMessage (LocalizationData.Message.Messages.HUD_PlayedTime, false).Text + ": " + TimeConvertor.DigitalTimeConverter (summaryData.m_TimePlayedInSec);
        buttonImage.sprite = sp;
        this.m_ClickAction = clickAction;
        // The online toggle is reset to off for every entry, whatever the summary holds.
        this.isOnlineToggle.isOn = false;
    }

    public void OnBtnClick () {
        // The null-conditional call turns a click made before SetData into a no-op.
        this.m_ClickAction?.Invoke ();
    }
}
}
