/*
 * While enabled, eases the local yaw toward an angle taken from the device's sideways
 * acceleration. Disabling stops the coroutine and resets the rotation. The tilting flag keeps a
 * second enable from starting a second loop.
 */
using UnityEngine;
using System.Collections;

public class CameraAcceleratedTilt : MonoBehaviour
{
	public float maxTilt = 6.0f;
	private bool tilting = false;

	void OnEnable()
	{
		if(tilting)
		{
			return;
		}

		StartCoroutine(TiltHelper() );
	}

	void OnDisable()
	{
		if( !tilting )
		{
			return;
		}

		StopAllCoroutines();
		transform.localRotation = Quaternion.identity;
		tilting = false;
	}

	IEnumerator TiltHelper()
	{
		tilting = true;

		while(true)
		{

			// InverseLerp clamps, so an input of -1 or below gives -maxTilt and 1 or above gives
			// maxTilt. With the default 6, an input of 0.5 gives 3 degrees.
			Quaternion newRot = Quaternion.Euler(0.0f, Mathf.Lerp(-maxTilt, maxTilt, Mathf.InverseLerp(-1.0f, 1.0f, Input.acceleration.x)), 0.0f);
			// Each frame moves only part of the way to the target, which smooths out jitter in the
			// sensor.
			transform.localRotation = Quaternion.Slerp(transform.localRotation, newRot, Time.deltaTime * 3.0f);
			yield return null;
		}
	}

}
