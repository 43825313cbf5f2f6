/*
 * A selectable item whose lock and logo children are found by name on Awake. It can pulse, and
 * unlocking hides the lock's renderer.
 */
using UnityEngine;

public class FloatingItem : MonoBehaviour
{
	[HideInInspector] public Transform lockTransform;
	[HideInInspector] public Transform logoTransform;
	[HideInInspector] public int id = -1;
	
	void Awake() {
		// Children must be named exactly "Lock" and "Logo" to be found.
		lockTransform = transform.Find("Lock");
		logoTransform = transform.Find("Logo");
	}
	
	public void DisableSpinning() {
		Pulse pulse = transform.GetComponent<Pulse>();
		if(pulse != null) Destroy(pulse);
	}
	
	public void EnableSpinning() {
		// Each call adds a new Pulse. DisableSpinning removes the one that GetComponent returns.
		Pulse pulse = gameObject.AddComponent<Pulse>();
		pulse.maxScale = 1.16f;
		pulse.length = 2;
	}
	
	public void Unlock() {
		lockTransform.GetComponent<Renderer>().enabled = false;
	}
}
