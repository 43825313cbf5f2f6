/*
 * After each frame's updates, turns the object to face the main camera, then applies rotOffset as
 * Euler degrees.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
	public Vector3 rotOffset = Vector3.zero;
	
	private Camera mcamera;
	
	void OnEnable()
	{
		mcamera = Camera.main;
	}
	
	void LateUpdate()
	{
		transform.LookAt(mcamera.transform.position);
		transform.rotation = transform.rotation * Quaternion.Euler(rotOffset.x, rotOffset.y, rotOffset.z);
	}
}
