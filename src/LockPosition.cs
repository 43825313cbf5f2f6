/*
 * Pins the object to the position it had when enabled, in play mode and in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LockPosition : MonoBehaviour {
	
	private Vector3 startPosition;
	
	private void OnEnable()
	{
		startPosition = transform.position;
	}
	
	private void LateUpdate()
	{
		// LateUpdate runs after other scripts' Update, so any movement made this frame is undone.
		transform.position = startPosition;
	}
}
