/*
 * Rocks the object about a world-space axis by an angle from Mathfx.PingPong between −maxAngle and
 * maxAngle, driven by scaled level time × speed.
 */
using UnityEngine;

public class Jitter : MonoBehaviour {
	Quaternion startRotation;
	
	public float speed = 10f;
	public float maxAngle = 5;
	public Vector3 axis = Vector3.forward;

	void Start(){
		startRotation = transform.rotation;
	}

	void Update () {
		// Rebuilt from startRotation each frame, so no error builds up.
		transform.rotation = Quaternion.AngleAxis(Mathfx.PingPong(-maxAngle, maxAngle, Time.timeSinceLevelLoad * speed), axis) * startRotation;
	}
}
