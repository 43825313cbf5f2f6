/*
 * Drives the gameplay camera from a single state value: SetState and a few coroutines pick the
 * mode, and LateUpdate or FixedUpdate move the transform toward that mode's target each frame.
 * Modes and coroutines share followTransform, followingPlayer, followingBall and the two smoothing
 * rates, so each switch rewrites those first. Court events turn dunk shots into a dunk-following
 * shot and scores into camera shakes. Coroutines script the first-game pan, the end-game pan and a
 * 360° spin around the player. The static panning flag is true only while the new-game pan runs.
 */
using UnityEngine;
using System.Collections;
public class GameCamera : SingletonScript<GameCamera> 
{
	public bool firstPersonView;
	public enum State
	{
		Idle,
		Action,
		FollowingPlayer,
		FollowingPlayerWhileDunking,
		FollowingBall,
		ZoomOnPlayer,
		PlayerCloseUp,
		StoreInventory,
		FollowTransform,
		FollowTransform2,
		ReplayCamera,
		CenterCourt,
		FollowingSpecificObject
	}
	
	public float titleFOV = 40;
	public float ballShootingFOV = 18;
	public float firstPersonFOV = 46;
	/// <summary>
	/// Rate for the per-frame Lerp factor smoothing * deltaTime: at 60 fps, 5 gives about 0.083 per
	/// frame, while 100 or 1000 pass 1 and Lerp clamps, so the camera snaps.
	/// </summary>
	public float smoothing = 3;
	/// <summary>
	/// Slerp rate for rotation, used only by FollowTransform2 and the ball-following mode.
	/// </summary>
	public float smoothing2;
	
	/// <summary>
	/// Dunk curves are sampled at the player's dunk animation time; the position curves give an
	/// offset in a frame turned -90° from the player.
	/// </summary>
	private AnimationCurve xDunkCurvePos = new AnimationCurve(new Keyframe(0, -40), 
					new Keyframe(0.26f, -18), new Keyframe(0.5f, -12), new Keyframe(1, -18));
	private AnimationCurve yDunkCurvePos = new AnimationCurve(new Keyframe( 0.0f , 8.0f), 
					new Keyframe(0.5f, -3.5f), new Keyframe(1, 0));
	/// <summary>
	/// Chosen at random in SetState whenever the dunk state is entered, before LateUpdate reads it.
	/// </summary>
	private AnimationCurve zDunkCurvePos;
	
	private AnimationCurve xDunkCurveRot = new AnimationCurve(new Keyframe(0, 0), 
					new Keyframe(0.5f, -10), new Keyframe(1, 5));
	private AnimationCurve yDunkCurveRot = new AnimationCurve(new Keyframe(0, 80), 
					new Keyframe(0.5f, 80), new Keyframe(1, 80));
	private AnimationCurve zDunkCurveRot = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
	
	private Ball followingBall;
	public Ball FollowingBall 
	{
		get { return followingBall; }
		set{ followingBall = value; }
	}
	private Player followingPlayer;
	public Player FollowingPlayer
	{
		get { return followingPlayer; }
		set { followingPlayer = value; }
	}
	private Transform followTransform;
	public Transform FollowTransform
	{
		get { return followTransform; }
		set { followTransform = value; }
	}
	
	public static bool panning = false;
	
	private State state;
	public State CameraState
	{
		get { return state; }
	}
	private Vector3 lookAt = Vector3.zero;
	private Camera mainCamera;
	public Camera MainCamera
	{
		get { return mainCamera; }
	}
	private CameraShake shake;
	
	public Camera storeCamera;
	public Camera playerCamera;
	
	public Collider inputBlocker;
	public Collider inputBlockerHalf;
	
	private CameraSway sway;
	public CameraSway CameraSway
	{
		get { return sway; }
	}
	private Vector3 shootingStartPos;
	
	private float timeSincePlayerShot;
		
	public CameraAcceleratedTilt acceleratedTilt;
	public AmplifyMotionEffect blurMotion;
	
	void OnEnable()
	{
		// Each subscription is removed in OnDisable so a disabled camera gets no court events.
		CourtManager.shootEvent += shootEvent;
		CourtManager.scoreEvent += scoreEvent;
		CourtManager.missEvent += missEvent;
		CourtManager.blockEvent += blockEvent;
	}
	void OnDisable()
	{
		CourtManager.shootEvent -= shootEvent;
		CourtManager.scoreEvent -= scoreEvent;
		CourtManager.missEvent -= missEvent;
		CourtManager.blockEvent -= blockEvent;
	}
	
	private GameObject spinAroundGO;
	
	[HideInInspector]public Vector3 ballOffset;
	
	public bool panningForNewGame;
	
	private float xOffset;
	
	void Awake()
	{
		shake = Camera.main.GetComponent<CameraShake>();
		sway = Camera.main.GetComponent<CameraSway>();
		
		mainCamera = Camera.main;
		
		sway.Begin();
		
		blurMotion.enabled = false;
		
		if(DeviceManager.i.IsiPad())
		{
			// On iPad the title FOV grows from 40 to 45.
			titleFOV *= 1.125f;
		}
		
		// Empty helper object that SpinAroundHelper moves as the follow target.
		spinAroundGO = new GameObject();
		spinAroundGO.name = "Spin Around Player";
		
		ShowStoreCamera(false);
	}
	
	public void NewGame( Player p, bool firstGame )
	{
		if(GameManager.i.MultiplayerGame)
		{
			SetFOV(FOVForMode());
			transform.position = Utilityx.FindTransform(p.transform, "shoulder view").position;
			transform.rotation = Utilityx.FindTransform(p.transform, "shoulder view").rotation;
		}
		else
		{
			if(firstGame)
			{
				// Started by name so JumpToGamePos can stop it with
				// StopCoroutine("PanForNewGameHelper").
				StartCoroutine("PanForNewGameHelper", p);
			}
			else
			{
				panningForNewGame = false;
				panning = false;
				SetFOV(FOVForMode());
				transform.position = Utilityx.FindTransform(p.transform, "shoulder view").position;
				transform.rotation = Utilityx.FindTransform(p.transform, "shoulder view").rotation;
			}
		}
	}
		
	/// <summary>
	/// Runs in two phases: a court sweep through SweepTransform, then a 5.5 s glide from a
	/// randomised far shoulder view onto the shoulder view.
	/// </summary>
	IEnumerator PanForNewGameHelper( Player p )
	{
		panningForNewGame = true;
		panning = true;
		
		CameraViewPair viewPair =  Court.current.GetComponentInChildren<StartViewSets>().GetRandomPair();
		SweepTransform.i.Stop();
		// The start pose is queued with time 0, then the sweep runs to the end pose over
		// viewPair.time.
		SweepTransform.i.QueueTransform(viewPair.start, 0, true);
		SweepTransform.i.QueueTransform(viewPair.end, viewPair.time, false);

		FollowTransform = SweepTransform.i.transform;
		// FollowTransform is assigned first because an immediate SetState copies its pose right
		// away.
		SetState(State.FollowTransform, true);
		
		// 1000 makes the Lerp factor clamp to 1, so the camera sits exactly on the sweeping
		// transform.
		smoothing = 1000;
		
		SweepTransform.i.Play();
		while(SweepTransform.i.Running)
		{
			yield return null;
		}
		
		// Assigned directly; Action has no LateUpdate branch, so the loop below is the only code
		// moving the camera.
		state = State.Action;
		
		Transform panStartTransform = Utilityx.FindTransform(p.transform, "shoulder view far");
		Transform panTargetTransform = Utilityx.FindTransform(p.transform, "shoulder view");
		float panTargetFOV = FOVForMode();
		
		Vector3 headPos = p.HeadPosition();
		Vector3 basketDir = p.transform.position - p.TargetBasket.transform.position;
		basketDir.y = 0;
		basketDir = basketDir.normalized;
		// These lines move the "shoulder view far" child transform itself, sideways by
		// Mathfx.RandomSign(10, 20) along the player's right axis and up by 2 to 5 units.
		panStartTransform.position = panStartTransform.position + p.transform.right * Mathfx.RandomSign(10f, 20f);
		panStartTransform.position = panStartTransform.position + Vector3.up * Random.Range( 2f, 5f );
		panStartTransform.LookAt(p.CenterPosition());
		
		
		SetFOV(panTargetFOV);
		
		float timer = 0;
		float length = 5.5f;
		while(timer < length)
		{
			Vector3 pos = Vector3x.Hermite( panStartTransform.position, panTargetTransform.position, timer / length );
			
			transform.position = pos;
			transform.rotation = Quaternion.Slerp( panStartTransform.rotation, panTargetTransform.rotation, timer / length );
			
			// FOV eases from 65 down to the mode FOV together with the move.
			Camera.main.fieldOfView = Mathfx.Hermite( 65, panTargetFOV, timer / length );
			timer += Time.deltaTime;
			yield return null;
		}
	

		// The loop exits with timer / length below 1, so the final FOV is set exactly here.
		SetFOV(panTargetFOV);
		
		panningForNewGame = false;
		panning = false;
				
		yield return null;
	}
	
	public void JumpToGamePos( Player p )
	{
		// Cuts the first-game pan short and puts the camera behind the player with a smooth
		// follow.
		StopCoroutine("PanForNewGameHelper");
		panningForNewGame = false;
		panning = false;
		
		SetFOV(FOVForMode());
		
		// Non-immediate, so the followTransform assigned next is used from the next LateUpdate.
		SetState( State.FollowTransform, false );
		FollowTransform = Utilityx.FindTransform(p.transform, "shoulder view");
		smoothing = 4;
	}
		
	public void EndGame()
	{
		StartCoroutine( EndGamePanHelper() );
	}
	

	
	/// <summary>
	/// Idle stops LateUpdate from moving the camera while this loop eases it over 1.5 s onto the
	/// front-view child, then the coroutine hands off to FollowTransform.
	/// </summary>
	IEnumerator EndGamePanHelper()
	{
		Transform mainPlayerTransform = PlayerManager.i.MainPlayer.transform;
		
		string cameraView = (GameManager.i.ArcadeGame) ? "front view angled" : "front view";
				
		SetState(State.Idle);

		Vector3 targetPos = Utilityx.FindTransform(mainPlayerTransform, cameraView).position;
		Vector3 playerDir = (mainPlayerTransform.position - targetPos).normalized;
		// playerDir points from the view toward the player, so the start lies 4.5 units farther
		// from the player and 1.5 units lower.
		Vector3 startPos = targetPos + playerDir * -4.5f + Vector3.up * -1.5f;
		Quaternion targetRot = Utilityx.FindTransform(mainPlayerTransform, cameraView).rotation;
		
		transform.rotation = targetRot;
		
		float timer = 0;
		float length = 1.5f;
		while(timer < length)
		{
			Vector3 pos = Vector3x.Hermite( startPos, targetPos, timer / length );
			transform.position = pos;
			timer += Time.deltaTime;
			yield return null;
		}
		SetState(State.FollowTransform);
		FollowTransform = Utilityx.FindTransform(mainPlayerTransform, cameraView);

		transform.position = Utilityx.FindTransform(mainPlayerTransform, cameraView).position;
		transform.rotation = Utilityx.FindTransform(mainPlayerTransform, cameraView).rotation;
		
		yield return null;
	}
	
	/// <summary>
	/// Passing immediate with FollowTransform copies the current followTransform pose, so that
	/// target must be set before the call.
	/// </summary>
	public void SetState(State camState , bool immediate = false)
	{
		state = camState;
		
		if(state == State.ReplayCamera)
		{
			transform.position = Court.current.CameraView("Replay View").transform.position;
			transform.rotation = Court.current.CameraView("Replay View").transform.rotation;
			
			lookAt = BallManager.i.MainBall.transform.position + Vector3.up * -2;
			transform.LookAt(lookAt);
		}
		if(state == State.FollowTransform && immediate)
		{
			transform.position = followTransform.position;
			transform.rotation = followTransform.rotation;
			
		}

		if(state == State.FollowingPlayerWhileDunking)
		{
			// Seeds lookAt with a point one unit ahead of the current view.
			lookAt = this.transform.position + this.transform.rotation * Vector3.forward;
			
			// Half the dunks swing the camera to -10 on the z curve at mid-dunk, the other half to
			// +8.
			if(Random.Range(0, 2) == 0)
			{
				zDunkCurvePos = new AnimationCurve(new Keyframe(0, -5), 
					new Keyframe(0.5f, -10), new Keyframe(1, -5));
			}
			else 
			{
				zDunkCurvePos = new AnimationCurve(new Keyframe(0, -5), 
					new Keyframe(0.5f, 8), new Keyframe(1, -5));
			}
			
		}
		
		StopCoroutine("FollowPlayerAfterSecondsHelper");
	}
	
	public State GetState()
	{
		return state;
	}
	
	/// <summary>
	/// LateUpdate runs after all Update calls, so the camera follows positions the frame has
	/// already settled.
	/// </summary>
	void LateUpdate()
	{
		if(state == State.FollowingPlayerWhileDunking)
		{
			Vector3 pos = transform.position;
			Quaternion rot = transform.rotation;
			
			
			if(followingBall != null)
			{
				// The pos and rot defaults above are overwritten here; only the position is
				// applied, and LookAt on the hips sets the facing.
				FollowingPlayerWhileDunkingPosAndRot(followingPlayer, followingBall, out pos, out rot);
			}
			else
			{
				Debug.Log("following ball is null");
				// Without a held ball the dunk shot falls back to FollowingPlayer, which has no
				// branch here, so the camera stays where it is.
				SetState( State.FollowingPlayer );
				return;
			}
			
			transform.position = Vector3.Lerp(transform.position, pos, smoothing * Time.deltaTime);
			transform.LookAt(followingPlayer.HipsPosition());
		}
		if(state == State.FollowingBall)
		{

		}
		else if(state == State.FollowTransform)
		{
			if(followTransform == null)
			{
				Debug.Log("follow transform is null");
				// A destroyed or missing target drops the camera to Idle.
				state = State.Idle;
				return;
			}
			transform.position = Vector3.Lerp(transform.position, followTransform.position, Time.deltaTime * smoothing);
			// Lerping forward rather than rotation leaves roll to LookRotation each frame.
			transform.forward = Vector3.Lerp( transform.forward, followTransform.forward, Time.deltaTime * smoothing );
		}
		else if(state == State.FollowTransform2)
		{
			if(followTransform == null)
			{
				Debug.Log("follow transform is null");
				state = State.Idle;
				return;
			}
			
			transform.position = Vector3.Lerp(transform.position, followTransform.position, Time.deltaTime * smoothing);
			// Position and rotation ease at separate rates, smoothing and smoothing2.
			transform.rotation = Quaternion.Slerp( transform.rotation, followTransform.rotation, Time.deltaTime * smoothing2);
		}
		else if(state == State.ReplayCamera)
		{			
			GameObject ball = GameObject.FindWithTag("Ball");
			// lookAt eases toward a point 2 units below the ball found by the "Ball" tag.
			lookAt = Vector3.Lerp(lookAt, ball.transform.position + Vector3.up * -2f , smoothing * Time.deltaTime);
			transform.LookAt(lookAt); 
		}
		
		timeSincePlayerShot += Time.deltaTime;
	}
	
	/// <summary>
	/// Ball following runs in the physics step, matching the rigidbody's velocity updates.
	/// </summary>
	void FixedUpdate()
	{
		if(state == State.FollowingBall)
		{
			Vector3 pos = transform.position;
			Quaternion rot = transform.rotation;
			
			// ballOffset is given in the ball's travel frame: (0, 0, -3) puts the camera 3 units
			// behind the ball along its velocity.
			Vector3 offset = Quaternion.LookRotation(followingBall.GetComponent<Rigidbody>().velocity.normalized) * ballOffset;
			pos = followingBall.transform.position + offset;
			rot = Quaternion.LookRotation(followingBall.GetComponent<Rigidbody>().velocity.normalized);
			
			
			transform.position = Vector3.Lerp(transform.position, pos, smoothing * Time.deltaTime);
			transform.rotation = Quaternion.Slerp(transform.rotation, rot, smoothing2 * Time.deltaTime);
		}
	}

	/// <summary>
	/// At dunkTime 0 the local offset is (-40, 8, z) with z = -5 on both curves; it is turned by
	/// the player's rotation yawed -90° and added to the hips position.
	/// </summary>
	void FollowingPlayerWhileDunkingPosAndRot(Player p, Ball b, out Vector3 outPos, out Quaternion outRot)
	{
		float dunkTime = p.DunkAnimationTime();
		Quaternion rot = p.transform.rotation * Quaternion.Euler(0, -90, 0);
		
		Vector3 pos = Vector3.right * xDunkCurvePos.Evaluate(dunkTime) + Vector3.up * yDunkCurvePos.Evaluate(dunkTime) + 
			Vector3.forward * zDunkCurvePos.Evaluate(dunkTime);
			
		outPos = p.HipsPosition() + (rot * pos);
		outRot = rot * Quaternion.Euler(xDunkCurveRot.Evaluate(dunkTime), yDunkCurveRot.Evaluate(dunkTime), zDunkCurveRot.Evaluate(dunkTime));
	}
	
	public void Shake( float amount ) 
	{
		shake.Add(amount);
	}
	
	public void SetFOV( float fov )
	{
		mainCamera.fieldOfView = fov;
	}
	
	void shootEvent( Player player, Ball ball, ShotType shotType )
	{	
		if(shotType == ShotType.Dunk)
		{
			FollowingPlayer = player;
			followingBall = player.HoldingBall;
			
			// Zooms the FOV from its current value to 50 over 0.6 s.
			CameraUtilities.ZoomCamera( Camera.main.fieldOfView, 50, 0.6f, InterpolationFunction.Hermite );
			smoothing = 5;

			SetState( State.FollowingPlayerWhileDunking, true );
		}
	}
	
	void scoreEvent( Player player, Ball ball, int points, ShotType shotType )
	{
		// No shake while the camera is riding the ball.
		if(state == State.FollowingBall) return;
		
		if(shotType == ShotType.Dunk)
		{
			this.Shake( 1.5f );
		}
		else if(shotType == ShotType.Jump)
		{
			// A jump score shakes 0.5 with exactly one active powerup and 1.5 with two or more,
			// and not at all with none.
			if(PowerupUI.i.CurrentPowerups.Count == 1)
			{
				this.Shake( 0.5f );
			}
			else if(PowerupUI.i.CurrentPowerups.Count > 0)
			{
				this.Shake( 1.5f );
			}
		}
	}
	
	void missEvent( Player player, Ball ball, int points, ShotType shotType )
	{
		//don't do anything with follow ball, let it do its thing
		
	}
	
	void blockEvent( Player player, Ball ball )
	{
		
	}
	
	public void FollowPlayerAfterDunk( Player p, float seconds )
	{
		StartCoroutine(FollowPlayerAfterSecondsHelper(p, seconds));
	}
	
	IEnumerator FollowPlayerAfterSecondsHelper(Player p, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		// Skipped when the game has ended during the wait.
		if(!CourtManager.i.GameOn) yield break;
		
		followingPlayer = p;
		FollowPlayer(p);
	}
	
	public void FollowPlayer(Player p, bool instantly = false)
	{
		if(instantly)
		{
			// 100 makes the follow effectively instant; 5 eases in.
			smoothing = 100;
		}
		else
		{
			smoothing = 5;
		}
		SetState( State.FollowTransform, false );
		FollowTransform = Utilityx.FindTransform(p.transform, "shoulder view");
	}
	
	public float FOVForMode()
	{
		// The title FOV is used when no GameManager exists, such as outside gameplay.
		if(!GameManager.Exists())
		{
			return titleFOV;
		}
		else
			return firstPersonFOV;
	}
		
	/// <summary>
	/// Returns the Coroutine so callers can yield until the spin ends.
	/// </summary>
	public Coroutine SpinAroundPlayer()
	{
		return StartCoroutine(SpinAroundHelper());
	}
	
	/// <summary>
	/// Needs followingPlayer set; circles spinAroundGO around the player's position and lets
	/// FollowTransform2 chase it.
	/// </summary>
	IEnumerator SpinAroundHelper()
	{
		state = State.FollowTransform2;
		
		smoothing = 100;
		smoothing2 = 100;
		followTransform = spinAroundGO.transform;
		
		Vector3 startPos = transform.position;
		Quaternion startRot = transform.rotation;
		
		Vector3 playerDir = followingPlayer.transform.position - transform.position;
		// The vertical part is flipped and cut to a fifth, so the start point sits 8 units back
		// and slightly raised.
		playerDir.y = -playerDir.y * 0.2f;
		playerDir = playerDir.normalized;
		
		followTransform.position = transform.position + playerDir * -8;
		followTransform.rotation = transform.rotation;
		
		Vector3 playerPos = followingPlayer.transform.position;
		
		float amount = 0;
		while(amount < 360)
		{
			// 180° per unscaled second completes the turn in about 2 real seconds even when time
			// scale is changed.
			followTransform.RotateAround(playerPos, Vector3.up, 180f * Time.unscaledDeltaTime);
			amount += 180f * Time.unscaledDeltaTime;
			yield return null;
		}
		
		
		smoothing = 20;
		smoothing2 = 20;
		// The target goes back to the starting pose with rates of 20, and the state stays
		// FollowTransform2, so the camera eases home.
		followTransform.position = startPos;
		followTransform.rotation = startRot;
		
		yield break;
	}
	
	public void ShowStoreCamera( bool show )
	{
		if(show)
		{
			// Clearing bits 8 and 9 (mask values 256 and 512) hides those layers from the main
			// camera while the store camera is on.
			mainCamera.cullingMask &= ~(1 << 8);
			mainCamera.cullingMask &= ~(1 << 9); //reflection camera, don't show in store
		}
		else
		{

			mainCamera.cullingMask |= (1 << 8); //backdrop
			mainCamera.cullingMask |= (1 << 9);
		}
		
		if(show)
		{
			Vignette.i.Show(1);
		}
		else
		{
			Vignette.i.Hide();
		}
		storeCamera.enabled = show;
	}
	
	public void SetStoreTransparency( float opacity )
	{
		Vignette.i.SetOpacity( opacity );
	}
	
	public void SetFarClippingPlane( float distance )
	{
		mainCamera.farClipPlane = distance;
	}
	
	public void SetSkybox(Material mat)
	{
		if(mat == null)
		{
			// Without a skybox the camera clears to its solid background colour.
			mainCamera.clearFlags = CameraClearFlags.Color;
			RenderSettings.skybox = null;
		}
		else
		{
			mainCamera.clearFlags = CameraClearFlags.Skybox;
			RenderSettings.skybox = mat;
		}
		
	}
}
