/*
 * Each frame, turns the object toward the main camera only around the vertical axis, then applies
 * rotOffset on top.
 */
using UnityEngine;

public class BillboardOnY : MonoBehaviour
{
	
	public Vector3 rotOffset = Vector3.zero;

	private Camera mcamera;

	void OnEnable()
	{
		mcamera = Camera.main;
	}

	void LateUpdate()
	{
		Vector3 v = mcamera.transform.position - transform.position;
		// Keeping only the height difference and subtracting it lowers the target to the object's
		// own height. For example, a camera 5 units higher is aimed at as if it were 5 units
		// lower, so the object never tilts up or down.
		v.x = v.z = 0.0f;

		transform.LookAt(mcamera.transform.position - v);

		transform.localRotation = transform.localRotation * Quaternion.Euler(rotOffset.x, rotOffset.y, rotOffset.z);
	}
}
