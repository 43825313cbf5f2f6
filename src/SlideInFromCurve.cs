/*
 * Slides an object into its local position from startOffset away over length unscaled seconds. The
 * motion is shaped by the UIManager singleton's slideInCurve, read when Start begins. Afterwards
 * the component destroys itself, and OnDisable restores the rest position.
 */
using UnityEngine;
using System.Collections;

public class SlideInFromCurve : MonoBehaviour {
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
		
		AnimationCurve slideInCurve = SingletonScript<UIManager>.i.slideInCurve;
		
		while(timer < length){
			// A curve value of 0 means at the offset and 1 means at rest; Vector3.Lerp clamps t to
			// 0–1, so any curve overshoot is flattened.
			Vector3 newPos = Vector3.Lerp(targetPos, startPosition, slideInCurve.Evaluate(timer / length));
			transform.localPosition = newPos;
			
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		Destroy(this);
    }
	
	public static SlideInFromCurve SlideInFromCurveTransform(Transform trans, float l, Vector3 off){
		if(!trans.gameObject.activeInHierarchy){
			return null;
		}
		
		SlideInFromCurve si = Utilityx.ReplaceComponent<SlideInFromCurve>(trans.gameObject);
		si.length = l;
		si.startOffset = off;
		return si;
	}

}
