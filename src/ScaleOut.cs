/*
 * Shrinks or grows an object toward endScale times its local scale over length scaled seconds on
 * the flagged axes, then destroys itself. OnDisable also runs on that destroy and puts the
 * original scale back. The helpers set fields before Start runs.
 */
using UnityEngine;
using System.Collections;

public class ScaleOut : MonoBehaviour {
	public float endScale = 0;
	Vector3 startScaleVec;
	public float length = 1;
	public bool scaleX = true;
	public bool scaleY = true;
	public bool scaleZ = true;
	
	void OnEnable(){
		startScaleVec = transform.localScale;
	}
	
	void OnDisable(){
		transform.localScale = startScaleVec;
	}
		
	IEnumerator Start() {
		float timer = 0.0f;
		
		while(timer < length){
			Vector3 scaleVec = Vector3.Lerp(startScaleVec, startScaleVec * endScale, timer / length);
			transform.localScale = new Vector3(scaleX ? scaleVec.x : startScaleVec.x, scaleY ? scaleVec.y : startScaleVec.y, scaleZ ? scaleVec.z : startScaleVec.z);
			// Scaled time: the animation halts while Time.timeScale is 0.
			timer += Time.deltaTime;
			yield return null;
		}
		
		Destroy(this);
    }
	
	public static ScaleOut ScaleOutTransform(Transform trans, float l, float endScale){
		if(!trans.gameObject.activeInHierarchy){
			return null;
		}
		
		ScaleOut so = Utilityx.ReplaceComponent<ScaleOut>(trans.gameObject);
		so.length = l;
		so.endScale = endScale;
		return so;
	}
	
	public static void ScaleOutChildren(Transform trans, float length, float endScale, float offset){
		int idx = 0;
		 
		 foreach (Transform child in trans) {
			if(!child.gameObject.activeInHierarchy) continue;
			ScaleOut so = Utilityx.ReplaceComponent<ScaleOut>(child.gameObject);
			// The k-th active child, counting from 0, gets length + k × offset.
			so.length = length + idx * offset;
			so.endScale = endScale;
			idx++;
        }
	}
	
	public static void ReverseScaleOutChildren(Transform trans, float length, float endScale, float offset){
		// Counts down, so the last active child gets the base length: with three active children,
		// length 1 and offset 0.2, they get 1.4, 1.2 and 1.0.
		int idx = Utilityx.ActiveChildCount(trans) - 1;
		 
		 foreach (Transform child in trans) {
			if(!child.gameObject.activeInHierarchy) continue;
			ScaleOut so = Utilityx.ReplaceComponent<ScaleOut>(child.gameObject);
			so.length = length + idx * offset;
			so.endScale = endScale;
			idx--;
        }
    }
}
