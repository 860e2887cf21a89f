/*
 * Applies the shared body font, size and colour from GUIDefs to this object's Text once in Awake;
 * later GUIDefs changes are not picked up.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorroVel.nStations.GUI
{
    [RequireComponent(typeof(Text))]
    public class BodyTextSettings : MonoBehaviour
    {

        void Awake()
        {
            Text t = GetComponent<Text>();
            t.font = GUIDefs.m_BodyTextFont;
            t.fontSize = GUIDefs.m_BodyTextFontSize;
            t.color = GUIDefs.m_BodyTextFontColor;
        }
    }
}
