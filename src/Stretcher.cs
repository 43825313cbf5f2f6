using UnityEngine;
using System.Collections;

public class Stretcher : MonoBehaviour {
	Vector3 startScaleVec;
	public float startWidth = 1.15f;
	public float length = 1;
	
	void OnEnable(){
		startScaleVec = transform.localScale;
	}
	
	void OnDisable(){
		transform.localScale = startScaleVec;
	}
	
	IEnumerator Start() {
		float timer = 0;
		
		// Starts startWidth times as wide and springs back to its resting width, on unscaled time.
		while(timer < length){
			float width = Mathfx.Berp(startWidth, 1f, timer / length);
			transform.localScale = new Vector3(startScaleVec.x * width, startScaleVec.y, startScaleVec.z);
			
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		Destroy(this);
	}
}
