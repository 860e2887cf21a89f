/*
 * Holds the name of a highlight layer and references to the scene light and two highlight lights.
 */
using UnityEngine;

public class HighLightScript : MonoBehaviour
{
    public const string highLightLayer = "HighLightLayer";
    public Light sceneLight;
    public Light highLighter;
    public Light highLightGround;


    public void SetHighLighter()
    {
    }

    public void SetSceneLight()
    {
    }
}
