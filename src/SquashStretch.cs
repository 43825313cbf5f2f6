/*
 * Loops x and y scale between the original scale and a random target chosen in Activate, easing
 * there over tweenTime with Mathfx.Hermite and back again; z stays fixed. Start records the
 * original before Activate runs, and Stop halts the loop and restores it.
 */
using System;
using System.Collections;
using UnityEngine;

public class SquashStretch : MonoBehaviour {
	float originalScaleX;
	float scaleX;
	float originalScaleY;
	float scaleY;
	float originalScaleZ;
	
	public float tweenTime = 0.65f;
	public bool autoActivate = true;
	public Rangef xScaleRange = new Rangef(0.75f,1f);
	public Rangef yScaleRange = new Rangef(1f,1.2f);
	
	void Start(){
		originalScaleX = transform.localScale.x;
		originalScaleY = transform.localScale.y;
		originalScaleZ = transform.localScale.z;
		
		if(autoActivate)
			Activate();
	}
	
	IEnumerator TweenHelper(){
		while(true){
			float timer = 0;
			// Read once per cycle, so a tweenTime change applies on the next cycle.
			float length = tweenTime;
			
			timer = 0;
			while(timer < length){
				transform.localScale = new Vector3(Mathfx.Hermite(originalScaleX, scaleX, timer / length), Mathfx.Hermite(originalScaleY, scaleY, timer / length), originalScaleZ);
				timer += Time.deltaTime;
				yield return null;
			}
		
			timer = 0;
			while(timer < length){
				transform.localScale = new Vector3(Mathfx.Hermite(scaleX, originalScaleX, timer / length), Mathfx.Hermite(scaleY, originalScaleY, timer / length), originalScaleZ);
				timer += Time.deltaTime;
				yield return null;
			}	
		}
	}
	
	public void Stop(){
		StopCoroutine("TweenHelper");
		transform.localScale = new Vector3(originalScaleX, originalScaleY, originalScaleZ);
	}
	
	public void Activate(){
		enabled = true;
		// Ranges multiply the current scale: localScale.x 2 with xScaleRange 0.75–1 gives a target
		// between 1.5 and 2, kept until the next Activate.
		scaleX = UnityEngine.Random.Range(xScaleRange.min * transform.localScale.x, xScaleRange.max * transform.localScale.x);
		scaleY = UnityEngine.Random.Range(yScaleRange.min * transform.localScale.y, yScaleRange.max * transform.localScale.y);
		StartCoroutine("TweenHelper");
	}
}
