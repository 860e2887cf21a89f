/*
 * An empty MonoBehaviour that declares no fields, methods or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingManager : MonoBehaviour
{
    
}
