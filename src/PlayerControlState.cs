/*
 * Steers a player toward a target: a court point clamped to the court, a GameObject, or a Ball.
 * MoveToTargets drives this each step. It waits during one-shot animations, in the Animation
 * control state and while airborne; otherwise it moves the player along a flat direction to the
 * target. On arrival it clears a reached point or a held ball and fires the one-time callback.
 * Each SetTarget resets the speed multiplier to 1 and sets the player's state to Idle.
 */
using UnityEngine;
using System;

public class PlayerControlState : MonoBehaviour 
{
	private ControlState controlState;
	public ControlState ControlState 
	{
		get 
		{
			return controlState;
		}
	}
	
	private GameObject targetObj;
	private Ball targetBall;
	private Action<PlayerControlState> arrivedAtTargetCallback = null;
	
	/// <summary>
	/// Vector3x.Infinity means no point target; HasTarget, AtTarget and MoveToTargets compare
	/// against it.
	/// </summary>
	private Vector3 targetPos = Vector3x.Infinity;
	
	private Player player;
	
	/// <summary>
	/// Set by SetMovementSpeed; every SetTarget resets it to 1.
	/// </summary>
	private float forcedToPointSpeedMult = 1f;
	public float ForcedToPointSpeedMult 
	{
		get 
		{
			return forcedToPointSpeedMult;
		}
	}
	
	void Start() 
	{
		player = Utilityx.GetComponentUpwardsFrom<Player>(gameObject);
	}
	
	/// <summary>
	/// Changing control state drops point and object targets but keeps a Ball target and any
	/// pending callback.
	/// </summary>
	public void SetControlState(ControlState s) 
	{
		controlState = s;
		targetObj = null;
		targetPos = Vector3x.Infinity;
	}
	
	public void SetTarget(GameObject obj, Vector3 point) 
	{
		SetTarget(obj, point, null);
	}
	
	/// <summary>
	/// An object target takes precedence: the point is used only when obj is null.
	/// </summary>
	public void SetTarget(GameObject obj, Vector3 point, Action<PlayerControlState> callback) 
	{
		arrivedAtTargetCallback = callback;
		targetBall = null;
		if(obj != null) 
		{
			targetPos = Vector3x.Infinity;
			targetObj = obj;
		}
		else 
		{
			// The point is clamped to a court rectangle centred on the origin (width 28 gives x in
			// [-14, 14]), then flattened to y 0 and passed through ConstrainToCourt.
			float hw = Court.current.width * 0.5f;
			float hd = Court.current.depth * 0.5f;
			if(point.x < -hw) 
			{
				point.x = -hw;
			}
			if(point.x > hw) 
			{
				point.x = hw;
			}
			
			if(point.z < -hd) 
			{
				point.z = -hd;
			}
			if(point.z > hd) 
			{
				point.z = hd;
			}
			
			targetPos = Court.ConstrainToCourt(new Vector3(point.x, 0f, point.z), 0.0f);
			targetObj = null;
		}
		forcedToPointSpeedMult = 1f;
		
		player.State = PlayerAnimator.State.Idle;
	}
	
	public void SetTarget(Ball b) 
	{
		// A Ball target replaces point and object targets but keeps the arrival callback from an
		// earlier SetTarget.
		ClearTargets();
		targetBall = b;
		
		forcedToPointSpeedMult = 1f;
		
		player.State = PlayerAnimator.State.Idle;
	}
	
	public void ClearTargets() 
	{
		targetObj = null;
		targetBall = null;
		targetPos = Vector3x.Infinity;
	}
	
	public void SetMovementSpeed(float speed) 
	{
		forcedToPointSpeedMult = speed;
	}
	
	public void MoveToTargets() 
	{
		Vector3 currentPlanarPos = new Vector3(transform.position.x, 0.0f, transform.position.z);
		
		if(!HasTarget()) 
		{
			return;
		}
		
		if(player.playerAnimator.PlayingOneShotAnimation()) 
		{
			return;
		}
		
		if(controlState == ControlState.Animation) 
		{
			return;
		}
		
		if(!player.characterController.isGrounded) 
		{
			return;
		}
		
		if(AtTarget()) 
		{
			// A reached point, or a ball the player now holds, is cleared. An object target or an
			// unheld ball stays, so later steps stay at the target without moving, while the
			// callback fires only once.
			if((targetBall != null && player.HoldingBall == targetBall) || 
				targetPos != Vector3x.Infinity) 
			{
				ClearTargets();
			}
			if(arrivedAtTargetCallback != null) 
			{
				arrivedAtTargetCallback(this);
				arrivedAtTargetCallback = null;
			}
		}
		else 
		{
			Debug.DrawLine(transform.position, targetPos, Color.red);
			// The order is point, then object, then ball; each SetTarget leaves only one kind set.
			if(targetPos != Vector3x.Infinity) 
			{
				Vector3 dir = targetPos - currentPlanarPos;
				dir = dir.normalized;
				dir.y = 0f;
				player.Move(dir);
			}
			else if(targetObj != null) 
			{
				// For objects and balls the height difference is normalized before y is dropped. A
				// target 4 units away and 3 units up gives a move vector of length 0.8.
				Vector3 dir = targetObj.transform.position - currentPlanarPos;
				dir = dir.normalized;
				dir.y = 0f;
				player.Move(dir);
			}
			else if(targetBall != null) 
			{
				Vector3 dir = targetBall.transform.position - currentPlanarPos;
				dir = dir.normalized;
				dir.y = 0f;
				player.Move(dir);
			}
		}
	}
	
	public bool HasTarget() 
	{
		return targetPos != Vector3x.Infinity || targetObj != null || targetBall != null;
	}
	
	public bool AtTarget() 
	{
		// Only the player's own position is constrained to the court; the target's position is
		// not.
		Vector3 currentPlanarPos = Court.ConstrainToCourt(new Vector3(transform.position.x, 0.0f, transform.position.z), 0.0f);
		
		Vector3 targetPlanarPos = new Vector3();
		if(targetBall != null) 
		{
			targetPlanarPos = new Vector3(targetBall.transform.position.x, 0.0f, targetBall.transform.position.z);
		}
		else if(targetPos != Vector3x.Infinity) 
		{
			targetPlanarPos = new Vector3(targetPos.x, 0.0f, targetPos.z);
		}
		else if(targetObj != null) 
		{
			targetPlanarPos = new Vector3(targetObj.transform.position.x, 0.0f, targetObj.transform.position.z);
		}
		
		// Holding the target ball counts as arrival at any distance.
		if(targetBall != null && player.HoldingBall == targetBall) 
		{
			return true;
		}
		
		if(targetBall != null || targetPos != Vector3x.Infinity || targetObj != null) 
		{
			// Arrival is a planar distance under 0.4 units, compared as a squared distance under
			// 0.16. With no target at all, the method returns true.
			return (currentPlanarPos - targetPlanarPos).sqrMagnitude < 0.4f * 0.4f;
		}
		
		return true;
	}
}
