/*
 * Keeps this camera's field of view equal to the main camera's, checked each frame after Update.
 * The main camera is looked up only once, in Awake.
 */
using UnityEngine;

public class MirrorFieldOfView : MonoBehaviour {
	
	Camera connectedCamera;
	Camera mainCamera;
	
	private void Awake()
	{
		connectedCamera = GetComponent<Camera>();
		mainCamera = Camera.main;
	}
	
	private void LateUpdate()
	{
		if(connectedCamera.fieldOfView != mainCamera.fieldOfView)
			connectedCamera.fieldOfView = mainCamera.fieldOfView;
	}
}
