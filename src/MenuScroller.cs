/*
 * Slides the object left at 0.3 world units per second, independent of frame rate.
 */
using UnityEngine;

public class MenuScroller : MonoBehaviour {
	
	private void Start () {
	
	}
	
	private void Update () {
		transform.position += Vector3.right * -0.3f * Time.deltaTime;
	}
}
