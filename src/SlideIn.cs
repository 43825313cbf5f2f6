/*
 * Moves an object into its local position from startOffset away along Vector3x.Hermite over length
 * unscaled seconds, then destroys itself; OnDisable sets the exact rest position. The helpers fill
 * in length and offset before Start reads them.
 */
using UnityEngine;
using System.Collections;

public class SlideIn : MonoBehaviour {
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
			Vector3 newPos = Vector3x.Hermite(targetPos, startPosition, timer / length);
			transform.localPosition = newPos;
			
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		Destroy(this);
    }
	
	public static SlideIn SlideInTransform(Transform trans, float l, Vector3 off){
		if(!trans.gameObject.activeInHierarchy){
			return null;
		}
		
		SlideIn si = Utilityx.ReplaceComponent<SlideIn>(trans.gameObject);
		si.length = l;
		si.startOffset = off;
		return si;
	}
	
	public static void SlideInChildren(Transform trans, float length, Vector3 startOffset, float offset){
		int idx = 0;
		 
		 foreach (Transform child in trans) {
			if(!child.gameObject.activeInHierarchy) continue;
			SlideIn si = Utilityx.ReplaceComponent<SlideIn>(child.gameObject);
			// The k-th active child, counting from 0, runs for length + k × offset, so later
			// children arrive later.
			si.length = length + idx * offset;
			si.startOffset = startOffset;
			idx++;
        }
	}
	
}
