/*
 * Drives a player's Animator from a gameplay State. SetState records the state, resets its timer
 * and sets the matching Animator parameters and layer weights. Step must be called each frame: it
 * lowers trigger booleans once their states are current, and returns the state to Idle once the
 * base layer is back in idle or movement. The code reads layer 2 as the arms layer, and
 * OnAnimatorIK pins both hands to the target basket during dunk, hang and land states.
 * PlayingOneShotAnimation tells PlayerControlState when to hold movement.
 */
using UnityEngine;
using System.Collections;

public class PlayerAnimator : MonoBehaviour 
{
	/// <summary>
	/// Copied to animator.speed at the start of every Step, so a change takes effect only on the
	/// next Step.
	/// </summary>
	private float speed = 1f;
	public float Speed 
	{
		get 
		{
			return speed;
		}
		set 
		{
			speed = value;
		}
	}
	
	public enum State 
	{
		Idle, JumpBalling, Dunking, AlleyOoping, Blocking, Stealing, Passing, Catching, Grabbing, Shooting, Landing, BlockLanding, Hanging, Taunting, Stunned
	}
	/// <summary>
	/// SetState resets timeInCurrentState and sets up parameters when it changes this field;
	/// writing the field directly skips both.
	/// </summary>
	public State state;
	
	public Animator animator;
	private Player player;
	/// <summary>
	/// Look-at IK weight applied in OnAnimatorIK; in this class it is only eased toward 0, in Step.
	/// </summary>
	private float lookWeight;
	
	/// <summary>
	/// Seconds since the last SetState, accumulated in Step. The Idle auto-return waits until this
	/// passes 0.01, so a state set this frame is not reset before the Animator reacts.
	/// </summary>
	private float timeInCurrentState;
	
	private int idle;
	public int Idle 
	{
		get { return idle; }
	}
	
	private int face;
	public int Face
	{
		get { return face; }
	}
	
	private bool taunting;
	public bool Taunting 
	{
		get { return taunting; }
	}
	
	/// <summary>
	/// Full-path state hashes computed once in Awake and compared with AnimatorStateInfo.nameHash.
	/// They must match the controller's layer and state names exactly, or the checks never match.
	/// </summary>
	private int idleHash;
	private int moveBlendHash;
	private int shootHash;
	private int passHash;
	private int catchHash;
	private int grabHash;
	private int blockHash;
	private int blockSlapHash;
	private int stealHash;
	private int landHash;
	private int blockLandHash;
	private int stunnedHash;
	private int jumpBallHash;
	private int hangHash1;
	private int hangHash2;
	private int blinkHash;
	private int[] dunkHashes;
	private int dunkBlendTree;
	
	/// <summary>
	/// Decay rate for lookWeight. Each Step removes Time.deltaTime * lookSmoother of the remaining
	/// weight: with the default 5 and 0.02 s frames, that is 10% per frame.
	/// </summary>
	public float lookSmoother = 5f;
	
	void Awake() 
	{
		idleHash = Animator.StringToHash("Base Layer.Idle");
		moveBlendHash = Animator.StringToHash("Base Layer.Move Blend Tree");
		shootHash = Animator.StringToHash("Base Layer.Shoot Tree");
		blockHash = Animator.StringToHash("Base Layer.Block");
		stealHash = Animator.StringToHash("Base Layer.Steal");
		blinkHash = Animator.StringToHash("Blink.Blinking");
		landHash = Animator.StringToHash("Base Layer.Landing");
		blockLandHash = Animator.StringToHash("Base Layer.Block Landing");
		stunnedHash = Animator.StringToHash("Base Layer.Stunned");
		jumpBallHash = Animator.StringToHash("Base Layer.Jump Ball");
		
		passHash = Animator.StringToHash("Arms Layer.Pass");
		blockSlapHash = Animator.StringToHash("Arms Layer.Block Slap");
		catchHash = Animator.StringToHash("Arms Layer.Catch");
		grabHash = Animator.StringToHash("Arms Layer.Grab");
		
		// One hash per AnimationManager dunk clip, built from the Dunks layer prefix and the clip
		// name. This needs the AnimationManager singleton to be available when this Awake runs.
		dunkHashes = new int[SingletonScript<AnimationManager>.i.dunkAnimations.Length];
		for(int i = 0; i < SingletonScript<AnimationManager>.i.dunkAnimations.Length; i++) 
		{
			dunkHashes[i] = Animator.StringToHash("Dunks." + SingletonScript<AnimationManager>.i.dunkAnimations[i].name);
		}
		
		hangHash1 = Animator.StringToHash("Dunks.Dunk Hang");
		hangHash2 = Animator.StringToHash("Dunks.Dunk Hang 0");
		dunkBlendTree = Animator.StringToHash("Dunks.Dunk Blend Tree");
		
		animator.SetFloat("Speed", 0f);
	}
	
	void Start() 
	{
		player = Utilityx.GetComponentUpwardsFrom<Player>(gameObject);
		
		// Override layers with layer weight of 1. The default layer, 0, is always 1.
		for(int i = 1; i < animator.layerCount; i++) 
		{
			animator.SetLayerWeight(i, 1f);
		}
		// After the loop raises every layer above 0, layer 2 is muted. Passing, Catching, Grabbing
		// and DunkSlap raise it to 1, and Blocking sets it back to 0.
		animator.SetLayerWeight(2, 0f);
	}
	
	public void Step() 
	{
		animator.speed = speed;
		
		AnimatorStateInfo baseLayerStateInfo = animator.GetCurrentAnimatorStateInfo(0);
		AnimatorStateInfo dunkLayerStateInfo = animator.GetCurrentAnimatorStateInfo(1);
		// Index 2 is read as the arms layer, matching the Arms Layer prefix of the hashes compared
		// with it.
		AnimatorStateInfo armsLayerStateInfo = animator.GetCurrentAnimatorStateInfo(2);
		AnimatorStateInfo faceLayerStateInfo = animator.GetCurrentAnimatorStateInfo(4);
		
		// Set taunt back to false upon state completion.
		if(armsLayerStateInfo.nameHash == Animator.StringToHash("Score Taunts.1") || 
			armsLayerStateInfo.nameHash == Animator.StringToHash("Score Taunts.2") || 
			armsLayerStateInfo.nameHash == Animator.StringToHash("Score Taunts.3")) 
		{
			// Taunt is reset to 0 as soon as any taunt state is current. The taunting check below
			// waits for this reset.
			animator.SetInteger("Taunt", 0);
		}
		
		// Deactivate action states upon state completion.
		if(baseLayerStateInfo.nameHash == shootHash || IsDunkName(baseLayerStateInfo)) 
		{
			// Each bool below is raised by SetState and lowered here as soon as the matching state
			// is current, so each raise drives one entry into that state.
			animator.SetBool("Is Shooting", false);
		}
		if(baseLayerStateInfo.nameHash == stealHash) 
		{
			animator.SetBool("Is Stealing", false);
		}
		if(baseLayerStateInfo.nameHash == blockHash) 
		{
			animator.SetBool("Is Blocking", false);
		}
		if(armsLayerStateInfo.nameHash == blockSlapHash) 
		{
			animator.SetBool("Is Blocking Slap", false);
		}
		if(baseLayerStateInfo.nameHash == jumpBallHash) 
		{
			animator.SetBool("Is Jump Balling", false);
		}
		if(armsLayerStateInfo.nameHash == passHash) 
		{
			animator.SetBool("Is Passing", false);
		}
		if(armsLayerStateInfo.nameHash == catchHash) 
		{
			animator.SetBool("Is Catching", false);
		}
		if(armsLayerStateInfo.nameHash == grabHash) {
			animator.SetBool("Is Grabbing", false);
		}
		if(baseLayerStateInfo.nameHash == stunnedHash) 
		{
			animator.SetBool("Is Stunned", false);
		}
		
		// Taunting reads true from Taunt until the arms layer has entered a taunt state (which
		// clears the Taunt parameter above) and left all three taunt states.
		if(taunting && animator.GetInteger("Taunt") == 0 && armsLayerStateInfo.nameHash != Animator.StringToHash("Score Taunts.1") && 
			armsLayerStateInfo.nameHash != Animator.StringToHash("Score Taunts.2") && 
			armsLayerStateInfo.nameHash != Animator.StringToHash("Score Taunts.3")) {
			taunting = false;
		}
		
		// During Shooting and Landing the look weight holds its current value instead of decaying.
		if(state == State.Shooting || state == State.Landing) 
		{
		}
		else 
		{
			lookWeight = Mathf.Lerp(lookWeight, 0f, Time.deltaTime * lookSmoother);
		}
		
		// The auto-return to Idle runs only while the base layer is in Idle or the movement blend
		// tree, not mid-transition, and more than 0.01 s after the last SetState.
		if(baseLayerStateInfo.nameHash == idleHash || baseLayerStateInfo.nameHash == moveBlendHash) 
		{
			if(state != State.Idle && !animator.IsInTransition(0) && timeInCurrentState > 0.01f) 
			{
				// Inside this branch the base layer is Idle or Move, so base-layer tests such as
				// != stealHash always pass, and those states drop to Idle at once. Only Catching,
				// Grabbing and Passing can stay while their arms-layer state plays. States not
				// listed here never return to Idle in this code.
				if(state == State.Stealing && baseLayerStateInfo.nameHash != stealHash) SetState(State.Idle);
				if(state == State.Hanging && (baseLayerStateInfo.nameHash != hangHash1) && (baseLayerStateInfo.nameHash != hangHash2)) SetState(State.Idle);
				if(state == State.Landing && baseLayerStateInfo.nameHash != landHash) SetState(State.Idle);
				if(state == State.BlockLanding && baseLayerStateInfo.nameHash != blockLandHash) SetState(State.Idle);
				if(state == State.Catching && armsLayerStateInfo.nameHash != catchHash) SetState(State.Idle);
				if(state == State.Grabbing && armsLayerStateInfo.nameHash != grabHash) SetState(State.Idle);
				if(state == State.Stunned && baseLayerStateInfo.nameHash != stunnedHash) SetState(State.Idle);
				if(state == State.Passing && armsLayerStateInfo.nameHash != passHash) SetState(State.Idle);
			}
		}
		
		// If the base layer is moving into Idle while the idle variant is outside 0, 1, 2, 3 and 5
		// (e.g. 4 or -1), the Idle parameter is forced to 0.
		if(animator.GetNextAnimatorStateInfo(0).nameHash == idleHash && 
			idle != 0 && idle != 2 && idle != 3 && idle != 1 && idle != 5) 
		{
			Debug.Log("defaulting to idle 0");
			SetIdle(0);
		}
		
		timeInCurrentState += Time.deltaTime;
	}
	
	void OnAnimatorIK() 
	{
		animator.SetLookAtWeight(lookWeight);
		if(state == State.Dunking || state == State.Hanging || state == State.Landing) 
		{
			// With no target basket no hand IK is set, though the look weight above is still
			// applied.
			if(player.TargetBasket == null) 
			{
				return;
			}
			// RHWeight, read from the Animator, sets the IK weight of both hands; at 0 the hands
			// follow the clip.
			float handWeight = animator.GetFloat("RHWeight");
			Transform left = player.TargetBasket.LeftHandTarget();
			Transform right = player.TargetBasket.RightHandTarget();
			animator.SetIKPositionWeight(AvatarIKGoal.RightHand, handWeight);
			animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, handWeight);
			animator.SetIKPosition(AvatarIKGoal.RightHand, right.position);
			animator.SetIKPosition(AvatarIKGoal.LeftHand, left.position);
		}
	}
	
	/// <summary>
	/// True for any per-clip dunk state built in Awake or for the dunk blend tree. An empty
	/// dunkHashes array falls through to the blend-tree check.
	/// </summary>
	private bool IsDunkName(AnimatorStateInfo stateInfo) 
	{
		foreach(int hash in dunkHashes) 
		{
			if(stateInfo.nameHash == hash) 
			{
				return true;
			}
		}
		if(stateInfo.nameHash == dunkBlendTree) 
		{
			return true;
		}
		return false;
	}
	
	public void SetState(State st) 
	{
		// While Blocking, every request except BlockLanding is ignored, Idle included, so a block
		// can only end through BlockLanding.
		if(state == State.Blocking && st != State.BlockLanding) 
		{
			Debug.Log("can't set state to " + st + ", blocking");
			return;
		}
		state = st;
		timeInCurrentState = 0f;
		
		switch(state) 
		{
			case State.Idle:
				animator.SetFloat("Direction", 0.0f);
				animator.SetFloat("Speed", 0.0f);
				animator.SetBool("Jump", false);
				animator.SetBool("Is Shooting", false);
				animator.SetBool("Is Blocking", false);
				animator.SetBool("Is Stealing", false);
				animator.SetBool("Is Grabbing", false);
				animator.SetBool("Is Catching", false);
				animator.SetBool("Is Passing", false);
				break;
			
			case State.Shooting:
				animator.SetBool("Has Ball", true);
				animator.SetBool("Is Shooting", true);
				animator.SetBool("Is Dunking", false);
				// This cancels any running FadeLayerWeight, such as a catch fade still raising
				// layer 1, before layer 1 is faded out over 0.05 s.
				StopAllCoroutines();
				StartCoroutine(FadeLayerWeight(1, 1f, 0f, 0.05f));
				break;
			
			case State.Dunking:
			case State.AlleyOoping:
				animator.SetBool("Is Shooting", true);
				animator.SetBool("Is Dunking", true);
				DropBall();
				// Stops a running catch or grab fade, so it cannot bring layer 1 back in.
				StopAllCoroutines();
				animator.SetLayerWeight(1, 0f);
				break;
			
			case State.Blocking:
				animator.SetBool("Is Blocking", true);
				animator.SetBool("Is Blocking Slap", false);
				// Blocking mutes the arms layer and clears any pending slap; DunkSlap raises both
				// again.
				animator.SetLayerWeight(2, 0f);
				break;
			
			case State.Stealing:
				animator.SetBool("Is Stealing", true);
				break;
			
			case State.Passing:
				animator.SetBool("Is Passing", true);
				animator.SetLayerWeight(2, 1f);
				break;
			
			case State.Catching:
				animator.SetBool("Is Catching", true);
				animator.SetBool("Has Ball", true);
				animator.SetLayerWeight(2, 1f);
				// Unlike Shooting, this does not stop earlier fades before starting its own 0.2 s
				// fade of layer 1 from 0 to 1.
				StartCoroutine(FadeLayerWeight(1, 0f, 1f, 0.2f));
				break;
			
			case State.Grabbing:
				animator.SetBool("Is Grabbing", true);
				animator.SetBool("Has Ball", true);
				animator.SetLayerWeight(2, 1f);
				StartCoroutine(FadeLayerWeight(1, 0f, 1f, 0.2f));
				break;
			
			case State.Stunned:
				animator.SetBool("Is Stunned", true);
				break;
			
			case State.JumpBalling:
				animator.SetBool("Is Jump Balling", true);
				break;
			
			case State.Hanging:
				// Hanging only resets LandHang to 0. Landing sets no parameters and just restarts
				// the state timer.
				animator.SetInteger("LandHang", 0);
				break;
			
			case State.Landing:
				break;
		}
	}
	
	/// <summary>
	/// Linearly blends a layer weight from start to end over length seconds, one step per frame,
	/// then sets end exactly. For example, 0→1 over 0.2 s at 0.05 s frames sets 0, 0.25, 0.5, 0.75,
	/// then 1.
	/// </summary>
	private IEnumerator FadeLayerWeight(int layerNum, float start, float end, float length) 
	{
		animator.SetLayerWeight(layerNum, start);
		float timer = 0f;
		while(timer < length) 
		{
			float weight = Mathf.Lerp(start, end, timer / length);
			animator.SetLayerWeight(layerNum, weight);
			timer += Time.deltaTime;
			yield return null;
		}
		animator.SetLayerWeight(layerNum, end);
	}
	
	public void DropBall() 
	{
		animator.SetBool("Has Ball", false);
	}
	
	public void ShootRelease() 
	{
		DropBall();
	}
	
	public void FinishedDunking() 
	{
		animator.SetBool("Is Dunking", false);
	}
	
	public void DunkSlap() 
	{
		animator.SetBool("Is Blocking Slap", true);
		animator.SetLayerWeight(2, 1f);
	}
	
	public void Taunt(int tauntNum = -1) 
	{
		// -1, the default, selects taunt 1; any other value is passed through unchanged. Taunt(0)
		// starts no taunt, and the next Step clears the flag.
		if(tauntNum == -1) 
		{
			animator.SetInteger("Taunt", 1);
		}
		else 
		{
			animator.SetInteger("Taunt", tauntNum);
		}
		taunting = true;
	}
	
	public void SetFace(int id) 
	{
		face = id;
		animator.SetInteger("Face", id);
	}
	
	public void SetIdle(int id) 
	{
		idle = id;
		animator.SetInteger("Idle", id);
	}
	
	public float AnimationTime(int layer) 
	{
		// Normalized time: the integer part counts completed loops and the fraction is progress,
		// so 1.25 is a quarter of the way into the second pass.
		return animator.GetCurrentAnimatorStateInfo(layer).normalizedTime;
	}
	
	public bool PlayingOneShotAnimation()
	{
		// Of the 15 states, only Idle, Catching and Taunting are left out, so only those let
		// PlayerControlState.MoveToTargets move the player.
		return state == State.Shooting || state == State.Dunking || state == State.Blocking || 
				state == State.Stealing || state == State.AlleyOoping || state == State.Hanging || 
				state == State.Landing || state == State.BlockLanding || state == State.Stunned ||
				state == State.Grabbing || state == State.JumpBalling || state == State.Passing;
	}
}
