/*
 * Holds inspector references to a BuildingFXUnit and a loading root object.
 */
using UnityEngine;

public class LoadingNode : MonoBehaviour
{
	public BuildingFXUnit buildingFXUnit;
	public GameObject loadingRoot;
}
