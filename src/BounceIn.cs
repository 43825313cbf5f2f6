/*
 * Moves an object into its resting local position with a bounce and then removes itself; OnEnable
 * records the rest, Start animates toward it, and OnDisable puts it back if the component goes
 * mid-bounce.
 */
using UnityEngine;
using System.Collections;

public class BounceIn : MonoBehaviour {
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
		
		// Comes in from its resting position plus startOffset and bounces to rest, on unscaled time.
		Vector3 fromPos = startPosition + startOffset;
		
		while(timer < length){
			// Bounce maps the time fraction to progress with dips; at 0.5 it gives about 0.77 of
			// the way to rest.
			transform.localPosition = Vector3.Lerp(fromPos, startPosition, Mathfx.Bounce(0f, 1f, timer / length));
			
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		Destroy(this);
	}
	
	public static BounceIn BounceInTransform(Transform trans, float l, Vector3 off){
		if(!trans.gameObject.activeInHierarchy){
			return null;
		}
		
		BounceIn running = trans.GetComponent<BounceIn>();
		// Otherwise the new component would record a mid-bounce position as its rest.
		if(running) trans.localPosition = running.startPosition;
		
		BounceIn bi = Utilityx.ReplaceComponent<BounceIn>(trans.gameObject);
		bi.length = l;
		bi.startOffset = off;
		return bi;
	}
}
