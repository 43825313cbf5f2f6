/*
 * Slides in from startOffset to the captured local position along Vector3x.Berp over length
 * seconds of scaled time, so it halts while Time.timeScale is 0, then destroys itself.
 */
using UnityEngine;
using System.Collections;

public class SlideInScreen : MonoBehaviour {
	Vector3 startPosition;
	public float length = 1;
	public Vector3 startOffset = new Vector3(0,1,0);
	
	void OnEnable(){
		startPosition = transform.localPosition;
	}
	
	void OnDisable(){
		transform.localPosition = startPosition;
	}
	
	IEnumerator Start() {
		float timer = 0;
		
		Vector3 targetPos = startPosition + startOffset;
		
		while(timer < length){
			Vector3 newPos = Vector3x.Berp(targetPos, startPosition, timer / length);
			transform.localPosition = newPos;
			
			timer += Time.deltaTime;
			yield return null;
		}
		
		Destroy(this);
    }
}
