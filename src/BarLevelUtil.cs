/*
 * Drives a bar by writing the given value straight into a UI Image's fill amount, which the Image
 * keeps within 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;
public class BarLevelUtil : MonoBehaviour
{
    public Image fillImage;

    public void SetFillImage(float percent)
    {
        fillImage.fillAmount = percent;
    }
}
