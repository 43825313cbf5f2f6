/*
 * Sways the object around its starting local position on each axis. The position comes from
 * Mathfx.Hermite between minus and plus that axis's range, driven by a PingPong of level time
 * times speed plus a random per-axis shift.
 */
using UnityEngine;

public class SwayPosition : MonoBehaviour {
	public float xRange = 0.3f;
	public float yRange;
	public float zRange;

	public float speed = 1;

	Vector3 startPos;
	Vector3 offset;
	
	void Start() {
		startPos = transform.localPosition;
		// Each axis gets its own random shift in -0.5..0.5, fixed at Start, so separate instances
		// and axes don't move in step.
		offset = new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
	}
	
	// Update is called once per frame
	void Update () {
		transform.localPosition = startPos + new Vector3(
			Mathfx.Hermite(-xRange, xRange, offset.x + Mathfx.PingPong(0, 1, Time.timeSinceLevelLoad*speed)), 
			Mathfx.Hermite(-yRange, yRange, offset.y + Mathfx.PingPong(0, 1, Time.timeSinceLevelLoad*speed)),
			Mathfx.Hermite(-zRange, zRange, offset.z + Mathfx.PingPong(0, 1, Time.timeSinceLevelLoad*speed))
			);
		
	}
}
