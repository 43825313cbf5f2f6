/*
 * Turns an object into its local rotation from startOffset Euler degrees away over length unscaled
 * seconds, then destroys itself; that destroy runs OnDisable, which sets the exact starting
 * rotation. The static helpers set the fields after adding the component, before Start reads them.
 */
using UnityEngine;
using System.Collections;

public class RotateIn : MonoBehaviour {
	Quaternion startRotation;
	public float length = 1;
	public Vector3 startOffset = new Vector3(0,0,90);
	
	void OnEnable(){
		startRotation = transform.localRotation;
	}
	
	void OnDisable(){
		transform.localRotation = startRotation;
	}
		
	IEnumerator Start() {
		float timer = 0;
		
		Quaternion targetRotation = startRotation * Quaternion.Euler(startOffset.x, startOffset.y, startOffset.z);
		
		while(timer < length){
			Quaternion newRotation = Quaternion.Slerp(targetRotation, startRotation, timer / length);
			transform.localRotation = newRotation;
			
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		Destroy(this);
    }
	
	public static RotateIn RotateInTransform(Transform trans, float l, Vector3 so){
		if(!trans.gameObject.activeInHierarchy){
			return null;
		}
		
		RotateIn ro = Utilityx.ReplaceComponent<RotateIn>(trans.gameObject);
		ro.length = l;
		ro.startOffset = so;
		return ro;
	}
	
	public static void RotateInChildren(Transform trans, float length, Vector3 startOffset, float offset){
		int idx = 0;
		 
		 foreach (Transform child in trans) {
			if(!child.gameObject.activeInHierarchy) continue;
			RotateIn ro = Utilityx.ReplaceComponent<RotateIn>(child.gameObject);
			// Each active child gets a longer duration, not a delay: with length 0.5 and offset
			// 0.1 the third active child takes 0.7 s. Inactive children are skipped without using
			// an index.
			ro.length = length + idx * offset;
			ro.startOffset = startOffset;
			idx++;
        }
	} 
}
