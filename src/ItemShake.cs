/*
 * Shakes the object around its Awake position on each physics step. Add pushes an impulse into a
 * target offset, the shown offset moves halfway toward that target, the target decays to 30%, and
 * random jitter is added.
 */
using UnityEngine;

public class ItemShake : MonoBehaviour {
	public float jitterAmount;
	
	private float camShakeAmount = 1.0f;
	private float decay = 0.3f;
	private Vector3 currentCamShake;
	private Vector3 targetCamShake;
	private Vector3 startPos;
	
	void Awake() {
		startPos = transform.localPosition;
	}
	
	void FixedUpdate() {
		currentCamShake = Vector3.Lerp(currentCamShake, targetCamShake, 0.5f);
		var jitterX = Random.Range(-jitterAmount, jitterAmount);
		var jitterY = Random.Range(-jitterAmount, jitterAmount);
		transform.localPosition = startPos + currentCamShake + new Vector3(jitterX, jitterY, 0);
		targetCamShake = targetCamShake * decay;
	}
	
	public void Add(Vector3 amount) {
		targetCamShake += amount;
	}
	
	public void Stop() {
		jitterAmount = 0;
		targetCamShake = Vector3.zero;
	}
}
