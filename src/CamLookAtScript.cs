/*
 * Turns the object every frame so it faces along the main camera's view direction.
 */
using UnityEngine;

public class CamLookAtScript : MonoBehaviour
{
    void Update()
    {
        transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward,
            Camera.main.transform.rotation * Vector2.up);
    }
}
