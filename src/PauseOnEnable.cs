/*
 * Stops scaled time while enabled and sets the time scale back to 1 when disabled.
 */
using UnityEngine;

public class PauseOnEnable : MonoBehaviour
{
	private void OnEnable()
	{
		Time.timeScale = 0;
	}
	private void OnDisable()
	{
		Time.timeScale = 1;
	}
}
