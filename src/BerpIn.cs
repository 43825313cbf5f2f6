using UnityEngine;
using System.Collections;

public class BerpIn : MonoBehaviour {
	Vector3 startScaleVec;
	public float length = 1;
	public float startScale = 0.01f;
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
		float timer = 0;
		
		// Grows from startScale times the resting scale to rest, overshooting on the way, on
		// unscaled time. An axis left out keeps its resting scale.
		while(timer < length){
			Vector3 scaleVec = Vector3x.Berp(startScaleVec * startScale, startScaleVec, timer / length);
			transform.localScale = new Vector3(scaleX ? scaleVec.x : startScaleVec.x, scaleY ? scaleVec.y : startScaleVec.y, scaleZ ? scaleVec.z : startScaleVec.z);
			
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		Destroy(this);
	}
	
	public static BerpIn BerpInTransform(Transform trans, float l, float startScale){
		if(!trans.gameObject.activeInHierarchy){
			return null;
		}
		
		BerpIn bi = Replace(trans);
		bi.length = l;
		bi.startScale = startScale;
		return bi;
	}
	
	public static void BerpInChildren(Transform trans, float length, float startScale, float offset){
		int idx = 0;
		
		foreach (Transform child in trans) {
			if(!child.gameObject.activeInHierarchy) continue;
			BerpIn bi = Replace(child);
			bi.length = length + idx * offset;
			bi.startScale = startScale;
			idx++;
		}
	}
	
	/// <summary>
	/// A berp still running puts its resting scale back first, so the new one does not take a
	/// half-grown scale for the resting one.
	/// </summary>
	static BerpIn Replace(Transform trans){
		BerpIn running = trans.GetComponent<BerpIn>();
		if(running) trans.localScale = running.startScaleVec;
		return Utilityx.ReplaceComponent<BerpIn>(trans.gameObject);
	}
}
