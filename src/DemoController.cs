/*
 * Shows or hides the license object on Awake, following m_ShowKeySystem.
 */
using UnityEngine;

public class DemoController : MonoBehaviour
{
    public GameObject m_LicenseControler;
    public bool m_ShowKeySystem;

    void Awake()
    {
        m_LicenseControler.SetActive(m_ShowKeySystem);
    }
}
