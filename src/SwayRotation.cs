/*
 * Rocks the object around its local z axis by up to maxAngle degrees, following a sine of level
 * time times speed.
 */
using UnityEngine;

public class SwayRotation : MonoBehaviour {
	public float speed = 1;
	
	public float maxAngle = 10;
	
	Vector3 eulerAngles;
	
	void OnEnable() {
		// The base rotation is re-captured on every enable, so the sway restarts from whatever
		// rotation the object has at that moment.
		eulerAngles = transform.localRotation.eulerAngles;
	}
	
	void Update () {
		// For example, with speed 1 and maxAngle 10, z swings ±10 degrees over a cycle of about
		// 6.28 s.
		transform.localRotation = Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z + Mathf.Sin(Time.timeSinceLevelLoad*speed)*maxAngle);	
	}
}
