using UnityEngine;
using System.Collections;

public class BerpOut : MonoBehaviour {
	Vector3 startScaleVec;
	public float length = 1;
	public float endScale = 1.5f;
	
	/// <summary>
	/// Removing the component puts the resting scale back, so it is meant to outlast a fade that
	/// hides the object.
	/// </summary>
	void OnEnable(){
		startScaleVec = transform.localScale;
	}
	
	void OnDisable(){
		transform.localScale = startScaleVec;
	}
	
	IEnumerator Start() {
		float timer = 0;
		
		// endScale is a factor of the resting scale; Berp overshoots it and settles, on unscaled
		// time.
		while(timer < length){
			transform.localScale = Vector3x.Berp(startScaleVec, startScaleVec * endScale, timer / length);
			
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		Destroy(this);
	}
	
	public static BerpOut BerpOutTransform(Transform trans, float l, float endScale){
		if(!trans.gameObject.activeInHierarchy){
			return null;
		}
		
		BerpOut running = trans.GetComponent<BerpOut>();
		if(running) trans.localScale = running.startScaleVec;
		
		BerpOut bo = Utilityx.ReplaceComponent<BerpOut>(trans.gameObject);
		bo.length = l;
		bo.endScale = endScale;
		return bo;
	}
}
