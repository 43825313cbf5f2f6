/*
 * Plays a short versus intro. It pans the camera between the first two cameraTransforms over three
 * seconds, then loads the Game scene, or loads it sooner as soon as any tap or key press arrives.
 */
using UnityEngine;
using System.Collections;

public class VSManager : MonoBehaviour
{
	public Transform[] cameraTransforms;
	
	void Start()
	{
		GameCamera.i.SetFOV(45f);

		StartCoroutine(PanCameraHelper());
		StartCoroutine(InputHelper());
	}
	
	IEnumerator PanCameraHelper() 
	{
		Fader.i.Show();
		CameraUtilities.PanCamera(cameraTransforms[0], cameraTransforms[1], 3f, false, Vector3InterpolationFunction.Lerp);
		yield return new WaitForSeconds(3.0f);
		Application.LoadLevel("Game");
	}
	
	IEnumerator InputHelper()
	{
		while (true)
		{
			if (Inputx.InputDown() || Input.anyKeyDown)
				Application.LoadLevel("Game");		
			
			yield return null;
		}
	}

	//This function exists just so we can call it in an animation event
	public static void ShowScene()
	{
	}
}
