using UnityEngine;

/// <summary>
/// Shakes the camera it sits on by a turn that dies away. The turn is taken off again before the
/// next one is put on, so whatever else moves the camera is left alone.
/// </summary>
public class CameraShake : MonoBehaviour {
	float magnitude;
	float quellRate = 4;
	float noiseSpeed = 50;
	Vector3 angularRange = new Vector3(2,2,2);
	Quaternion appliedOffset = Quaternion.identity;
	
	/// <summary>
	/// Adds to the shake under way; 1.5 is a dunk's shake.
	/// </summary>
	public void Add(float amount){
		magnitude += amount;
	}
	
	void OnDisable(){
		transform.localRotation = transform.localRotation * Quaternion.Inverse(appliedOffset);
		appliedOffset = Quaternion.identity;
	}
	
	void LateUpdate(){
		// Easing toward -0.1 rather than 0 lets the shake reach zero in finite time.
		magnitude = Mathf.Max(0f, Mathf.Lerp(magnitude, -0.1f, Time.deltaTime * quellRate));
		
		Vector3 noise = SmoothRandom.GetVector3(noiseSpeed) - new Vector3(0.5f,0.5f,0.5f);
		Quaternion offset = Quaternion.Euler(Vector3.Scale(noise, angularRange * 2 * magnitude));
		
		transform.localRotation = transform.localRotation * Quaternion.Inverse(appliedOffset) * offset;
		appliedOffset = offset;
	}
}
