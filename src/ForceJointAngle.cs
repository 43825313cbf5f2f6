/*
 * Pulls a resting rigidbody back toward its starting local z rotation whenever it sleeps more than
 * 0.06 degrees away from it.
 */
using UnityEngine;

public class ForceJointAngle : MonoBehaviour {

	Quaternion startRot;
	Rigidbody jointRB;

	float threshold = 0.06f;
	
	void Awake() {
		startRot = transform.localRotation;
		jointRB = gameObject.GetComponent<Rigidbody>();	
	}
		
	void FixedUpdate() {		
		if (jointRB.IsSleeping()) {
			if (transform.localRotation.eulerAngles.z > startRot.eulerAngles.z + threshold || transform.localRotation.eulerAngles.z < startRot.eulerAngles.z - threshold) {
				// Each physics step closes 30% of the remaining gap, so the rotation eases back
				// instead of snapping.
				transform.localRotation = Quaternion.Slerp(transform.localRotation, startRot, 0.3f);
						
			}		
		}
	}
}
