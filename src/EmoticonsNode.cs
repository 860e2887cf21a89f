/*
 * While active, spawns one emoticon under this node every timePerGeneration seconds and gives it
 * the owner building's current happiness icon; BuildingFXUnit turns the node on and off.
 */
using LorroVel.nStations.GUI;
using UnityEngine;

public class EmoticonsNode : MonoBehaviour
{
    public BuildingFXUnit buildingHUDUnit;
    public GameObject emoticonPrefab;

    public float timePerGeneration = 1f;
    private float tempTime;

    public void Update() 
    {
        tempTime += Time.deltaTime;
        if (tempTime >= timePerGeneration)
        {
            // Resetting to zero drops any time beyond the interval, so long frames do not spawn
            // extra emoticons.
            tempTime = 0;
            var emoticon = GameObject.Instantiate(emoticonPrefab, transform, false);
            emoticon.GetComponent<SpriteRenderer>().sprite = buildingHUDUnit.ownerBuilding.GetHappinessIcon();
        }
    }
}
