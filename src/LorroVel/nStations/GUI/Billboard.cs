/*
 * Turns hud every frame, and once in Awake, so it faces the same way as the main camera and shares
 * its up direction.
 */
using UnityEngine;

namespace LorroVel.nStations.GUI
{
	public class Billboard : MonoBehaviour {

		private Camera m_Camera = null;
		public Transform hud;


		void Awake()
		{
			m_Camera = Camera.main;
			_doLook ();
		}

		void _doLook()
		{
			hud.transform.LookAt (hud.transform.position + m_Camera.transform.rotation * Vector3.forward,
				m_Camera.transform.rotation * Vector2.up);
		}

		void Update () {
			_doLook();
		}
	}
}
