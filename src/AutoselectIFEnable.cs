/*
 * Focuses an input field each time this object is enabled, waiting one frame first, and drops
 * focus on disable. The coroutine is started by name so that StopCoroutine with the same string
 * can cancel it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AutoselectIFEnable : MonoBehaviour
{
    public InputField iF;
    void OnEnable()
    {
        Debug.Log("ActivateInputField");
        StartCoroutine("SelectInputField");
    }
    IEnumerator SelectInputField()
    {
        // Skip 1 frame because we can't immediately Activate this Input Field
        yield return null;
        iF.ActivateInputField();
        iF.Select();
    }
    void OnDisable()
    {
        StopCoroutine("SelectInputField");
        iF.DeactivateInputField();
    }
}
