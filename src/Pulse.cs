/*
 * While enabled, loops the scale from its enabled-time size up to maxScale times it and back, each
 * half taking length/2 of unscaled time: length 1 and maxScale 1.05 give 0.5 s up to 105% and 0.5
 * s back.
 */
using System.Collections;
using UnityEngine;

public class Pulse : MonoBehaviour {
	Vector3 startScale;
	public float length = 1;
	public float maxScale = 1.05f;
	
	void OnEnable(){
		startScale = transform.localScale;
		StartCoroutine("ScaleHelper");
	}
	
	void OnDisable(){
		// Disabling a component does not stop its coroutines, so it is stopped here, and restoring
		// the scale lets the next OnEnable capture the true size.
		StopCoroutine("ScaleHelper");
		transform.localScale = startScale;
	}
	
		
	IEnumerator ScaleHelper(){
		while(true){
			float timer = 0;
			while(timer < length * 0.5f){
				float scale = Mathf.Lerp(1, maxScale, timer / (length * 0.5f));		
				transform.localScale = scale * startScale;
				
				timer += Time.unscaledDeltaTime;
				yield return null;
			}
			
			timer = 0;
			while(timer < length * 0.5f){
				float scale = Mathf.Lerp(maxScale, 1, timer / (length * 0.5f));		
				transform.localScale = scale * startScale;
				
				timer += Time.unscaledDeltaTime;
				yield return null;
			}
		}
	}		

}
