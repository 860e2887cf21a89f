/*
 * Shows action and status icons above a building and sends icon clicks back to it. Each frame,
 * Update shows a loading icon while the building is adding or removing a floor or levelling up;
 * otherwise it sets the add-floor and level-up icons from the building's flags. It then hides the
 * background when no icon is active, or lifts iconRoot two units above the building's height.
 */
using LorroVel.nStations.Controllers;
using LorroVel.nStations.GUI;
using static LorroVel.nStations.Persons.Human;
using LorroVel.nStations.Units;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IconsNode : MonoBehaviour
{
    public BuildingFXUnit buildingFXUnit;

    public GameObject workersAvailable;
    public GameObject levelUp;
    public GameObject addFloor;
    public GameObject adminLevelLow;
    public GameObject sickPeople;
    public GameObject jobAvailable;

    public GameObject workerMissing;
    public GameObject preSchoolStudentMissing;
    public GameObject elementarySchoolStudentMissing;
    public GameObject highSchoolStudentMissing;
    public GameObject universityStudentMissing;
    public GameObject peopleStarving;
    public GameObject unattendedCommerce;
    public GameObject commerceFullCapacity;

    public GameObject loadingIcon;

    public Image bg;

    public Transform iconRoot;

    /// <summary>
    /// Checks only iconRoot's direct children and their own active flags; with no children it
    /// returns true.
    /// </summary>
    public bool IsAllDisabled()
    {
        bool allDisabled = true;

        for (int i = 0; i < iconRoot.childCount; i++)
        {
            if (iconRoot.GetChild(i).gameObject.activeSelf == true)
            {
                allDisabled = false;
                break;
            }
        }

        return allDisabled;
    }

    /// <summary>
    /// Deactivating the root hides every icon at once while each icon keeps its own flag.
    /// </summary>
    public void DisableAllIcons()
    {
        iconRoot.gameObject.SetActive(false);
    }

    public void EnableIcons()
    {
        iconRoot.gameObject.SetActive(true);
    }

    void Update()
    {
        // Without an owner building, all icons keep their current state.
        if (buildingFXUnit.ownerBuilding == null)
            return;

        if(buildingFXUnit.ownerBuilding.m_CurrentState == BaseUnit.UnitStates.AddingFloor ||
            buildingFXUnit.ownerBuilding.m_CurrentState == BaseUnit.UnitStates.RemovingFloor ||
            buildingFXUnit.ownerBuilding.m_CurrentState == BaseUnit.UnitStates.LevelUping ||
            buildingFXUnit.ownerBuilding.m_CurrentState == BaseUnit.UnitStates.LevelUping)
        {
            Debug.Log("LOADING ON");
            loadingIcon.SetActive(true);
        }
        else
        {
            loadingIcon.SetActive(false);
        }   

        if (buildingFXUnit.ownerBuilding.m_CurrentState == BaseUnit.UnitStates.AddingFloor ||
            buildingFXUnit.ownerBuilding.m_CurrentState == BaseUnit.UnitStates.RemovingFloor ||
            buildingFXUnit.ownerBuilding.m_CurrentState == BaseUnit.UnitStates.LevelUping ||
            buildingFXUnit.ownerBuilding.m_CurrentState == BaseUnit.UnitStates.LevelUping)
        {
            Debug.Log("LOADING ON");
        }
        else
        { 
            // During a floor or level change these two icons are not updated, so they keep their
            // last state.
            if (buildingFXUnit.ownerBuilding.canAddFloor)
            {
                addFloor.SetActive(true);
            }
            else
            {
                addFloor.SetActive(false);
            }
            
            if (buildingFXUnit.ownerBuilding.canLevelUp)
            {
                levelUp.SetActive(true);
            }
            else
            {
                levelUp.SetActive(false);
            }
        }

        if (IsAllDisabled())
        {
            bg.enabled = false;
        }
        else
        {
            bg.enabled = true;
            // A building height of 10 puts the icons at y 12; x and z stay the same.
            iconRoot.position = new Vector3(iconRoot.position.x, buildingFXUnit.ownerBuilding.m_Height + 2, iconRoot.position.z);
        }
    }


    public void LevelUp()
    {
        buildingFXUnit.ownerBuilding.LevelUp(buildingFXUnit.m_GameManager);
    }

    public void AddFloor()
    {
        // The direct cast throws InvalidCastException unless the owner building is a
        // MultiFloorUnit.
        var multiFloorUnit = (MultiFloorUnit)(buildingFXUnit.ownerBuilding);
        multiFloorUnit.AddFloor(buildingFXUnit.m_GameManager);
    }
}
