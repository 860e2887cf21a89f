/*
 * Shows three bars by scaling each transform's local x by its value, so 1 is full length and 0.5
 * is half.
 */
using UnityEngine;

public class LevelReachnessUtil : MonoBehaviour
{
    public float height;
    public Transform joyTransform;
    public Transform pollutionTransform;
    public Transform healthTransform;

    public void InitialiseLevelReachnessUI(float joy, float pollution, float health, bool showPollution)
    {
        joyTransform.localScale = new Vector3(joy,1,1);
        // The pollution bar is shown only when showPollution is true; its scale is set either way.
        pollutionTransform.gameObject.SetActive(showPollution);
        pollutionTransform.localScale = new Vector3(pollution, 1, 1);
        healthTransform.localScale = new Vector3(health, 1, 1);
        // The panel is activated only after all three scales are set.
        gameObject.SetActive(true);
    }
}
