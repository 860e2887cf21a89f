/*
 * Shows localized messages: the public overload fetches the text from LocalizationData, and the
 * private one writes it and activates the root, which HideMessage deactivates.
 */
using UnityEngine;
using UnityEngine.UI;
using LorroVel.nStations.Localization;

public class MessageNode : MonoBehaviour
{
	public BuildingFXUnit buildingFXUnit;
	public Text messageText;
	public Transform messageRoot;

	private void ShowMessage(string _message)
	{
		messageText.text = _message;
		messageRoot.gameObject.SetActive(true);
	}

	public void ShowMessage(LocalizationData.Message.Messages message)
	{
		ShowMessage(LocalizationData.GetInstance().GetMessage(message, false).Text);
	}

	public void HideMessage()
	{
		messageRoot.gameObject.SetActive(false);
	}
}
