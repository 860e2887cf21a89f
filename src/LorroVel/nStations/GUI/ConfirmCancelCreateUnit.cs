/*
 * Turns this object to the main camera's facing while shown, re-aiming only once more than half a
 * second has built up; Show and Hide only set that flag.
 */
using UnityEngine;

namespace LorroVel.nStations.GUI
{
	public class ConfirmCancelCreateUnit : MonoBehaviour {

		Camera m_Camera = null;
		bool m_Visible = false;
		float m_Accumul = 0;

		private void Awake()
		{
			Hide ();
			m_Camera = Camera.main;
		}

		void Start () {
		}
		
		void Update () {
			if (m_Visible)
			{
				m_Accumul += Time.deltaTime;
				if (m_Accumul > 0.5f)
				{
					transform.LookAt (transform.position + m_Camera.transform.rotation * Vector3.forward,
						m_Camera.transform.rotation * Vector2.up);
					m_Accumul = 0;
				}
			}
		}

		public void Show()
		{
			m_Visible = true;
		}

		public void Hide()
		{
			m_Visible = false;
		}
	}
}
