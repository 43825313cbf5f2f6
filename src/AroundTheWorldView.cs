/*
 * Moves a camera rig for shooting from court spots: Start gathers the children of the court's
 * Hotspots view and places the rig at the first one, UpdateCameraView snaps it to the main
 * player's behind view, and UpdateViewHelper turns it toward the target rim, holds, then jumps it
 * to a chosen spot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AroundTheWorldView : SingletonScript<AroundTheWorldView>
{
	List<Transform> spots;
	Transform  currentSpotTransform;
	
	void Start()
	{
		spots = new List<Transform>();
		
		Transform spotContainer = Court.current.CameraView("Hotspots");
		
		// Children are added in hierarchy order, which fixes the spot numbers; an empty container
		// fails at spots[0].
		foreach(Transform t in spotContainer)
		{
			spots.Add(t);
		}
		
		currentSpotTransform = spots[0];
		
		transform.position = currentSpotTransform.position;
		transform.rotation = currentSpotTransform.rotation;
	}
	
	// Moves and rotates camera to the view behind the main player
	public void UpdateCameraView(int spotNum)
	{
		transform.position = Utilityx.FindTransform(SingletonScript<PlayerManager>.i.MainPlayer.transform, "behind view").position;
		transform.rotation = Utilityx.FindTransform(SingletonScript<PlayerManager>.i.MainPlayer.transform, "behind view").rotation;
	}
	
	IEnumerator UpdateViewHelper(int spotNum)
	{
		// The field of view narrows toward 20 over 0.6 seconds while a stronger, shorter sway
		// plays through the turn.
		CameraUtilities.ZoomCamera(Camera.main.fieldOfView, 20f, 0.6f, InterpolationFunction.Hermite);
		
		SingletonScript<GameCamera>.i.CameraSway.Stop();
		
		SingletonScript<GameCamera>.i.CameraSway.maxAngleOffset = 3.0f;
		SingletonScript<GameCamera>.i.CameraSway.swayLength = 1.0f;
		
		SingletonScript<GameCamera>.i.CameraSway.Begin();
		
		float timer = 0.0f;
		float length = 1.0f;
		
		Quaternion startRot = transform.rotation;
		Quaternion lookRot  = Quaternion.LookRotation(SingletonScript<PlayerManager>.i.MainPlayer.TargetBasket.RimCenterPosition() - transform.position);
		
		while ( timer < length )
		{
			// The blend factor is Mathfx.Hermite of timer / length, which runs from 0 toward 1
			// over one second.
			transform.rotation = Quaternion.Slerp(startRot, lookRot, Mathfx.Hermite(0,1,timer / length));
			
			timer += Time.deltaTime;
			
			yield return null;
		}
		
		yield return new WaitForSeconds(1.0f);
		
		SingletonScript<GameCamera>.i.CameraSway.Stop();	
		
		// After the one second hold, sway and field of view return to calmer values and the rig
		// jumps to spots[spotNum], which must be a valid index.
		SingletonScript<GameCamera>.i.CameraSway.maxAngleOffset = 1;
		SingletonScript<GameCamera>.i.CameraSway.swayLength     = 2.0f;
		
		SingletonScript<GameCamera>.i.CameraSway.Begin();

		Camera.main.fieldOfView = 45f;
		
		currentSpotTransform = spots[spotNum];
		
		Vector3    newPosition = currentSpotTransform.position;
		Quaternion newRotation = currentSpotTransform.rotation;
		
		transform.position     = newPosition;
		transform.rotation     = newRotation;
	}
}
