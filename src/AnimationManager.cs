using UnityEngine;

/// <summary>
/// The curves, heights and lengths that the players' and balls' animations share.
/// </summary>
public class AnimationManager : SingletonScript<AnimationManager>
{
	public AnimationCurve dribbleAnimationCurve;
	public AnimationCurve passHeightCurve;
	public AnimationCurve passSpeedCurve;
	public AnimationCurve shootHeightCurve;
	public AnimationCurve blockHeightCurve;
	public AnimationCurve dunkSpeedCurve;
	public AnimationCurve turnCurve;
	public AnimationCurve exponentialDropoffCurve;
	public AnimationCurve stunBackwardsCurve;
	public AnimationCurve shotDifficultyCurve;
	
	public float shootJumpHeight;
	public float blockJumpHeight;
	public float shootAnimationLength;
	public float blockAnimationLength;
	public float jumpBallAnimationLength;
	
	/// <summary>
	/// One clip per dunk, in the order of the animator's "Dunk" numbers.
	/// </summary>
	public AnimationClip[] dunkAnimations;
	
	private int lastMainPlayerDunk = -1;
	
	/// <summary>
	/// A random index into dunkAnimations. The main player never gets the same dunk twice in a row
	/// when there is more than one.
	/// </summary>
	public int GetRandomDunkNum(bool mainPlayer)
	{
		int dunkNum = Random.Range(0, dunkAnimations.Length);
		
		if (mainPlayer)
		{
			if (dunkNum == lastMainPlayerDunk && dunkAnimations.Length > 1)
			{
				dunkNum = Mathfx.Repeat(dunkNum + Random.Range(1, dunkAnimations.Length), dunkAnimations.Length);
			}
			lastMainPlayerDunk = dunkNum;
		}
		
		return dunkNum;
	}
}
