/*
 * Keeps the object turning while it is enabled, using a coroutine timed with unscaled delta time,
 * so it still turns when the time scale is 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PermaRotate : MonoBehaviour
{
	public float rotateSpeed;
	public int rotationID;

	private void OnEnable()
	{
		// Stopping first ensures only one copy of the loop runs.
		StopCoroutine("UpdateProxy");
		StartCoroutine("UpdateProxy");
	}
	private void OnDisable()
	{
		StopCoroutine("UpdateProxy");
	}

	IEnumerator UpdateProxy()
	{
		while(true)
		{
			// A rotationID of 0 turns the object about z, 1 about y, and any other value about x,
			// at rotateSpeed degrees per second.
			if(rotationID == 0)
				transform.Rotate(Vector3.forward, Time.unscaledDeltaTime * rotateSpeed);
			else if(rotationID == 1)
				transform.Rotate(Vector3.up, Time.unscaledDeltaTime * rotateSpeed);
			else
				transform.Rotate(Vector3.right, Time.unscaledDeltaTime * rotateSpeed);

			yield return null;
		}


	}
}
