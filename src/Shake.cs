/*
 * Shakes the local rotation with smooth noise whose strength decays from startShakeAmount. Once it
 * reaches zero the component destroys itself, and OnDisable restores the original rotation.
 */
using UnityEngine;

public class Shake : MonoBehaviour {
	Quaternion startLocalRotation;
	public float startShakeAmount;
	float magnitude;
	float quellRate = 4;
	float noiseSpeed = 5;
	Vector3 angularRange = new Vector3(5,5,5);
	
	void OnDisable(){
		transform.localRotation = startLocalRotation;
	}

	void Start () {
		startLocalRotation = transform.localRotation;
		magnitude += startShakeAmount;
	}
	
	void LateUpdate(){
		// Easing toward −0.1 instead of 0 makes magnitude actually cross zero and end the shake:
		// magnitude 1, dt 0.02 and quellRate 4 give 1 − 1.1 × 0.08 = 0.912.
		magnitude = Mathf.Lerp(magnitude, -0.1f, Time.deltaTime * quellRate);
		if(magnitude < 0){
			magnitude = 0;
			Destroy(this);
		}
		Vector3 rawNoise = SmoothRandom.GetVector3(noiseSpeed);
		// Shifted by −0.5, then scaled by 10 × magnitude degrees per axis, so a raw 0.75 at
		// magnitude 1 becomes 2.5°.
		rawNoise -= new Vector3(0.5f,0.5f,0.5f);
		Vector3 noise = Vector3.Scale(rawNoise, angularRange * 2 * magnitude);
		transform.localRotation = startLocalRotation;
		transform.Rotate(noise);		
	}
	
	public static void ShakeChildren(Transform trans, float startShake){
		foreach (Transform child in trans) {
			Shake sh = child.gameObject.AddComponent(typeof(Shake)) as Shake;
			sh.startShakeAmount = startShake;
		}
	}
}
