using UnityEngine;

/// <summary>
/// Turns the camera it sits on slowly to and fro, easing toward a new random angle every
/// swayLength seconds. The turn is taken off again before the next one is put on, so whatever
/// else moves the camera is left alone.
/// </summary>
public class CameraSway : MonoBehaviour {
	public float maxAngleOffset = 1;
	public float swayLength = 2;
	
	bool swaying;
	float timer;
	Vector3 fromAngles;
	Vector3 toAngles;
	Vector3 angles;
	Quaternion appliedOffset = Quaternion.identity;
	
	/// <summary>
	/// Starts from the angle the camera is at now, so a restart does not jump.
	/// </summary>
	public void Begin(){
		swaying = true;
		timer = 0;
		fromAngles = angles;
		toAngles = RandomAngles();
	}
	
	/// <summary>
	/// The camera goes straight back to its unswayed angle.
	/// </summary>
	public void Stop(){
		swaying = false;
		angles = Vector3.zero;
	}
	
	void OnDisable(){
		transform.localRotation = transform.localRotation * Quaternion.Inverse(appliedOffset);
		appliedOffset = Quaternion.identity;
	}
	
	void LateUpdate(){
		if(swaying){
			timer += Time.deltaTime;
			if(timer >= swayLength){
				timer = 0;
				fromAngles = toAngles;
				toAngles = RandomAngles();
			}
			angles = Vector3x.Hermite(fromAngles, toAngles, timer / swayLength);
		}
		
		Quaternion offset = Quaternion.Euler(angles);
		transform.localRotation = transform.localRotation * Quaternion.Inverse(appliedOffset) * offset;
		appliedOffset = offset;
	}
	
	Vector3 RandomAngles(){
		return new Vector3(Random.Range(-maxAngleOffset, maxAngleOffset), Random.Range(-maxAngleOffset, maxAngleOffset), 0);
	}
}
