/*
 * Shows a floating panel of icons above a unit for what it lacks: money, workers, power and up to
 * seven colony resources. SetState switches each icon on or off and lays out the active ones in a
 * fixed order, using slots from a static table of offsets shared by all instances. RefreshPosition
 * then places the panel above the parent unit. While visible, Update turns the panel to face the
 * main camera each frame. SetParent must be called before SetState or RefreshPosition, because
 * both read the parent's position and height.
 */
using UnityEngine;

using System.Collections.Generic;

using LorroVel.nStations.Units;

namespace LorroVel.nStations.GUI
{
	public class MissingResource : MonoBehaviour
	{
		private Camera m_Camera = null;
		private BaseUnit m_Parent = null;

		private const float TOP_GAP = 2f; //  Gap from parent's top side
		public GameObject m_MainCanvas = null;
		public GameObject m_Money = null;
		public GameObject m_Workers = null;
		public GameObject m_Power = null;

		//   UIs have an order of appearing
		private static List<Vector3> m_Positions = new List<Vector3>();

		private bool m_Visible = false;

		//--------------------------------------------------------------------------

		private void Awake()
		{
			m_Camera = Camera.main;
			_doLook();

			//  Everything a litle bit with offset
			lock (m_Positions)
			{
				// The first instance fills the shared table of ten slots: a row at y=0, then a row
				// at y=2, each starting at the centre and then alternating left and right.
				if (m_Positions.Count == 0)
				{
					m_Positions.Add(new Vector3(0f, 0f, 0f));
					m_Positions.Add(new Vector3(-2f, 0f, 0f));
					m_Positions.Add(new Vector3(2f, 0f, 0f));
					m_Positions.Add(new Vector3(-4f, 0f, 0f));
					m_Positions.Add(new Vector3(4f, 0f, 0f));

					m_Positions.Add(new Vector3(0f, 2f, 0f));
					m_Positions.Add(new Vector3(-2f, 2f, 0f));
					m_Positions.Add(new Vector3(2f, 2f, 0f));
					m_Positions.Add(new Vector3(-4f, 2f, 0f));
					m_Positions.Add(new Vector3(4f, 2f, 0f));
				}
			}
		}

		//--------------------------------------------------------------------------

		private void Start()
		{
		}

		//--------------------------------------------------------------------------

		private void Update()
		{
			if (m_Visible)
			{
				_doLook();
			}
		}

		//--------------------------------------------------------------------------

		private void _doLook()
		{
			// Looks along the camera's forward direction with the camera's up vector, so the panel
			// stays parallel to the screen instead of pointing at the camera's position.
			transform.LookAt
			(
				transform.position +
				m_Camera.transform.rotation * Vector3.forward,
				m_Camera.transform.rotation * Vector3.up
			);
		}

		//--------------------------------------------------------------------------

		public void SetParent(BaseUnit parent)
		{
			m_Parent = parent;
		}

		//--------------------------------------------------------------------------

		//  List of all gameobjects for resource images
		//
		public GameObject[] m_Resources = new GameObject[7];

		public void SetState(
			bool noMoney,
			bool noWorker,
			bool noPower,
			List<BaseUnit.ColonyResources> missingRes
		)
		{
			//  Determine position of next displayed icon
			int _nextPosition = -1;

			m_Money.SetActive(noMoney);
			if (noMoney)
			{
				++_nextPosition;
				m_Money.transform.localPosition = m_Positions[_nextPosition];
			}

			m_Workers.SetActive(noWorker);
			if (noWorker)
			{
				++_nextPosition;
				m_Workers.transform.localPosition = m_Positions[_nextPosition];
			}

			m_Power.SetActive(noPower);
			if (noPower)
			{
				++_nextPosition;
				m_Power.transform.localPosition = m_Positions[_nextPosition];
			}

			// Each index 0 to 6 is cast to a resource value, and found resources take the next
			// free slot. For example, no money plus no power plus one resource uses slots 0, 1 and
			// 2, at x = 0, -2 and 2.
			for (int i = 0; i < 7; ++i)
			{
				bool res = missingRes.Contains((BaseUnit.ColonyResources)i);

				m_Resources[i].SetActive(res);
				if (res)
				{
					++_nextPosition;
					m_Resources[i].transform.localPosition = m_Positions[_nextPosition];
				}
			}

			RefreshPosition();
		}

		//--------------------------------------------------------------------------

		public void RefreshPosition()
		{
			// The panel's y is the parent's y plus its height plus TOP_GAP, so a unit 3 high at
			// y=0 puts the panel at y=5.
			transform.localPosition = new Vector3(
				m_Parent.m_Position.x,
				m_Parent.m_Position.y + m_Parent.m_Height + TOP_GAP,
				m_Parent.m_Position.z
			);
		}

		/// <summary>
		/// Hiding also stops the camera-facing updates in Update.
		/// </summary>
		public void SetVisible(bool visible)
		{
			m_Visible = visible;
			m_MainCanvas.SetActive(visible);
		}
	}
}
