/*
 * Scales its object by its angle to the main camera, from the scale captured on enable down to
 * zero.
 */
using UnityEngine;

public class LightBurst : MonoBehaviour
{
	Vector3 startScale;
	Camera mainCamera;

	void OnEnable()
	{
		startScale = transform.localScale;
		mainCamera = Camera.main;
	}

	void LateUpdate()
	{
		float dot = Vector3.Dot(-transform.forward, mainCamera.transform.forward);
		// A dot of 0.5 or more gives scale 0, 0 or less gives 1.15, and 0.25 gives 0.575.
		float additiveFade = Mathf.InverseLerp(0.5f, 0f, dot) * 1.15f;

		transform.localScale = startScale * additiveFade;
	}
}
