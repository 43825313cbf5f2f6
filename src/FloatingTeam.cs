/*
 * A team entry that fetches its button and sets its logo's saturation on Awake. It can pulse, and
 * unlocking hides the lock's renderer.
 */
using UnityEngine;

public class FloatingTeam : MonoBehaviour
{
	public Transform lockTransform;
	public int teamNum = -1;
	public Transform logoTransform;
	
	public UIButton button;

	void Awake() {
		button = gameObject.GetComponent<UIButton>();
		// Reading .material gives this renderer its own material instance, so the saturation
		// change does not reach other logos that share it.
		logoTransform.GetComponent<Renderer>().material.SetFloat("_Saturation", 1);
	}
	
	public void DisableSpinning() {
		Pulse pulse = transform.GetComponent<Pulse>();
		if(pulse != null) Destroy(pulse);
	}
	
	public void EnableSpinning() {
		// Pulses up to scale 1.16 with a length of 2. Calling again adds another Pulse.
		Pulse pulse = gameObject.AddComponent<Pulse>();
		pulse.maxScale = 1.16f;
		pulse.length = 2;
	}
	
	public void Unlock() {
		lockTransform.GetComponent<Renderer>().enabled = false;
	}
}
