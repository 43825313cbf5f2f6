/*
 * Pulses this object's scale forever. Every waitTime seconds it grows from its Awake scale to
 * maxScale times that over 0.1 s, then shrinks back over another 0.1 s, both interpolated with
 * Mathfx.Berp.
 */
using UnityEngine;
using System.Collections;

public class Heartbeat : MonoBehaviour {
	
	public float waitTime = 1;
	public float maxScale = 1.4f;
	private Vector3 startScale;
	
	void Awake() {
		startScale = transform.localScale;
	}

	void Start() {
		StartCoroutine(BeatHelper());
	}
	
	IEnumerator BeatHelper() {
		while(true) {
			yield return new WaitForSeconds(waitTime);
			
			var timer = 0.0f;
			var length = 0.1f;
			while(timer < length) {
				transform.localScale = Mathfx.Berp(1.0f, maxScale, timer / length) * startScale;
				timer += Time.deltaTime;
				yield return null;
			}
			
			timer = 0.0f;
			while(timer < length) {
				transform.localScale = Mathfx.Berp(maxScale, 1.0f, timer / length) * startScale;
				timer += Time.deltaTime;
				yield return null;
			}
		}
	}
}
