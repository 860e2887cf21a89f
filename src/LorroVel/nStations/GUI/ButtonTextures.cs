/*
 * Styles a Button from GUIDefs and swaps its sprite and text colour between normal and mouse-over
 * as the pointer enters and leaves. Awake always sets font and size, but sets the normal look only
 * when the Button component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace LorroVel.nStations.GUI
{
	[RequireComponent(typeof(Button))]
	public class ButtonTextures : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		private Button m_Button;

		void Awake () {
			m_Button = GetComponent<Button> ();
			m_Button.GetComponentInChildren<Text> ().font = GUIDefs.m_ButtonFont;
			m_Button.GetComponentInChildren<Text> ().fontSize = GUIDefs.m_ButtonFontSize;
			if (m_Button.enabled)
			{
				m_Button.GetComponentInChildren<Text> ().color = GUIDefs.m_BtnNormalColor;
				m_Button.image.sprite = GUIDefs.m_BtnNormalSprite;
			}
		}

		public void OnPointerExit(PointerEventData eventData)
		{
            if (m_Button == null) return;
            if (m_Button.enabled)
			{
				m_Button.image.sprite = GUIDefs.m_BtnNormalSprite;
				m_Button.GetComponentInChildren<Text> ().color = GUIDefs.m_BtnNormalColor;
			}
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
            if (m_Button == null) return;
            if (m_Button.enabled)
			{
				m_Button.image.sprite = GUIDefs.m_BtnMouseOverSprite;
				m_Button.GetComponentInChildren<Text> ().color = GUIDefs.m_BtnMouseOverColor;
			}
		}

		/// <summary>
		/// Resets to the normal look even when the Button is disabled, unlike OnPointerExit; it
		/// relies on Awake having set m_Button.
		/// </summary>
		public void ForceExit()
		{
			m_Button.image.sprite = GUIDefs.m_BtnNormalSprite;
			m_Button.GetComponentInChildren<Text> ().color = GUIDefs.m_BtnNormalColor;
		}
	}
}
