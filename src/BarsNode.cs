/*
 * Holds the eight BarUnit bars shown above one building; BuildingFXUnit calls HideBars and then
 * switches on the bar it needs. Update resets the node's rotation every frame, and
 * ShowHappinessEmotes forwards to ResourceInfo.
 */
using LorroVel.nStations.GUI;
using UnityEngine;

public class BarsNode : MonoBehaviour
{
    public BuildingFXUnit buildingHUDUnit;

    public ResourceInfo resourceInfo;

    public BarUnit pollutionBar;
    public BarUnit joyBar;
    public BarUnit healthBar;
    public BarUnit securityBars;
    public BarUnit fireBars;
    public BarUnit foodQualityBars;
    public BarUnit commerceBars;
    public BarUnit educationBars;

    public Transform barRoot;

    void Update()
    {
        // Setting world rotation to identity each frame keeps the bars upright whatever the
        // parent's rotation is.
        transform.rotation = Quaternion.Euler(Vector3.zero);

        if (buildingHUDUnit.ownerBuilding != null)
        {

        }
    }

    /// <summary>
    /// Limits a value to 0–10, so 12 gives 10 and -3 gives 0.
    /// </summary>
    public float GetClampedScale(float yScale)
    {
        return Mathf.Clamp(yScale, 0, 10);
    }

    public void HideBars()
    {
        pollutionBar.gameObject.SetActive(false);
        joyBar.gameObject.SetActive(false);
        healthBar.gameObject.SetActive(false);
        securityBars.gameObject.SetActive(false);
        fireBars.gameObject.SetActive(false);
        foodQualityBars.gameObject.SetActive(false);
        commerceBars.gameObject.SetActive(false);
        educationBars.gameObject.SetActive(false);
    }

    public void ShowHappinessEmotes()
    {
        resourceInfo.TurnOnEmotisOverBuildings();
    }
}
