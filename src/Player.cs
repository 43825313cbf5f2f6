/*
 * Drives one basketball player's character: each frame Update sets the animator's speed, steps it,
 * plays movement audio and then, by animator state, moves the body along block, jump-ball,
 * jump-shot, dunk, hang, landing or stun paths before pinning idle players to the ground. Action
 * methods (Block, JumpBall, StandShoot, Dunk, AlleyOop, Pass, Steal, Stun) check the Can* guards,
 * set State and fill the shared timing fields (shootStartPos/shootTime/shootTimeOfImpact or
 * dunkStartPos/dunkTime/dunkTimeOfImpact) that Update then consumes. The held ball lives in
 * holdingBall, which is assigned only by GrabBall and DropBall, while coroutines delay shot
 * release, passing and re-enabling ball collisions. Static events announce a jump shot about to
 * leave the hand and a dunk's start and finish, and instance handlers react to court misses,
 * head-size changes and quality changes. Stat counters are advanced by Score, Miss, DunkFinished,
 * CollideWithBall and PerfectShot and exposed through read-only getters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class Player : MonoBehaviour {

	public int id;

	/// <summary>
	/// Raised by ShootReleaseHelper just before the ball leaves the hand, with ShotType.Jump every
	/// time and only while a ball is held.
	/// </summary>
	public static event Action<Player, Ball, ShotType> preShootEvent;
	/// <summary>
	/// Raised at the end of Dunk; AlleyOop does not raise it.
	/// </summary>
	public static event Action<Player> dunkStartEvent;
	/// <summary>
	/// Raised from DunkFinished with DunkManager's results string, for both finished dunks and
	/// finished alley-oops.
	/// </summary>
	public static event Action<Player, string> dunkFinishedEvent;

	public string playerName;
	public CharacterController characterController;
	/// <summary>
	/// ShootReleaseHelper multiplies this by 0.033 to get its final wait before release; for
	/// example, 6 gives about 0.2 seconds.
	/// </summary>
	public float shootBallAfterSeconds;
	public Transform shadowTransform;
	[HideInInspector] public PlayerAnimator playerAnimator;
	[HideInInspector] public Animator animator;
	[HideInInspector] public PlayerFace playerFace;
	private PlayerBallHand playerBallHand;
	private Transform ballTransform;
	public bool computerControlled;
	/// <summary>
	/// Compared against other players' TeamNum by ClosestOpponent and CollideWithBall;
	/// GetCenterCourtRot treats 0 as one side and every other value as the other.
	/// </summary>
	private int teamNum = 1;
	/// <summary>
	/// Expected to be -1 or 1 (see CourtSideForTeam); the court position helpers multiply x offsets
	/// by it to mirror a layout between the two halves.
	/// </summary>
	private float courtSide = 1;
	private int playerNum;
	private Player teammate;
	private Basket targetBasket;
	/// <summary>
	/// Grows by each scored shot's points in Score and drops to 0 in Miss.
	/// </summary>
	private int pointsInARow = 0;
	/// <summary>
	/// Incremented by Score and DunkFinished and reset by Miss and by an "NNN" dunk result;
	/// reaching 5 starts Blaze in StandShoot and shows OnFireUI in Score.
	/// </summary>
	private int shotsInARow = 0;
	private Ball holdingBall;

	private float baseSpeed = 23.0f;
	private float currentSpeed;
	/// <summary>
	/// Kept in 0..1 by IncreaseDunkPower; Dunk zeroes it, and so does a missed jump shot taken
	/// before the bar was full.
	/// </summary>
	private float dunkPower = 0.0f;
	/// <summary>
	/// Set to 0 by Shoot and counted up every frame in Update, so until the first shot it reads 10
	/// seconds plus elapsed time.
	/// </summary>
	private float timeSinceLastShot = 10.0f;
	private bool hasShot;
	private bool settingShoes = false;
	/// <summary>
	/// True from StandShoot or EndGameShootHelper until ShootReleaseHelper lets the ball go;
	/// ShootRelease does nothing while it is false.
	/// </summary>
	private bool shootingBall;
	
	/// <summary>
	/// shootTime advances in Update while State is Blocking, JumpBalling or Shooting, and that
	/// phase ends once it reaches shootTimeOfImpact; the three states share these fields, so
	/// starting one resets the others' timing.
	/// </summary>
	private float shootTime;
	private float shootTimeOfImpact;
	/// <summary>
	/// Captured when the jump starts; the jump and block branches add their curve-driven height to
	/// its y.
	/// </summary>
	private Vector3 shootStartPos;
	/// <summary>
	/// Horizontal drift applied during Shooting; when it is exactly zero the shot's vertical lift
	/// is zeroed too.
	/// </summary>
	private Vector3 jumpVel;
	/// <summary>
	/// Reset by StandShoot; ShootReleaseHelper waits until it passes 0.2 seconds before releasing.
	/// </summary>
	private float secondsSinceShootJump = 0.0f;

	/// <summary>
	/// Stays -1 until the first Dunk and then indexes AnimationManager.dunkAnimations; AlleyOop
	/// picks its number locally and leaves this unchanged.
	/// </summary>
	private int currentDunkNumber = -1;
	private float dunkArcAngle;
	private float dunkDistance;
	/// <summary>
	/// dunkTime advances in Update by animator-speed-scaled time until it reaches dunkTimeOfImpact,
	/// the chosen dunk clip's length.
	/// </summary>
	private float dunkTime;
	private float dunkTimeOfImpact;
	private float dunkSpeed;
	private Vector3 dunkStartPos;
	/// <summary>
	/// Horizontal end point of the dunk, computed in Dunk or AlleyOop beside the basket's dunk
	/// target at the player's starting height.
	/// </summary>
	private Vector3 dunkTargetPos;
	private Vector3 dunkDirection;

	private float lastPlayerUpdateTime;
	
	/// <summary>
	/// Saved in Awake so the blocking enlargement and the dunk's hip-tracking center can be
	/// restored exactly afterwards.
	/// </summary>
	private Vector3 characterColliderCenterBase;
	private float characterColliderRadiusBase;
	private float characterColliderHeightBase;
	
	// Stats
	private int shotsAttempted;
	private int shotsMade;
	private int shotsMissed;
	private int shotsAttempted3Pt;
	private int shotsMade3Pt;
	private int blocks;
	private int steals;
	private int dunksAttempted;
	private int perfectShots;
	private int dunks;
	private int perfectDunks;
	private int mostShotsInARow;
	
	// Audio
	private int nextFootstepClip = -1;
	/// <summary>
	/// Set true by Move and MultiplayerMove and cleared only through the DidMove setter; IsMoving
	/// returns it unchanged.
	/// </summary>
	private bool didMove = false;
	/// <summary>
	/// Previous frame's speed-scaled cycle phase, used to detect when a footstep threshold is
	/// crossed.
	/// </summary>
	private float lastAnimationTime = 0.0f;
	/// <summary>
	/// Last frame's IsMoving value, so UpdateAudio can play start and stop sounds only on
	/// transitions.
	/// </summary>
	private bool movedLastFrame = false;
	/// <summary>
	/// Last direction given to Move or derived in MultiplayerMove; MultiplayerUpdate replays it for
	/// players this client does not control.
	/// </summary>
	public Vector3 previousMovementDir;

	// Animation Curves
	AnimationCurve shootHeightCurve;
	AnimationCurve blockHeightCurve;
	AnimationCurve dunkSpeedCurve;
	AnimationCurve turnCurve;
	
	/// <summary>
	/// Unity runs this after Awake on the same object, so animator is already assigned when
	/// SetBigHeads reads the head bone; the head is set to the current setting immediately, without
	/// animating.
	/// </summary>
	void OnEnable()
	{
		CourtManager.missEvent += missEvent;
		PlayerManager.changeBigHeadsEvent += changeBigHeadsEvent;
		QualityManager.qualityChangedEvent += qualityChangedEvent;

		// Recalibrate player head size
		SetBigHeads(SingletonScript<PlayerManager>.i.bigHeads);
	}
	
	/// <summary>
	/// Removes exactly the three handlers OnEnable added, so a disabled player receives no static
	/// events.
	/// </summary>
	void OnDisable()
	{
		CourtManager.missEvent -= missEvent;
		PlayerManager.changeBigHeadsEvent -= changeBigHeadsEvent;
		QualityManager.qualityChangedEvent -= qualityChangedEvent;
	}
	
	void Awake() {
		// Each lookup takes the first component found among the children; Awake must run before
		// anything touches animator, playerAnimator or playerFace.
		animator = Utilityx.GetComponentsInChildrenFrom<Animator>(gameObject)[0];
		playerAnimator = Utilityx.GetComponentsInChildrenFrom<PlayerAnimator>(gameObject)[0];
		playerFace = Utilityx.GetComponentsInChildrenFrom<PlayerFace>(gameObject)[0];
		// The ball anchor is found by name under the animator's transform, not under the root.
		ballTransform = Utilityx.FindTransform(animator.transform, "Player_Ball");
		
		characterColliderCenterBase = characterController.center;
		characterColliderRadiusBase = characterController.radius;
		characterColliderHeightBase = characterController.height;
		
		shootHeightCurve = SingletonScript<AnimationManager>.i.shootHeightCurve;
		blockHeightCurve = SingletonScript<AnimationManager>.i.blockHeightCurve;
		dunkSpeedCurve = SingletonScript<AnimationManager>.i.dunkSpeedCurve;
		turnCurve = SingletonScript<AnimationManager>.i.turnCurve;

		// Creates five empty named child objects under the "Player" transform, each holding only a
		// local position and rotation; the last keeps identity rotation.
		GameObject shoulderView = new GameObject();
		shoulderView.name = "shoulder view";
		shoulderView.transform.parent = Utilityx.FindTransform(transform, "Player");
		shoulderView.transform.localPosition = new Vector3(1.85f, 6.5f, -7f);
		shoulderView.transform.localRotation = Quaternion.Euler(0, 350f, 0);
		
		GameObject shoulderViewFar = new GameObject();
		shoulderViewFar.name = "shoulder view far";
		shoulderViewFar.transform.parent = Utilityx.FindTransform(transform, "Player");
		shoulderViewFar.transform.localPosition = new Vector3(-0.8f, 6.5f, -28f);
		shoulderViewFar.transform.localRotation = Quaternion.Euler(0, 0, 0);

		GameObject frontView = new GameObject();
		frontView.name = "front view";
		frontView.transform.parent = Utilityx.FindTransform(transform, "Player");
		frontView.transform.localPosition = new Vector3(0.8f, 4.6f, 8.5f);
		frontView.transform.localRotation = Quaternion.Euler(0, 190f, 0);
		
		GameObject frontViewAngled = new GameObject();
		frontViewAngled.name = "front view angled";
		frontViewAngled.transform.parent = Utilityx.FindTransform(transform, "Player");
		frontViewAngled.transform.localPosition = new Vector3(-1f, 4.6f, 7f);
		frontViewAngled.transform.localRotation = Quaternion.Euler(0, 180f, 0);
	
		GameObject trophyView = new GameObject();
		trophyView.name = "trophy view";
		trophyView.transform.parent = Utilityx.FindTransform(transform, "Player");
		trophyView.transform.localPosition = new Vector3(-2f, 4f, 0);

		// The blob shadow starts enabled only for quality levels 0 and 1; qualityChangedEvent
		// later sets it from its flag instead.
		shadowTransform.GetComponent<Renderer>().enabled = QualitySettings.GetQualityLevel() < 2;
		
		playerBallHand = gameObject.GetComponentInChildren<PlayerBallHand>();
		
		// 0.5 is the neutral midpoint that FadeSidewaysHelper blends away from and back to.
		playerAnimator.animator.SetFloat("Defender Dir 0", 0.5f);
	}
	
	/// <summary>
	/// Clears the streak and dunk counters and falls back to the right basket when nothing assigned
	/// a target before Start.
	/// </summary>
	void Start() {
		pointsInARow = 0;
		shotsInARow = 0;
		perfectShots = 0;
		dunks = 0;
		perfectDunks = 0;
		if (targetBasket == null)
			targetBasket = SingletonScript<CourtManager>.i.RightBasket;
	}
	

    public Transform BallTransform
	{
		get { return ballTransform; }
	}

	/// <summary>
	/// Reads playerAnimator.state directly but writes through SetState, so every state change here
	/// goes through PlayerAnimator.
	/// </summary>
	public PlayerAnimator.State State
	{
		get { return playerAnimator.state; }
		set { playerAnimator.SetState(value); }
	}

	public int TeamNum
	{
		get { return teamNum; }
		// Assigning a team also points targetBasket at the court's right basket whatever the
		// value, so a TargetBasket set earlier must be set again afterwards.
		set { 	teamNum = value;
				targetBasket = SingletonScript<CourtManager>.i.RightBasket; }
	}
	
	public float CourtSide
	{
		get { return courtSide; }
		set { courtSide = value; }
	}

	public int PlayerNum
	{
		get { return playerNum; }
		set { playerNum = value; }
	}

	public Player Teammate
	{
		get { return teammate; }
		set { teammate = value; }
	}

	public Basket TargetBasket
	{
		get { return targetBasket; }
		set { targetBasket = value; }
	}

	public int PointsInARow
	{
		get { return pointsInARow; }
	}

	public int ShotsInARow
	{
		get { return shotsInARow; }
	}

	public Ball HoldingBall
	{
		get { return holdingBall; }
	}

	public float BaseSpeed
	{
		get { return baseSpeed; }
		set { baseSpeed = value; }
	}

	public float CurrentSpeed
	{
		get { return currentSpeed; }
		set { currentSpeed = value; }
	}
	
	public float DunkPower
	{
		get { return dunkPower; }
		set { dunkPower = value; }
	}
	
	public float TimeSinceLastShot
	{
		get { return timeSinceLastShot; }
	}
	
	public bool HasShot
	{
		get { return hasShot; }
	}

	public int CurrentDunkNumber
	{
		get { return currentDunkNumber; }
	}

	public bool SettingShoes
	{
		get { return settingShoes; }
		set { settingShoes = value; }
	}

	// 0-1, uses syncing with animation time
	public float DunkTime
	{	
		get
		{
			return dunkTime / dunkTimeOfImpact;
		}
	}

	public float LastPlayerUpdateTime
	{
		get { return lastPlayerUpdateTime; }
		set { lastPlayerUpdateTime = value; }
	}

	// Stats
	public int ShotsAttempted
	{
		get { return shotsAttempted; }
	}
	public int ShotsMade
	{
		get { return shotsMade; }
	}
	public int ShotsMissed
	{
		get { return shotsMissed; }
	}
	public int ShotsAttempted3Pt
	{
		get { return shotsAttempted3Pt; }
	}
	public int ShotsMade3Pt
	{
		get { return shotsMade3Pt; }
	}
	public int Blocks
	{
		get { return blocks; }
	}
	public int Steals
	{
		get { return steals; }
	}
	public int DunksAttempted
	{
		get { return dunksAttempted; }
	}
	public int PerfectShots
	{
		get { return perfectShots; }
	}
	public int Dunks
	{
		get { return dunks; }
	}
	public int PerfectDunks
	{
		get { return perfectDunks; }
	}
	public int MostShotsInARow
	{
		get { return mostShotsInARow; }
	}

	public bool DidMove
	{
		get { return didMove; }
		set { didMove = value; }
	}
	
	/// <summary>
	/// Animator speed is set before Step and before the state switch because the dunk branch
	/// advances dunkTime by playerAnimator.Speed.
	/// </summary>
	void Update() {
		// Dunks follow the global time scale times DunkManager's multiplier, alley-oops play at a
		// fixed 0.3 and every other state at 1.
		if(State == PlayerAnimator.State.Dunking)
			playerAnimator.Speed = Time.timeScale * SingletonScript<DunkManager>.i.SpeedMultiplier;
		else if(State == PlayerAnimator.State.AlleyOoping)
			playerAnimator.Speed = 0.3f;
		else
			playerAnimator.Speed = 1.0f;
		
		playerAnimator.Step();
		UpdateAudio();
		
		switch(State) {
		// t is taken before shootTime advances, so the first frame evaluates the curve at 0; for
		// example, with a 0.5 s block at shootTime 0.25, t is 0.5.
		case PlayerAnimator.State.Blocking:
			if(shootTime < shootTimeOfImpact) {
				float t = Mathf.Clamp(shootTime, 0, shootTimeOfImpact) / shootTimeOfImpact;
				shootTime += Time.deltaTime * Time.timeScale;
				
				Ball ball = SingletonScript<BallManager>.i.MainBall;
				// Keeps the blocker turned toward whoever holds the main ball during the jump.
				if(ball != null && ball.Owner != null)
					FacePosition(ball.Owner.transform.position);
				
				float height = SingletonScript<AnimationManager>.i.blockJumpHeight;
				float h = blockHeightCurve.Evaluate(t) * height;
				transform.position = new Vector3(transform.position.x, shootStartPos.y + h, transform.position.z);
	
				// The collider grows to 2.3 times its base height and twice its base radius while
				// the blocker is airborne; the else branch restores both.
				characterController.height = characterColliderHeightBase * 2.3f;
				characterController.radius = characterColliderRadiusBase * 2.0f;
			}
			else {
				// Landing restores the collider, lifts the half speed Block set, puts the feet
				// just above the floor and hands over to BlockLanding.
				characterController.height = characterColliderHeightBase;
				characterController.radius = characterColliderRadiusBase;
				currentSpeed = baseSpeed;
				transform.position = new Vector3(transform.position.x, 0.001f, transform.position.z);
				State = PlayerAnimator.State.BlockLanding;
			}
			break;
		// The jump ball holds the player at the start height and, like a block, ends in
		// BlockLanding with collider and speed restored.
		case PlayerAnimator.State.JumpBalling:
			if(shootTime < shootTimeOfImpact) {
				float t = Mathf.Clamp(shootTime, 0, shootTimeOfImpact) / shootTimeOfImpact;
				shootTime += Time.deltaTime * Time.timeScale;
	
				float height = SingletonScript<AnimationManager>.i.shootJumpHeight;
				float h = shootHeightCurve.Evaluate(t) * height;
				transform.position = new Vector3(transform.position.x, shootStartPos.y, transform.position.z);
			}
			else {
				characterController.height = characterColliderHeightBase;
				characterController.radius = characterColliderRadiusBase;
				currentSpeed = baseSpeed;
				transform.position = new Vector3(transform.position.x, 0.001f, transform.position.z);
				State = PlayerAnimator.State.BlockLanding;
			}
			break;				
		// Jump-shot lift is 18% of the configured jump height and is suppressed when jumpVel is
		// zero, so only the backward end-game shot rises and drifts.
		case PlayerAnimator.State.Shooting:
			if(shootTime < shootTimeOfImpact) {
				float t = Mathf.Clamp(shootTime, 0, shootTimeOfImpact) / shootTimeOfImpact;
				shootTime += Time.deltaTime * Time.timeScale;
	
				float height = SingletonScript<AnimationManager>.i.shootJumpHeight;
				float h = shootHeightCurve.Evaluate(t) * height * 0.18f;
				if(jumpVel == Vector3.zero) {
					h = 0.0f;
				}
				// Drift is the horizontal part of jumpVel scaled by the drop-off curve; with
				// jumpVel (0,0,-2) and a curve value of 1 the player moves 2 units per second away
				// from the basket.
				Vector3 append = SingletonScript<AnimationManager>.i.exponentialDropoffCurve.Evaluate(t) * jumpVel;
				append.y =  0.0f;
				transform.position = new Vector3(transform.position.x, shootStartPos.y + h, transform.position.z) + (append * Time.deltaTime);
			}
			else {
				// After the shot the player lands and PlayerManager ignores this player's ball
				// collisions for 1.2 seconds.
				State = PlayerAnimator.State.Landing;
				StartCoroutine(DelayGrabbingBall(1.2f));
				transform.position = new Vector3(transform.position.x, 0.001f, transform.position.z);
			}
			break;
		case PlayerAnimator.State.Dunking:
		case PlayerAnimator.State.AlleyOoping:
			// dunkTime grows by animator-speed-scaled time, so the body keeps pace with the slowed
			// clip; for a 2 s clip at speed 0.3 and 60 fps it takes about 400 frames.
			if (dunkTime < dunkTimeOfImpact) {
				dunkTime += Time.deltaTime * playerAnimator.Speed;
				
				float t = Mathf.Clamp(dunkTime, 0, dunkTimeOfImpact) / dunkTimeOfImpact;
				float dunkSpeedCurveValue = dunkSpeedCurve.Evaluate(t);
				// Horizontal position is interpolated from start to target, while height is the
				// speed curve's value times the target height rather than an interpolation.
				Vector3 pos =  Vector3.Lerp(dunkStartPos, dunkTargetPos, t);
				pos.y = dunkSpeedCurveValue * dunkTargetPos.y;
				transform.position = new Vector3(pos.x, pos.y, pos.z);
				
				// The collider center follows the hips bone's local height times the model's
				// scale, so collisions track the body during the dunk.
				characterController.center = new Vector3(0, animator.GetBoneTransform(HumanBodyBones.Hips).localPosition.y * playerAnimator.transform.localScale.y, 0);
			}
			else {
				// Finished dunk
				playerAnimator.FinishedDunking();
				// The finish order matters: animator and collider reset, snap to the target, 3 s
				// of ignored ball collisions, then stats and scoring.
				characterController.center = characterColliderCenterBase;

				Vector3 pos = dunkTargetPos;
				transform.position = new Vector3(pos.x, pos.y, pos.z);
				
				StartCoroutine(DelayGrabbingBall(3.0f));
				
				// stop standing still, now they will bounce to idle
				animator.SetFloat("Speed", 0);
				// Must be read here, before State becomes Hanging below, or the dunk type would be
				// lost.
				ShotType shotType = State == PlayerAnimator.State.Dunking ? ShotType.Dunk : ShotType.AlleyOop;
				targetBasket.DunkBend();
				// Stats and dunkFinishedEvent are updated before the ball scores or misses.
				DunkFinished();

				// Any results string other than exactly "NNN" scores DunkPoints and breaks the
				// basket; both branches then hang and let HangHelper move the player to Landing.
				if(SingletonScript<DunkManager>.i.AnalyticsDunkResults != "NNN")
				{
					holdingBall.Score(targetBasket, SingletonScript<DunkManager>.i.DunkPoints, shotType);
					targetBasket.Break();
					State = PlayerAnimator.State.Hanging;
					StartCoroutine(HangHelper());
				}
				else
				{
					holdingBall.DunkMiss(targetBasket, courtSide);
					State = PlayerAnimator.State.Hanging;
					StartCoroutine(HangHelper());
				}
			}
			break;
		// Pins the player at the dunk target every frame until HangHelper switches to Landing; the
		// height comes from the speed curve's end value together with the start and target
		// heights.
		case PlayerAnimator.State.Hanging:
			Vector3 posH = dunkTargetPos;
			posH.y = Mathfx.Lerp(dunkStartPos.y, dunkTargetPos.y, dunkSpeedCurve.Evaluate(1));
			transform.position = new Vector3(posH.x, posH.y, posH.z);
			break;
		case PlayerAnimator.State.Landing:
			// Pushes down one unit per second of deltaTime through the controller, and only while
			// the controller is enabled.
			if(characterController.enabled)
				characterController.Move(Vector3.up * -Time.deltaTime);
			break;
		// During the first 0.75 of the stun clip's time the player slides backwards at up to 18
		// units per second; at time 0.375 the curve is read at 0.5 and the speed is 18 times that
		// value.
		case PlayerAnimator.State.Stunned:
			Vector3 backDir = -transform.forward;
			backDir.y = 0.0f;
			if(playerAnimator.AnimationTime(0) < 0.75f)
			{
				float backSpeed = Mathf.Lerp(0.0f, 18.0f, SingletonScript<AnimationManager>.i.stunBackwardsCurve.Evaluate(Mathf.InverseLerp(0.0f, 0.75f, playerAnimator.AnimationTime(0))));
				transform.position += backDir * backSpeed * Time.deltaTime;
			}
			break;
		}
		
		// Snap to ground
		if(State == PlayerAnimator.State.Idle) {
			if(characterController.enabled)
			{
				if(characterController.isGrounded == false) {
					characterController.Move(Vector3.up * -Time.deltaTime * 20);
				}
				else { // we're on the ground, but make sure we're not floating because of control
					transform.position = new Vector3(transform.position.x, 0.01f, transform.position.z);
				}
			}
		}
		
		// Extra
		timeSinceLastShot += Time.deltaTime;
		secondsSinceShootJump += Time.deltaTime;
	}
	
	/// <summary>
	/// Disables this player's ball collisions through PlayerManager for t seconds of scaled time,
	/// then enables them again.
	/// </summary>
	IEnumerator DelayGrabbingBall(float t) {
		SingletonScript<PlayerManager>.i.IgnoreBallCollisions(this, true);
		yield return new WaitForSeconds(t);
		SingletonScript<PlayerManager>.i.IgnoreBallCollisions(this, false);
	}
	
	/// <summary>
	/// Runs after Update, so the shadow and the below-ground check see this frame's final position.
	/// </summary>
	void LateUpdate() {
	    if (shadowTransform.GetComponent<Renderer>().enabled) {
			// Height maps 0..8 to 0..1; at y 4 the shadow, kept flat at y 0.1 under the player, is
			// scaled halfway between 3.5 and 5 and drawn at half alpha.
			float heightFromGround = Mathf.Clamp01(Mathf.InverseLerp(0, 8, transform.position.y));
			shadowTransform.position = new Vector3(transform.position.x,  0.1f, transform.position.z);
			shadowTransform.localScale = Vector3x.Berp(Vector3.one * 3.5f, Vector3.one * 5.0f, heightFromGround);
			shadowTransform.GetComponent<Renderer>().material.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), heightFromGround);
		}
		
		// Any frame that ends more than 0.1 below the floor is logged and put back at 0.001.
		if(transform.position.y < -0.1f) {
			Debug.Log("Error, player is below the ground", gameObject);
			transform.position = new Vector3(transform.position.x, 0.001f, transform.position.z);
		}
	}
	
	#region Audio
	
	void UpdateAudio() {
		// Audio is skipped when time is nearly stopped and throughout dunks.
		if(Time.timeScale < 0.01f)
			return;

		if(playerAnimator.state == PlayerAnimator.State.Dunking)
			return;
		
		// The start clip plays only on the frame IsMoving turns true, and a random end clip only
		// on the frame it turns false.
		if(IsMoving() && movedLastFrame == false) {
			SingletonScript<AudioManager>.i.PlayClipAtPosition(SingletonScript<PlayerManager>.i.startMoveClip, transform.position, 1.0f, Random.Range(0.8f, 1.1f));
		}
		else if(IsMoving() == false && movedLastFrame == true) {
			SingletonScript<AudioManager>.i.PlayClipAtPosition(SingletonScript<PlayerManager>.i.endMoveClips[Random.Range(0, SingletonScript<PlayerManager>.i.endMoveClips.Length)], transform.position, 1.0f, Random.Range(0.8f, 1.1f));
		}

		if(playerAnimator.state == PlayerAnimator.State.Idle && IsMoving()) {
			// Uses the fractional part of layer 0's time scaled by the "Speed" parameter; a
			// footstep plays when that value crosses 0, 0.2 or 0.65 since last frame, so at speed
			// 1 going from 0.18 to 0.23 plays one.
			float t = (float)(playerAnimator.AnimationTime(0) - System.Math.Floor(playerAnimator.AnimationTime(0)));
			
			float animationSpeed = animator.GetFloat("Speed");
			t *= animationSpeed;
	
			if(IsMoving()) {
				if((t > 0.0f && lastAnimationTime <= 0.0f) ||
					(t > 0.2f && lastAnimationTime <= 0.2f) ||
					(t > 0.65f && lastAnimationTime <= 0.65f)) {
				
					PlayFootstep(animationSpeed * 100);
				}
			}
			lastAnimationTime = t;
		}
		
		// Recorded after the comparisons above so the next frame can detect start and stop
		// transitions.
		movedLastFrame = IsMoving();
	}
	
	/// <summary>
	/// The first call picks a random starting clip; each call then advances the index through
	/// Mathfx.RepeatRange bounded by 0 and the last clip index.
	/// </summary>
	void PlayFootstep(float volume) {
		if(nextFootstepClip == -1)
			nextFootstepClip = Random.Range(0, SingletonScript<PlayerManager>.i.footstepClips.Length);

		SingletonScript<AudioManager>.i.PlayClipAtPosition(SingletonScript<PlayerManager>.i.footstepClips[nextFootstepClip], transform.position, 1.0f, Random.Range(0.8f, 1.1f));
		nextFootstepClip = Mathfx.RepeatRange(nextFootstepClip + 1, 0, SingletonScript<PlayerManager>.i.footstepClips.Length - 1);
	}
	
	#endregion
	
	#region Player Action Methods
	
	/// <summary>
	/// Grabbing the ball already held does nothing; otherwise the upper-body layer is turned fully
	/// on, except during an alley-oop, and "Has Ball" is set. State is not changed here.
	/// </summary>
	public void GrabBall(Ball ball) {
		if(holdingBall == ball)
			return;

		holdingBall = ball;
		if(State != PlayerAnimator.State.AlleyOoping)
			animator.SetLayerWeight(1, 1.0f);
		animator.SetBool("Has Ball", true);
	}
	
	/// <summary>
	/// Ignored unless the given ball is the one held, so a stale reference cannot clear another
	/// ball.
	/// </summary>
	public void DropBall(Ball ball) {
		if(holdingBall != ball)
			return;

		holdingBall = null;
		playerAnimator.DropBall();
	}
	
	public void Idle() {
		State = PlayerAnimator.State.Idle;
	}
	
	/// <summary>
	/// One-shot animations block movement, except while blocking or taunting.
	/// </summary>
	public bool CanMove() {
		if(playerAnimator.PlayingOneShotAnimation() && (State != PlayerAnimator.State.Blocking && State != PlayerAnimator.State.Taunting)) {
			return false;
		}
		return true;
	}
	
	// Direction should be normalized
	public void Move(Vector3 movementDirection) {
		// The "Speed" parameter is the ratio to baseSpeed; for example, 11.5 over 23 gives 0.5.
		float speed = currentSpeed;
		
		animator.SetFloat("Speed", speed / baseSpeed);

		// movement script
		if(State != PlayerAnimator.State.Blocking && State != PlayerAnimator.State.JumpBalling) {
			characterController.Move(movementDirection * speed * Time.deltaTime);
		
		} else {
			transform.position += movementDirection * speed * 0.4f * Time.deltaTime;
		}
		
		// Facing follows movement except in first-person view, while blocking or for a zero
		// vector.
		if(!SingletonScript<GameCamera>.i.firstPersonView && State != PlayerAnimator.State.Blocking && movementDirection != Vector3.zero) {
			transform.rotation = Quaternion.LookRotation(movementDirection);
		}

		previousMovementDir = movementDirection;
		
		didMove = true;
	}
	
	/// <summary>
	/// Ignored while already taunting, while holding a ball or during a one-shot animation; -1
	/// picks 1, 2 or 3 at random.
	/// </summary>
	public void Taunt(int tauntNum, bool playAudio = true) {
		if(playerAnimator.Taunting)
			return;
		if(holdingBall != null || playerAnimator.PlayingOneShotAnimation())
			return;
		if(tauntNum == -1)
			tauntNum = UnityEngine.Random.Range(1, 4);
		playerAnimator.Taunt(tauntNum);
	}
	
	public bool IsTaunting() {
		return State == PlayerAnimator.State.Taunting;
	}
	
	public bool IsDunking() {
		return State == PlayerAnimator.State.Dunking;
	}
	
	/// <summary>
	/// Returns -1 outside Dunking, alley-oops included; otherwise the clamped 0..1 progress.
	/// </summary>
	public float DunkAnimationTime() { // 0 - 1
		if(State != PlayerAnimator.State.Dunking)
			return -1;
		return Mathf.Clamp(dunkTime, 0, dunkTimeOfImpact) / dunkTimeOfImpact;
	}
	
	public bool IsStealing() {
		return State == PlayerAnimator.State.Stealing;
	}

	/// <summary>
	/// Hanging and BlockLanding count as landing, which is what makes CanBlock refuse during them.
	/// </summary>
	public bool IsLanding() {
		return State == PlayerAnimator.State.Landing || State == PlayerAnimator.State.Hanging || State == PlayerAnimator.State.BlockLanding;
	}
	
	public static float MaxDunkDistance() {
		return 32f;
	}
	
	/// <summary>
	/// Returns true only when CanShoot passes and no one-shot animation is playing.
	/// </summary>
	public bool CanDunk(bool ignorePowerBar = false) {
		float maxDunkDistance = MaxDunkDistance();
		float maxDunkDistanceSqr = maxDunkDistance * maxDunkDistance;
		
		Vector3 playerPos = transform.position;
		playerPos.y = 0;

		if (CanShoot() == false) {
			return false;
		}
		
		if (playerAnimator.PlayingOneShotAnimation() == true) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// A shot needs no dunk in progress, no shooting, dunking, passing or blocking state, no
	/// teammate mid-pass, and a ball owned by this player that is neither being passed nor already
	/// shot.
	/// </summary>
	public bool CanShoot() {
		if(SingletonScript<DunkManager>.i.Dunking)
			return false;

		if(State == PlayerAnimator.State.Shooting || State == PlayerAnimator.State.Dunking || State == PlayerAnimator.State.Passing || State == PlayerAnimator.State.Blocking) {
			return false;
		}
		if(teammate != null && teammate.State == PlayerAnimator.State.Passing) {
			return false;
		}
		if(holdingBall == null || holdingBall.Owner != this) {
			return false;
		}
		if(holdingBall.state == Ball.State.Passing || holdingBall.IsShooting()) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// A pass needs a held ball, a teammate who holds none, no one-shot animation and the ball's
	/// own permission.
	/// </summary>
	public bool CanPass() {
		if(holdingBall == null)
			return false;
		if(teammate == null)
			return false;
			
		if(playerAnimator.PlayingOneShotAnimation())
			return false;
		
		if(!holdingBall.CanPass())
			return false;

		if(holdingBall != null && teammate.HoldingBall != null)
			return false;

		return true;
	}
	
	public bool IsPassing() {
		return State == PlayerAnimator.State.Passing;
	}
	
	public bool IsStunned() {
		return State == PlayerAnimator.State.Stunned;
	}
	
	/// <summary>
	/// A null ball passes the ball checks; in multiplayer games only PlayerManager's main player
	/// may pick up.
	/// </summary>
	public bool CanPickUpBall(Ball ball) {
		if(holdingBall != null)
			return false;
		
		if(playerAnimator.PlayingOneShotAnimation() == true && State != PlayerAnimator.State.Taunting) {
			return false;
		}
		
		if(ball != null) {
			if(!ball.CanPickUp)
				return false;
			
			if (ball.IsShooting()) {
				return false;
			}
		}
		
		if(SingletonScript<MultiplayerGameManager>.i.multiplayerGame && !ManageNetworkPlayer())
			return false;
		
		return true;
	}
	
	/// <summary>
	/// Players ignore their own held ball, balls owned by their team (themselves included) and all
	/// balls while stealing, stunned or passing.
	/// </summary>
	public void CollideWithBall(Ball ball) {
		if (holdingBall == ball) {
			return;
		}

		if (ball.Owner != null && ball.Owner.TeamNum == teamNum) {
			return;
		}
		
		if (IsStealing()) {
			return;
		}
		
		if (IsStunned()) {
			return;
		}
		
		if(IsPassing()) {
			return;
		}
		
		bool ballHasNoOwner = ball.Owner == null;
		// A pass counts as interceptable only while the ball is passing and the pass has not been
		// received.
		bool ballHasPassToOther = ball.IsPassing() && ball.RecievedPass == false;
		bool ballIsShooting = ball.IsShooting();
		
		// Steal
		if(ballHasPassToOther && ball.Owner != this && holdingBall == null && !IsBlocking()) {
			Debug.Log("stolen");
			steals++;
			ball.Follow(this);
		}
		// Ball blocking
		else if(ballIsShooting) {
			Debug.Log("block");
			SingletonScript<CourtManager>.i.Block(this, ball);
			
			if(ball.GetComponent<Rigidbody>().velocity.y > 0.0f) {
				
			// Successful block
				if(State == PlayerAnimator.State.Blocking) {
					blocks++;
				}
			}
			else if(ball.Owner != null) {
				Debug.Log("goal tending");
				SingletonScript<CourtManager>.i.Score(ball.Owner, ball, ball.ShotWorth, ball.ShotType);// Score for the ball owner, if there is one
			}
			if(State == PlayerAnimator.State.Blocking)
				playerAnimator.DunkSlap();
			ball.Block();
		}
		// Regular pickup
		else if(CanPickUpBall(ball)) {
			// Ball is free or on the ground
			if(ballHasNoOwner || ballHasPassToOther) {
				ball.Follow(this);
				Grab();
			}
		}
	}

	/// <summary>
	/// Dribbling means holding the ball with no one-shot animation and the animator's Idle value at
	/// 0.
	/// </summary>
	public bool IsDribbling() {
		if (holdingBall != null && !playerAnimator.PlayingOneShotAnimation() && playerAnimator.Idle == 0) {
			return true;
		}
		return false;
	}
	
	public bool CanBlock() {
		if (playerAnimator.PlayingOneShotAnimation()) {
			return false;
		}
		if(IsLanding()) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// networkOverride skips CanBlock; the block reuses the jump-shot timing fields and halves
	/// speed until the landing in Update restores it.
	/// </summary>
	public void Block(bool networkOverride = false) {
		if(CanBlock() == false && !networkOverride) {
			return;
		}
		
		jumpVel = Vector3.zero;
		// Faces the target basket, as FacePosition does.
		Vector3 towardsTarget = new Vector3(targetBasket.RimCenterPosition().x - transform.position.x, 0, targetBasket.RimCenterPosition().z - transform.position.z).normalized;
		transform.rotation = Quaternion.Euler(0, Mathf.Atan2(towardsTarget.x, towardsTarget.z) * Mathf.Rad2Deg, 0);
		
		shootStartPos = transform.position;
		shootTime = 0.0f;
		shootTimeOfImpact = SingletonScript<AnimationManager>.i.blockAnimationLength;
		State = PlayerAnimator.State.Blocking;
		
		currentSpeed = baseSpeed * 0.5f;
	}
	
	/// <summary>
	/// A jump ball reuses the shot timing fields with the jump-ball clip's length and halves speed
	/// until landing.
	/// </summary>
	public void JumpBall(Vector3 jumpV) {
		jumpVel = jumpV;

		shootStartPos = transform.position;
		shootTime = 0.0f;
		shootTimeOfImpact = SingletonScript<AnimationManager>.i.jumpBallAnimationLength;
		State = PlayerAnimator.State.JumpBalling;
		
		currentSpeed = baseSpeed * 0.5f;
	}
	
	/// <summary>
	/// Dunking always reads as not shooting, even while shootingBall is still set.
	/// </summary>
	public bool IsShooting() {
		if (State == PlayerAnimator.State.Dunking)
			return false;
		return shootingBall || State == PlayerAnimator.State.Shooting;
	}
	
	public bool IsBlocking() {
		return State == PlayerAnimator.State.Blocking;
	}

	public void Pass() {
		if(!CanPass()) {
			return;
		}
		State = PlayerAnimator.State.Passing;
		StartCoroutine(PassHelper());
	}
	
	/// <summary>
	/// Turns toward the teammate every frame for 0.12 seconds, then passes and drops the ball;
	/// CanPass has already guaranteed a teammate exists.
	/// </summary>
	IEnumerator PassHelper() {
		// Hold on a second
		float timer = 0.0f;
		while(timer < 0.12f) {
			timer += Time.deltaTime;
			FacePosition(teammate.transform.position);
			yield return null;
		}
		if(holdingBall)
			holdingBall.Pass();
		DropBall(holdingBall);
	}
	
	/// <summary>
	/// Sets up the jump shot that Update animates: random shoot animation 0 or 1, jump sound,
	/// timing fields, shot timer and shot clock reset.
	/// </summary>
	void Shoot(Vector3 vel, bool jumpBackwards = false) {
		State = PlayerAnimator.State.Shooting;
		playerAnimator.animator.SetBool("Is Shooting", false);
		playerAnimator.animator.SetFloat("Shoot Anim", Random.Range(0, 2));
		SingletonScript<AudioManager>.i.PlayClipAtPosition(SingletonScript<PlayerManager>.i.jumpClips[UnityEngine.Random.Range(0, SingletonScript<PlayerManager>.i.jumpClips.Length)], transform.position, 1.0f, Random.Range(0.9f, 1.0f));
		if(jumpBackwards) {
			// A backward jump drifts 2 units per second directly away from the rim; with the
			// basket straight ahead on +z, jumpVel becomes (0,0,-2).
			Vector3 towardsTarget = new Vector3(targetBasket.RimCenterPosition().x - transform.position.x, 0, targetBasket.RimCenterPosition().z - transform.position.z).normalized;
			jumpVel = new Vector3(towardsTarget.x * -2.0f, 0.0f, towardsTarget.z * -2.0f) ;
		}
		else {
			jumpVel = Vector3.zero;
		}
		
		shootStartPos = transform.position;
		shootTime = 0.0f;
		shootTimeOfImpact = SingletonScript<AnimationManager>.i.shootAnimationLength;
		timeSinceLastShot = 0.0f;
		hasShot = true;
		SingletonScript<CourtManager>.i.ResetShotClock();
	}
	
	/// <summary>
	/// FacePosition replaces the whole rotation, so the rot passed in is overwritten by a turn
	/// toward the basket; speed is zeroed.
	/// </summary>
	public void Position(Vector3 pos, Quaternion rot) {

		transform.position = pos;
		transform.rotation = rot;
		FacePosition(targetBasket.RimCenterPosition());
		CurrentSpeed = 0.0f;
	}
	
	public void RotateToFace(Vector3 faceDirection) {
		// Started by string name, as in Dunk and AlleyOop, so these turns can be stopped by name.
		StartCoroutine("RotateToDirection", faceDirection);
	}
	
	IEnumerator RotateToDirection(Vector3 faceDirection) {
		float timer = 0.0f;
		float length = 0.2f;
		Quaternion startRot = transform.rotation;
		// Yaw comes from atan2(x, z); for example, direction (1,0,0) gives 90 degrees.
		Quaternion targetRot = Quaternion.Euler(0, Mathf.Atan2(faceDirection.x, faceDirection.z) * Mathf.Rad2Deg, 0);
		
		while(timer < length) {
			// Eases over 0.2 seconds along turnCurve, then sets the exact final yaw, since the
			// loop stops before reaching 1.
			transform.rotation = Quaternion.Slerp(startRot, targetRot, turnCurve.Evaluate(timer / length));
			timer += Time.deltaTime;
			yield return null;
		}
		transform.rotation = Quaternion.Euler(0, Mathf.Atan2(faceDirection.x, faceDirection.z) * Mathf.Rad2Deg, 0);
	}
	
	/// <summary>
	/// An alley-ooping player keeps that state rather than switching to Grabbing.
	/// </summary>
	public void Grab() {
		if(State != PlayerAnimator.State.AlleyOoping)
			State = PlayerAnimator.State.Grabbing;
	}
	
	public bool IsShootingBall() {
		return shootingBall;
	}
	
	/// <summary>
	/// Shoot is called with false, which sets jumpVel to zero, so a standing shot neither rises nor
	/// drifts.
	/// </summary>
	public void StandShoot(Vector3 jumpVel) {
		if(CanShoot() == false) {
			return;
		}
		
		Shoot(jumpVel, false);
		State = PlayerAnimator.State.Shooting;
		
		shootingBall = true;
		
		// From five made shots in a row on, every shot starts Blaze.
		if(shotsInARow >= 5) {
			StartCoroutine("Blaze");
		}
		
		secondsSinceShootJump = 0.0f;
	}
	
	/// <summary>
	/// After 0.3 seconds the ball blazes only if it is still held and GameManager's last-ball flag
	/// is off.
	/// </summary>
	IEnumerator Blaze() {
		yield return new WaitForSeconds(0.3f);
		if (holdingBall && !(SingletonScript<GameManager>.i.ShotLastBall)) {
			holdingBall.Blaze();
		}
	}
	
	// Separate function is called from animator Key Event
	public void ShootRelease(Vector3 shootOffset) {
		// Only a shot started by StandShoot or EndGameShootHelper can be released.
		if(!shootingBall) {
			return;
		}
		
		StartCoroutine(ShootReleaseHelper(shootOffset));
	}
	
	/// <summary>
	/// The release order is: animator release, preShootEvent, a wait until 0.2 seconds after the
	/// jump, the synced delay, hand release, then ball.Shoot before DropBall clears holdingBall.
	/// </summary>
	IEnumerator ShootReleaseHelper(Vector3 shootOffset) {
		playerAnimator.ShootRelease();

		if(holdingBall && preShootEvent != null)
			preShootEvent(this, holdingBall, ShotType.Jump);
		
		while(secondsSinceShootJump < 0.2f) // adjust if the shooting animation ever changes
			yield return null;
		
		yield return new WaitForSeconds(shootBallAfterSeconds * 0.033f); // to sync up player release animation

		playerBallHand.HoldBall("Release");
		
		shootingBall = false;
		
		if(holdingBall) {
			holdingBall.Shoot(shootOffset);
			DropBall(holdingBall);
		}
	}
	
	public void ShootBall(Vector3 offset) {
		StartCoroutine("ShootBallHelper", offset);
	}
	
	/// <summary>
	/// Checks CanShoot, starts a standing shot and releases it 0.2 seconds later; StandShoot checks
	/// CanShoot again.
	/// </summary>
	IEnumerator ShootBallHelper(Vector3 offset) {
		if(!CanShoot()) {
			Debug.Log("can't shoot ball");
			yield break;
		}

		StandShoot(Vector3.zero);
		
		yield return new WaitForSeconds(0.2f); // to sync up release anim
		
		ShootRelease(offset);
	}
	
	public void EndGameShoot(Vector3 offset) {
		StartCoroutine(EndGameShootHelper(offset));
	}
	
	/// <summary>
	/// Starts a backward-jumping shot and restarts the "Jump Shoot" clip; it does not release the
	/// ball itself, so ShootRelease must follow while shootingBall is true.
	/// </summary>
	IEnumerator EndGameShootHelper(Vector3 offset) {
		
		if(CanShoot() == false) {
			yield break;
		}
		
		Shoot(jumpVel, true);
		shootingBall = true;
		playerAnimator.animator.Play("Jump Shoot", 0, 0);
		
		float timer = 0.0f;
		float length = 0.2f;
		while(timer < length) {
			timer += Time.deltaTime;
			yield return null;
		}
	}

	public bool IsMoving() {
		return didMove;
	}

	public Vector3 MovementDir()
	{
		return previousMovementDir;
	}
	
	/// <summary>
	/// Needs a held ball, since holdingBall.Dunk() is called; it empties the dunk bar, turns toward
	/// the rim and uses the given dunk number or a random one.
	/// </summary>
	public void Dunk(int dunkNum = -1) {
		dunkPower = 0;
		
		Vector3 towardsTarget = new Vector3(targetBasket.RimCenterPosition().x - transform.position.x, 0, targetBasket.RimCenterPosition().z - transform.position.z).normalized;
		StartCoroutine("RotateToDirection", towardsTarget);

		currentDunkNumber = dunkNum != -1 ? dunkNum : SingletonScript<AnimationManager>.i.GetRandomDunkNum(SingletonScript<PlayerManager>.i.MainPlayer == this);
		State = PlayerAnimator.State.Dunking;
		animator.SetInteger("Dunk", currentDunkNumber);
		
		dunkStartPos = transform.position;
		dunkTime = 0.0f;
		dunkTimeOfImpact = SingletonScript<AnimationManager>.i.dunkAnimations[currentDunkNumber].length;
		
		Vector3 target = targetBasket.dunkTargetTransform.position;
		Vector3 diff = target - transform.position;
		diff.y = 0;
		diff = diff.normalized;
		// The target is pulled back toward the player by the collider radius and pushed along the
		// approach by dunkOffset; approaching along +x with radius 1 and offset 0.5 ends 0.5 short
		// of the target in x.
		dunkTargetPos = new Vector3(target.x, transform.position.y, target.z) + (diff * -characterController.radius) + (diff * targetBasket.dunkOffset);

		SingletonScript<AudioManager>.i.PlayClipAtPosition(SingletonScript<PlayerManager>.i.dunkStepsClip, transform.position, 1.0f, Random.Range(0.9f, 1.0f));
		
		holdingBall.Dunk();

		if(dunkStartEvent != null)
			dunkStartEvent(this);
	}
	
	/// <summary>
	/// Needs a teammate and no dunk or alley-oop already under way.
	/// </summary>
	public bool CanAlleyOop() {
		if(teammate == null)
			return false;

		if(State == PlayerAnimator.State.Dunking || State == PlayerAnimator.State.AlleyOoping)
			return false;
		
		return true;
	}
	
	/// <summary>
	/// Sets up the same body path as Dunk but does not touch currentDunkNumber or dunk power, plays
	/// no sound, does not call the ball's Dunk and raises no event.
	/// </summary>
	public void AlleyOop(bool forced = false) {
		if (CanAlleyOop() == false) {
			return;
		}
		
		Vector3 towardsTarget = new Vector3(targetBasket.RimCenterPosition().x - transform.position.x, 0, targetBasket.RimCenterPosition().z - transform.position.z).normalized;
		StartCoroutine("RotateToDirection", towardsTarget);

		int dunkNumber = SingletonScript<AnimationManager>.i.GetRandomDunkNum(SingletonScript<PlayerManager>.i.MainPlayer == this);
		State = PlayerAnimator.State.AlleyOoping;
		animator.SetInteger("Dunk", dunkNumber);

		dunkStartPos = transform.position;
		dunkTime = 0.0f;
		dunkTimeOfImpact = SingletonScript<AnimationManager>.i.dunkAnimations[dunkNumber].length;
		
		Vector3 target = targetBasket.dunkTargetTransform.position;
		Vector3 diff = target - transform.position;
		diff.y = 0;
		diff = diff.normalized;
		dunkTargetPos = new Vector3(target.x, transform.position.y, target.z) + (diff * -characterController.radius) + (diff * targetBasket.dunkOffset);
	}
	
	public bool CanSteal() {
		if (playerAnimator.PlayingOneShotAnimation()) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// networkOverride skips CanSteal; the player turns toward the pushed player only when
	/// CourtManager returns one.
	/// </summary>
	public void Steal(bool networkOverride = false) {
		if(CanSteal() == false && !networkOverride)
			return;
		State = PlayerAnimator.State.Stealing;
		Player stolenPlayer = SingletonScript<CourtManager>.i.PushPlayer(this);
		if(stolenPlayer != null) {
			FacePosition(stolenPlayer.transform.position);
		}
	}
	
	/// <summary>
	/// CourtManager is told about the stun with the held ball before the ball is marked stolen.
	/// </summary>
	public void Stun(Vector3 pos) {
		State = PlayerAnimator.State.Stunned;
		FacePosition(pos);

		SingletonScript<CharacterManager>.i.stunCrumb.Play();
		
		SingletonScript<CourtManager>.i.Stun(this, holdingBall);
		if(holdingBall != null)
			holdingBall.Stolen();
	}
	
	#endregion
	
	#region Multiplayer Update Methods
	/// <summary>
	/// For players this client does not control, it replays the last movement direction whenever
	/// the game is on and movement is allowed.
	/// </summary>
	private void MultiplayerUpdate() {
		if(!SingletonScript<CourtManager>.i.GameOn)
			return;
		
		if(!ManageNetworkPlayer()) {
			if(CanMove()) {
				Move(previousMovementDir);
			}
			return;
		}
	}

	/// <summary>
	/// Position is replaced only when it differs by more than 0.02 squared, about 0.14 units; for
	/// example, a 0.1-unit gap (0.01 squared) updates only rotation and animation speed.
	/// </summary>
	public void MultiplayerStateUpdate(Vector3 pos, Quaternion rot, float movementSpeed) {
		Vector3 prevPos = transform.position;

		if(!CanMove())
			return;

		if((pos - prevPos).sqrMagnitude > 0.02f)
			MultiplayerMove(pos, rot, movementSpeed);
		else {
			transform.rotation = rot;
			animator.SetFloat("Speed", movementSpeed / baseSpeed);
		}

		currentSpeed = movementSpeed;
	}
	
	/// <summary>
	/// Sets the position directly, bypassing the controller, and takes the facing from the
	/// rotation's forward axis.
	/// </summary>
	private void MultiplayerMove(Vector3 pos, Quaternion rot, float movementSpeed) {
		Vector3 movementDirection = rot * Vector3.forward;
		animator.SetFloat("Speed", movementSpeed / baseSpeed);

		transform.position = pos;

		if(!SingletonScript<GameCamera>.i.firstPersonView && State != PlayerAnimator.State.Blocking && movementDirection != Vector3.zero) {
			transform.rotation = rot;
		}
		
		previousMovementDir = movementDirection;
		
		didMove = true;
	}
	
	/// <summary>
	/// True only for PlayerManager's main player.
	/// </summary>
	public bool ManageNetworkPlayer() {
		if(SingletonScript<PlayerManager>.i.MainPlayer == this)
			return true;
		return false;
	}
	#endregion
	
	#region Utility
	
	// Returns null if there is no opponent
	public Player ClosestOpponent() {

		// Players from the same team, this one included, are skipped; squared distances are
		// compared, and a tie keeps the first found.
		var players = SingletonScript<PlayerManager>.i.Players;
		
		Player closestPlayer = null;
		foreach(Player p in players) {
			if(teamNum == p.TeamNum)
				continue;
			if(closestPlayer == null) {
				closestPlayer = p;
			}
			else {
				// Compare distances
				if((transform.position - p.transform.position).sqrMagnitude < (transform.position - closestPlayer.transform.position).sqrMagnitude) {
					closestPlayer = p;
				}
			}
		}
		
		return closestPlayer;
	}
	
	/// <summary>
	/// Turns only about the vertical axis; when facePos shares the player's x and z, atan2(0, 0) is
	/// 0 and the player faces +z.
	/// </summary>
	public void FacePosition(Vector3 facePos) {
		Vector3 towards = new Vector3(facePos.x - transform.position.x, 0, facePos.z - transform.position.z).normalized;
		transform.rotation = Quaternion.Euler(0, Mathf.Atan2(towards.x, towards.z) * Mathf.Rad2Deg, 0);
	}
	
	/// <summary>
	/// Input is ignored once the bar is full; a value above 0.95 snaps to 1 and notifies
	/// CourtManager once, so 0.9 plus 0.07 becomes 1.
	/// </summary>
	public void IncreaseDunkPower(float amount) {
		if(dunkPower > 0.99f)
			return;
		
		dunkPower = Mathf.Clamp01(dunkPower + amount);
		if(dunkPower > 0.95f) {
			dunkPower = 1.0f;
			SingletonScript<CourtManager>.i.DunkPowerFull(this);
		}
	}
	
	// 	Returns: -2, -1, 0, 1 for very close, close, medium, far or empty
	public int OpponentProximity() {
		// Having no opponent returns 1, the same as far; for example, a distance of 10 returns -1.
		Player closestPlayer = ClosestOpponent();
		if (closestPlayer == null) {
			return 1;
		}
		
		float veryClose = 3.7500002f;
		float closeDistance = 18.75f;
		float mediumDistance = 60.000004f;

		float distance = Vector3.Distance(transform.position, closestPlayer.transform.position);
		if (distance < veryClose)
			return -2;
		if (distance < closeDistance) {
			return -1;
		}
		if (distance < mediumDistance) {
			return 0;
		}
		
		return 1;
	}

	// 0 - left, 1 - right (match teamNum)
	public static float CourtSideForTeam(int t)
	{
		return t == 0 ? -1.0f : 1.0f;
	}
	
	public Vector3 GetDefaultCourtPos()
	{
		// The lower playerNum, or a lone player, takes the first stance; equal numbers put both
		// teammates in the second.
		bool firstPlayerStance = teammate == null || playerNum < teammate.PlayerNum;
		
		// With width 100 and CourtSide 1, the first stance stands at x -25, z 0, and the second at
		// x -30, z 0.32 of depth.
		float xPos = firstPlayerStance ? -CourtSide * Court.current.width * 0.25f :
					-CourtSide * Court.current.width * 0.3f;
		
		float zPos = firstPlayerStance ? 0 : Court.current.depth * 0.32f;
		
		return new Vector3(xPos, 0.01f, zPos);
	}
	
	/// <summary>
	/// Both stances share x at 0.07 of width toward their own side; only z differs, at -0.22 or
	/// 0.32 of depth.
	/// </summary>
	public Vector3 GetDefensiveCourtPos()
	{
		bool firstPlayerStance = teammate == null || playerNum < teammate.PlayerNum;
		
		float xPos = firstPlayerStance ? CourtSide * Court.current.width * 0.07f :
					CourtSide * Court.current.width * 0.07f;
		
		float zPos = firstPlayerStance ? Court.current.depth * -0.22f : Court.current.depth * 0.32f;
		
		return new Vector3(xPos, 0.01f, zPos);
	}
	
	/// <summary>
	/// With width 100, depth 50 and CourtSide 1, the first stance stands at (-10, 0.01, 6) and the
	/// second at (-2.4, 0.01, 0).
	/// </summary>
	public Vector3 GetCenterCourtPos() {
		bool firstPlayerStance = teammate == null || playerNum < teammate.PlayerNum;
		
		float xPos = firstPlayerStance ? -CourtSide * Court.current.width * 0.1f :
					-CourtSide * Court.current.width * 0.024f;
		
		float zPos = firstPlayerStance ? CourtSide * Court.current.depth * 0.12f : 0;
		
		return new Vector3(xPos, 0.01f, zPos);
	}
	
	/// <summary>
	/// Team 0 faces +x and every other team faces -x.
	/// </summary>
	public Quaternion GetCenterCourtRot() {
		if(teamNum == 0)
			return Quaternion.Euler(0, 90, 0);
		else
			return Quaternion.Euler(0, -90, 0);
	}
	
	/// <summary>
	/// Because WaitForSeconds counts scaled time, waiting 0.2 times timeScale lasts about 0.2 real
	/// seconds at any nonzero scale; at 0.5 it waits 0.1 scaled seconds.
	/// </summary>
	IEnumerator HangHelper() {
		yield return new WaitForSeconds(0.2f * Time.timeScale);
		State = PlayerAnimator.State.Landing;
	}
	
	public Vector3 HeadPosition() {
		return animator.GetBoneTransform(HumanBodyBones.Head).position;
	}
	
	/// <summary>
	/// Half the collider height above the feet; the collider's center offset is not applied.
	/// </summary>
	public Vector3 CenterPosition() {
		return transform.position + Vector3.up * characterController.height * 0.5f;
	}
	
	public Vector3 HipsPosition() {
		return animator.GetBoneTransform(HumanBodyBones.Hips).position;
	}
	
	public Vector3 HandPosition() {
		return animator.GetBoneTransform(HumanBodyBones.RightHand).position;
	}
	
	public void FakeSideways(float dir) {
		StartCoroutine(FadeSidewaysHelper(dir));
	}
	
	/// <summary>
	/// Blends "Defender Dir 0" from 0.5 to 0 for a negative dir, or to 1 otherwise, over 0.2
	/// seconds, back to 0.5 over another 0.2, then plays the two-handed hold idle.
	/// </summary>
	IEnumerator FadeSidewaysHelper(float dir) {
		playerAnimator.animator.Play("Idle Blend");
		float side = dir < 0 ? 0.0f : 1.0f;
		
		float timer = 0.0f;
		float length = 0.2f;
		while(timer < length) {
			float anim = Mathf.Lerp(0.5f, side, timer / length);
			playerAnimator.animator.SetFloat("Defender Dir 0", anim);
			timer += Time.deltaTime;
			yield return null;
		}
		
		timer = 0.0f;
		length = 0.2f;
		while(timer < length) {
			float anim = Mathf.Lerp(side, 0.5f, timer / length);
			playerAnimator.animator.SetFloat("Defender Dir 0", anim);
			timer += Time.deltaTime;
			yield return null;
		}
		
		playerAnimator.animator.Play("Idle_HoldBallTwoHands");
	}
	
	/// <summary>
	/// Each call attaches another flame instance to the left foot, rotated 90 degrees about x.
	/// </summary>
	public void FlameUp() {
		Transform leftFoot = animator.GetBoneTransform(HumanBodyBones.LeftFoot);
		
		GameObject flame = Instantiate(SingletonScript<GameManager>.i.onFirePrefab) as GameObject;
		flame.transform.parent = leftFoot;
		flame.transform.localPosition = Vector3.zero;
		flame.transform.localRotation = Quaternion.Euler(90, 0, 0);
	}
	
	// Drains the dunk power when this player misses a jump shot before the bar is full
	private void missEvent(Player player, Ball ball, int points, ShotType shotType) {
		if(player != this)
			return;

		if (shotType != ShotType.Jump) {
			return;
		}
		
		if (dunkPower < 1.0f) {
			SingletonScript<DunkPowerUI>.i.Drain();
			dunkPower = 0.0f;
		}
	}
		
	/// <summary>
	/// Every finished dunk or alley-oop counts as a dunk, an attempt and a streak step; "NNN" then
	/// resets the streak, and "YYY" adds a perfect dunk. mostShotsInARow is not updated here.
	/// </summary>
	private void DunkFinished()
	{
		string analyticsDunkResults = SingletonScript<DunkManager>.i.AnalyticsDunkResults;
		dunks++;
		dunksAttempted++;
		shotsInARow++;
		shotsAttempted++;
		
		if(analyticsDunkResults == "YYY")
			perfectDunks++;

		if(analyticsDunkResults == "NNN")
			shotsInARow = 0;
		
		Debug.Log("dunk finished: "+analyticsDunkResults);
		
		if(dunkFinishedEvent != null)
			dunkFinishedEvent(this, analyticsDunkResults);
	}

	// Called by courtmanager when successful
	public void Score(Ball ball, int points, ShotType shotType) {

		// While the tutorial is visible no stats are recorded.
		if(SingletonScript<Tutorial>.i.Visible)
			return;
		
		// Dunks and alley-oops are counted in DunkFinished instead, so stopping here keeps them
		// from being counted twice.
		if(shotType == ShotType.Dunk || shotType == ShotType.AlleyOop)
			return;
		
		
		shotsAttempted++;
		shotsMade++;
		shotsInARow++;
		pointsInARow += points;
		
		// Only human jump shots show OnFireUI, and only on exactly the fifth in a row; only those
		// update mostShotsInARow.
		if(!computerControlled && shotType == ShotType.Jump) {
			if(shotsInARow == 5) {
				SingletonScript<OnFireUI>.i.Show(this, 2);
			}
			if(shotsInARow > mostShotsInARow) {
				mostShotsInARow = shotsInARow;
			}
		}
	}
	
	public void PerfectShot() {
		perfectShots++;
	}
	
	// Called by courtmanager when unsuccessful
	public void Miss(Ball ball, int points, ShotType shotType) {
		shotsAttempted++;
		shotsMissed++;
		SingletonScript<ChainUI>.i.Hide(true);
		pointsInARow = 0;
		shotsInARow = 0;
	}
	
	public void PlayRandomGameStartAnimation() {
		// randomized is fixed at 1, so "Randomizer" is always 2 and the dribble sounds always
		// start.
		int randomized = 1;
		
		playerAnimator.animator.CrossFade("Game Start Random", 0.0f, 0, 0);
		playerAnimator.animator.SetFloat("Randomizer", randomized * 2);
		
		
		if (randomized == 1) {
			StartCoroutine("DribbleSFXHelper");
		}
	}
	
	/// <summary>
	/// Plays bounce sounds at the main player's position after 1.35 and 2.05 seconds, stopping
	/// early if the main player is shooting or this player holds no ball.
	/// </summary>
	IEnumerator DribbleSFXHelper() {
		var mainPlayer = SingletonScript<PlayerManager>.i.MainPlayer;
		
		yield return new WaitForSeconds(1.35f);
		if (mainPlayer.IsShooting() || holdingBall == null) {
			yield break;
		}
		
		var clip = SingletonScript<BallManager>.i.bounceClips[UnityEngine.Random.Range(0, SingletonScript<BallManager>.i.bounceClips.Length)];
		SingletonScript<AudioManager>.i.PlayClipAtPosition(clip, mainPlayer.transform.position, 1.0f, UnityEngine.Random.Range(0.9f, 1.0f));
		
		yield return new WaitForSeconds(0.7f);
		if (mainPlayer.IsShooting() || holdingBall == null) {
			yield break;
		}
		
		var secondClip = SingletonScript<BallManager>.i.bounceClips[UnityEngine.Random.Range(0, SingletonScript<BallManager>.i.bounceClips.Length)];
		SingletonScript<AudioManager>.i.PlayClipAtPosition(secondClip, mainPlayer.transform.position, 1.0f, UnityEngine.Random.Range(0.9f, 1.0f));
	}
	
	public void PlayRandomIdleAnimation() {
		// Picks 0 or 1; only variant 0 gets dribble sounds.
		int randomized = UnityEngine.Random.Range(0, 2);
		playerAnimator.animator.CrossFade("Idle Random", 0.05f, 0, 0);
		playerAnimator.animator.SetFloat("Randomizer", randomized);
		if (randomized == 0) {
			StartCoroutine("DribbleSFXHelper");
		}
	}
	
	public void PlayHoldBallHipsAnimation() {
		playerAnimator.SetIdle(1);
		playerAnimator.animator.CrossFade("Idle_HoldBallHips", 0.0f, 0, 0);
	}
	
	public void PlayDribbleAnimation()
	{
		playerAnimator.animator.CrossFade("Idle Random", 0.0f, 0, 0);
		playerAnimator.animator.SetFloat("Randomizer", 0);
		StartCoroutine("DribbleSFXHelper");
	}
	
	public void PlayRandomWinAnimation() {
		playerAnimator.animator.CrossFade("Win Random", 0.0f, 0, 0);
		// Picks a variant from 0 to 2 and sets a happy face.
		playerAnimator.animator.SetFloat("Randomizer", UnityEngine.Random.Range(0, 3));
		playerFace.BeHappy();
	}
	
	public void PlayRandomLoseAnimation() {
		playerAnimator.animator.CrossFade("Lose Random", 0.0f, 0, 0);
		playerAnimator.animator.SetFloat("Randomizer", UnityEngine.Random.Range(0, 3));
		playerFace.BeAngry();
	}
	
	public float AnimationTime(int layer) {
		// Keeps the fractional part of the layer's time; for example, 2.3 becomes 0.3.
		return (float)(playerAnimator.AnimationTime(layer) - System.Math.Floor(playerAnimator.AnimationTime(layer)));
	}
	
	void changeBigHeadsEvent(bool en) {
		SetBigHeads(en, true);
	}
	
	void SetBigHeads(bool bigHeads, bool animate=false) {
		// The final scale is set at once; when animating, any running ScaleHeadHelper is stopped
		// by name and restarted.
		animator.GetBoneTransform(HumanBodyBones.Head).localScale = Vector3.one * (bigHeads ? 1.5f : 1.0f);
		if(animate) {
			StopCoroutine("ScaleHeadHelper");
			StartCoroutine("ScaleHeadHelper", bigHeads);
		}
	}
	
	IEnumerator ScaleHeadHelper(bool bigHeads) {
		float timer = 0.0f;
		float length = 0.3f;
		
		// Grows from 1 to 1.5 or shrinks back over 0.3 seconds.
		float start = bigHeads ? 1.0f : 1.5f;
		float end = bigHeads ? 1.5f : 1.0f;
		
		while(timer < length) {
			float headScale = Mathfx.Berp(start, end, timer / length);
			animator.GetBoneTransform(HumanBodyBones.Head).localScale = Vector3.one * headScale;
			timer += Time.deltaTime;
			yield return null;
		}
	}
	
	void qualityChangedEvent(bool highQuality) {
		// The shadow is shown only when the flag is false.
		shadowTransform.GetComponent<Renderer>().enabled = !highQuality;
	}
	
	#endregion

	// 0-1 how hard is it to make this shot from pos?
	// Currently only uses XZ plane, and a straight line without checking against possible obscuring bodies
	public static float ShotDifficulty(Vector3 pos, Basket basket) {
		Vector3 dist = basket.transform.position - pos;
		dist.y = 0;
		
		// The squared horizontal distance is divided by 1600; 20 units gives 0.25, 40 gives 1 and
		// farther positions pass values above 1 to the curve.
		float d = dist.sqrMagnitude / (40 * 40);
		return SingletonScript<AnimationManager>.i.shotDifficultyCurve.Evaluate(d);
	}
}
