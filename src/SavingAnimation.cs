/*
 * Shows a saving panel while animated and locks the save, main menu and preferences buttons; on
 * the switch back it unlocks them and closes the game menu panel. While animated, Update spins a
 * disc and bounces an arrow between its start height and m_ArrowFreq units below it.
 */
using UnityEngine;
using LorroVel.nStations.GUI;
using UnityEngine.UI;

public class SavingAnimation : MonoBehaviour
{
    public GameMenu gamemenu;

     public Button saveBtn;
    public Button mainMenuBtn;
    public Button prefBtn;

    public GameObject m_Disc;
	public GameObject m_Arrow;
    public GameObject m_Panel;

	public float m_DiscSpeed = 1.0f;
	public float m_ArrowSpeed = 2.5f;
	public float m_ArrowFreq = 5.0f;
	float m_ArrowSignal = -1.0f;
	float m_StartY;
	float m_EndY;

    public bool m_Animated;

    public void Animate(bool doIt)
    {
        // Repeat calls with the same state do nothing, so the menu panel closes only on a change
        // from true to false.
        if (doIt == m_Animated) return;
        m_Animated = doIt;
        m_Panel.SetActive(m_Animated);


        if (doIt)
        {
            saveBtn.interactable = false;
            mainMenuBtn.interactable = false;
            prefBtn.interactable = false;
        }
        else
        {
            saveBtn.interactable = true;
            mainMenuBtn.interactable = true;
            prefBtn.interactable = true;
            gamemenu.CloseMenuPanel();
        }
    }
    private void Awake()
    {
        // The panel's initial visibility follows the serialized m_Animated value.
        m_Panel.SetActive(m_Animated);
    }
    private void Start()
	{
        // Both bounds come from the arrow's world height at Start.
        m_StartY = m_Arrow.transform.position.y;
        m_EndY = m_StartY - m_ArrowFreq;
	}

	void Update()
	{
        if (!m_Animated) return;
        // Rotate the disc

        float discAngle = m_DiscSpeed * 360.0f * Time.deltaTime;
		if (discAngle > 360.0f)
		{
			discAngle -= 360.0f;
		}
		m_Disc.transform.Rotate(0.0f, 0.0f, -discAngle);

        // Move the arrow

        float arrowY = m_Arrow.transform.position.y + (m_ArrowSignal * m_ArrowFreq * m_ArrowSpeed * Time.deltaTime);
		// An overshoot is reflected: a step that lands 0.3 below m_EndY puts the arrow 0.3 above
		// it and turns it upward, and the same applies at the top bound.
		if (m_ArrowSignal < 0.0f)
		{
			if (arrowY < m_EndY)
			{
				float diff = Mathf.Abs(arrowY - m_EndY);
				arrowY = m_EndY + diff;
				m_ArrowSignal = 1.0f;
			}
		}
		else
		{
			if (arrowY > m_StartY)
			{
				float diff = Mathf.Abs(arrowY - m_StartY);
				arrowY = m_StartY - diff;
				m_ArrowSignal = -1.0f;
			}
		}
		m_Arrow.transform.position = new Vector3(m_Arrow.transform.position.x, arrowY, m_Arrow.transform.position.z);
    }
}
