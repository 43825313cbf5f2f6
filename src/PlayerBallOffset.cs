using UnityEngine;

/// <summary>
/// The ball is held too low sometimes. This will just attempt to offset that so the ball
/// is kept where it should be.
/// </summary>
public class PlayerBallOffset : MonoBehaviour
{
	public Transform ballBone;
	public Vector3 ballOffset;
	private Vector3 origPos;
	
	void LateUpdate()
	{
		// Runs in LateUpdate, after animation has placed the bone, so the offset is added on top
		// of the pose each frame.
		ballBone.localPosition += ballOffset;
	}
}
