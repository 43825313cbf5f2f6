/*
 * Moves an object from its local position to that position plus endOffset along Vector3x.Hermite
 * over length unscaled seconds, then destroys itself.
 */
using UnityEngine;
using System.Collections;

public class SlideOut : MonoBehaviour {
	Vector3 startPosition;
	public float length = 1;
	public Vector3 endOffset = new Vector3(0,1,0);
	
	void OnEnable(){
		startPosition = transform.localPosition;
	}
	
	void OnDisable(){
		transform.localPosition = startPosition;
	}
		
	IEnumerator Start() {
		float timer = 0;
		
		Vector3 targetPos = startPosition + endOffset;
		
		while(timer < length){
			Vector3 newPos = Vector3x.Hermite(startPosition, targetPos, timer / length);
			transform.localPosition = newPos;
			
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		// Destroying the component runs OnDisable, which returns the object to startPosition once
		// the slide ends.
		Destroy(this);
    }
	
	public static SlideOut SlideOutTransform(Transform trans, float l, Vector3 off){
		if(!trans.gameObject.activeInHierarchy){
			return null;
		}
		
		SlideOut so = Utilityx.ReplaceComponent<SlideOut>(trans.gameObject);
		so.length = l;
		so.endOffset = off;
		return so;
	}
	
	public static void SlideOutChildren(Transform trans, float length, Vector3 endOffset, float offset){
		int idx = 0;
		 
		 foreach (Transform child in trans) {
			if(!child.gameObject.activeInHierarchy) continue;
			SlideOut so = Utilityx.ReplaceComponent<SlideOut>(child.gameObject);
			// The k-th active child, counting from 0, gets length + k × offset, so later children
			// move more slowly.
			so.length = length + idx * offset;
			so.endOffset = endOffset;
			idx++;
        }
	}
	
}
