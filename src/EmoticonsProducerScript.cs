/*
 * Destroys each game object in its private list when CloseAnimation is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class EmoticonsProducerScript : MonoBehaviour
{
    public GameObject emoticonsGO;
    public void CloseAnimation()
    {
        foreach (GameObject gO in emoticonsGOList)
        {
            Destroy(gO);
        }
    }
    private List<GameObject> emoticonsGOList = new List<GameObject>();
}
