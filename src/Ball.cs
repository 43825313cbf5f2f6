/*
 * Runs one pooled basketball as a state machine over Free, Holding, Shooting, Passing and Dying,
 * with the owner and state fields shared by every method. LateUpdate moves the ball for each
 * state: it pins the ball to the holder's ball transform, steers a pass along curves, or watches a
 * jump shot for being stuck. Shoot starts ShootHelper, which sets a launch velocity once;
 * FixedUpdate then applies the shot's own gravity and wind. A basket is scored when the two basket
 * triggers are entered in order, which calls Score, and ShootHelper calls Miss when the ball falls
 * below the basket. Follow and Free change who holds the ball, and both call DropBall on the
 * previous owner first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PigeonCoopToolkit.Effects.Trails;

public class Ball : MonoBehaviour
{
	/// <summary>
	/// Only DieHelper sets Dying; after that, Follow does nothing and DelayPlayersGrabbingBall
	/// leaves canPickUp false.
	/// </summary>
	public enum State { Free, Holding, Shooting, Passing, Dying }
    
	public int id;
    public int points = 100;
    public float shootingSpeed = 1.0f;
    public float accuracy = 1.0f;
    public PowerupFrequency powerUps = PowerupFrequency.Medium;
	public AudioCrumb stolenCrumb;
	public Transform shadowTransform;
	public Transform particles;
	public ParticleSystem[] particleEmitters;
	public Light flameLight;
	public TimedTrailRenderer trailRenderer;
	private Renderer mainRenderer;
	public Renderer outlineShadowRenderer;
	public Transform outerGlowTransform;
	public AudioClip[] bounceClips;

    private bool canPickUp = true;
	/// <summary>
	/// Set true by OnCollisionEnter on rim or backboard hits and cleared in OnSpawned; Score treats
	/// false on a jump shot as a perfect shot.
	/// </summary>
	private bool hitRimOrBackboard = false;	
	/// <summary>
	/// Impacts slower than 2 make no sound; faster ones map 2..20 onto volume, clamped to 0.8..1.0,
	/// so speed 11 gives 0.5, raised to 0.8.
	/// </summary>
	private Rangef collisionSoundRamp = new Rangef(2f, 20f);
	private Player owner = null;
	public State state = State.Free;
	/// <summary>
	/// Static and shared by every ball; ShootHelper, ShootForce and FixedUpdate must all use the
	/// same value, or launch math and flight disagree.
	/// </summary>
	public static float shootGravityMultiplier = 1.8f;
	private int shotWorth = 0;
	private ShotType shotType = ShotType.Jump;
	private Basket shotBasket = null;
	private Color startColor;
	private Vector3 lastPos = Vector3.zero;
	/// <summary>
	/// Fractional dribble-animation phase from the previous frame; a bounce sound plays when the
	/// phase crosses 0.5.
	/// </summary>
	private float lastAnimationTime = 0;
	private float passTime = 0;
	private float passTimeOfImpact = 0;
	private bool recievedPass = false;
	private Vector3 passStartPos = Vector3.zero;
	private Vector3 passTargetPos = Vector3.zero;
	private SphereCollider sphereCollider;
	private float timeSinceShotStarted = 0;
	/// <summary>
	/// The three curves come from AnimationManager in Awake; only passHeightCurve is read in the
	/// shown code.
	/// </summary>
	private AnimationCurve dribbleAnimationCurve;
	private AnimationCurve passHeightCurve; 
	private AnimationCurve passSpeedCurve; 
	/// <summary>
	/// Collected once in Awake, so trail components added later are not switched by Blaze or
	/// UnBlaze.
	/// </summary>
	private List<TrailRenderer_Base> trails;
	private Vector3 windForce;
	private bool blazing = false;
	/// <summary>
	/// -1 while no stuck-check sample is running; with timeSamplingYPos and
	/// distanceOverLastTwoSeconds it forms a two-second window of downward travel.
	/// </summary>
	private float lastYPos = -1;
	private float timeSamplingYPos = 0;
	private float distanceOverLastTwoSeconds = 0;
	/// <summary>
	/// True for a single frame after GrabFromRack, so LateUpdate skips snapping the ball to the
	/// holder's hand during that frame.
	/// </summary>
	private bool delayVisibility = false;
	/// <summary>
	/// Reset by each accepted collision; collisions within 0.05 s of the last one are ignored.
	/// </summary>
	private float secondsSinceLastBounce = 0;
	/// <summary>
	/// Set by "Ball Trigger 1" during a shot; "Ball Trigger 2" scores only if it is already true.
	/// </summary>
	private bool collidedWithTrigger1 = false;
    
    public bool CanPickUp
    {
        get { return canPickUp; }
        set { canPickUp = value; }
    }
    
    public bool HitRimOrBackboard
    {
        get { return hitRimOrBackboard; }
        set { hitRimOrBackboard = value; }
    }
    
    public Player Owner
    {
        get { return owner; }
    }
    
    public int ShotWorth
    {
		get { return shotWorth; }
    }
    
    public ShotType ShotType
    {
		get { return shotType; }
    }
    
	public Basket TargetBasket
	{
		get { return shotBasket; }
	}
	
	public bool RecievedPass
	{
		get { return recievedPass; }
	}
	
	public SphereCollider SphereCollider
	{
		get { return sphereCollider; }
	}
	
    /// <summary>
    /// Caches components and shared assets once per instance; spawn-time resets live in OnSpawned.
    /// </summary>
    private void Awake()
    {
        sphereCollider = GetComponent<SphereCollider>();
        mainRenderer = transform.Find("Ball").GetComponent<Renderer>();
        
        // At quality levels 0 and 1 the ball material switches to the cheaper Mobile/VertexLit
        // shader.
        if (QualitySettings.GetQualityLevel() <= 1)
        {
            mainRenderer.material.shader = Shader.Find("Mobile/VertexLit");
        }
        
        dribbleAnimationCurve = SingletonScript<AnimationManager>.i.dribbleAnimationCurve;
        passHeightCurve = SingletonScript<AnimationManager>.i.passHeightCurve; 
        passSpeedCurve = SingletonScript<AnimationManager>.i.passSpeedCurve;
        trails = new List<TrailRenderer_Base>(GetComponentsInChildren<TrailRenderer_Base>());
        
        
        // A ball with no clips of its own falls back to BallManager's shared bounce clips.
        if (bounceClips.Length == 0)
        {
            bounceClips = SingletonScript<BallManager>.i.bounceClips;
        }
    }
    
    /// <summary>
    /// Restores a reused ball to a free, collidable state; dunk scoring and dunk misses may have
    /// told BallManager to ignore basket collisions, and this undoes that for the right basket.
    /// </summary>
    private void OnSpawned()
    {
        enabled = true;
        Utilityx.SetLayer(transform, 9);
        GetComponent<Rigidbody>().detectCollisions = true;
        sphereCollider.enabled = true;
        
        if (outerGlowTransform)
        {
            outerGlowTransform.GetComponent<Renderer>().enabled = false;
        }
        
        state = State.Free;
        owner = null;
		hitRimOrBackboard = false;
		collidedWithTrigger1 = false;
        SingletonScript<BallManager>.i.IgnoreBasketCollisions(this, SingletonScript<CourtManager>.i.RightBasket, false);
        canPickUp = true;
        GetComponent<Rigidbody>().isKinematic = false;
        // The shadow renderer is shown only at quality levels below 2.
        shadowTransform.GetComponent<Renderer>().enabled = QualitySettings.GetQualityLevel() < 2;
        
        if (trailRenderer)
        {
            trailRenderer.mainRenderer.enabled = true;
            trailRenderer.enabled = true;
            trailRenderer.emit = false;
        }
        lastAnimationTime = 0;
        shotWorth = 0;
		timeSinceShotStarted = 0;
		secondsSinceLastBounce = 0;
    }
    
    /// <summary>
    /// Stops effects and releases the holder so a pooled ball carries nothing into its next spawn.
    /// </summary>
    private void OnDespawned()
    {
        enabled = false;
        GetComponent<Rigidbody>().detectCollisions = false;
        sphereCollider.enabled = false;
        foreach (ParticleSystem ps in particleEmitters)
        {
            ps.Stop();
            ps.Clear();
        }
        
        // StopCoroutine by name only stops coroutines started by name, which is how Block starts
        // this one.
        StopCoroutine("DelayPlayersGrabbingBall");
        if (trailRenderer) 
        {
            trailRenderer.Clear();
            if (trailRenderer.mainRenderer)
            {
                trailRenderer.mainRenderer.enabled = false;
                trailRenderer.enabled = false;
            }
        }
        
        foreach(TrailRenderer_Base tr in trails)
        {
            tr.Emit = false;
        }
        
        if (owner != null)
        {
            owner.DropBall(this);
        }
    }
    
    /// <summary>
    /// Parks the ball as a kinematic, non-colliding prop with a random rotation; disabling the
    /// component also stops its Update and LateUpdate.
    /// </summary>
    public void PutOnRack()
    {
        transform.localRotation = Quaternion.Euler(Random.Range(-180f, 180f), Random.Range(-180f, 180f), Random.Range(-180f, 180f));
        if (trailRenderer)
        {
            trailRenderer.enabled = false;
            trailRenderer.emit = false;
        }
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<Rigidbody>().detectCollisions = false;
        sphereCollider.enabled = false;
        if (outlineShadowRenderer) outlineShadowRenderer.enabled = false;
        shadowTransform.SetVisibility(false);
        CanPickUp = false;
        enabled = false;
    }
    
    /// <summary>
    /// Reverses PutOnRack and hands the ball to p; DelayVisibilty keeps LateUpdate from snapping
    /// the ball to the hand for one frame.
    /// </summary>
    public void GrabFromRack(Player p)
    {
        Utilityx.SetLayer(transform, 9);
        enabled = true;
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Rigidbody>().detectCollisions = true;
        sphereCollider.enabled = true;
        if (outlineShadowRenderer) outlineShadowRenderer.enabled = true;
        shadowTransform.SetVisibility(true);
        Follow(p);
        p.Grab();
        DelayVisibilty();
    }
    
    /// <summary>
    /// Clears and hides the trail and stops every child trail, the same steps OnDespawned takes.
    /// </summary>
    public void StopTrail()
    {
        if (trailRenderer) 
        {
            trailRenderer.Clear();
            
            if (trailRenderer.mainRenderer)
            {
                trailRenderer.mainRenderer.enabled = false;
                trailRenderer.enabled = false;
            }
        }
        
        foreach(TrailRenderer_Base tr in trails)
        {
            tr.Emit = false;
        }
    }
    
    public void DestroyTrail()
    {
        if (trailRenderer)
        {
            Destroy(trailRenderer);
        }
    }
    
    private void Update()
    {
        secondsSinceLastBounce += Time.deltaTime;
    }
    
    /// <summary>
    /// Runs after animation, so a held ball follows the animated hand of the same frame.
    /// </summary>
    private void LateUpdate()
	{
		switch (state)
		{
		case State.Passing:
			if (passTime < passTimeOfImpact)
			{
				// Pass progress is measured against the fixed 0.7 s set in Pass.
				passTime += Time.deltaTime * Time.timeScale;
				
				// Horizontal position moves linearly with progress, while height follows
				// passHeightCurve; at passTime 0.35 progress is 0.5 and height is whatever the
				// curve gives at 0.5.
				float passProgress = passTime / passTimeOfImpact;
				float heightProgress = passHeightCurve.Evaluate(passProgress);
				
				
				// The target is re-read every frame so a moving teammate is tracked, keeping the
				// target height from Pass; an alley-oop aims at the teammate's ball transform
				// itself.
				passTargetPos = new Vector3(owner.Teammate.CenterPosition().x,
				                            passTargetPos.y,
				                            owner.Teammate.CenterPosition().z);
				if (owner.Teammate.State == PlayerAnimator.State.AlleyOoping)
				{
					passTargetPos = owner.Teammate.BallTransform.position;
				}
				
				// In the last 0.15 s (passTime above 0.55) the teammate is switched to Catching
				// once; recievedPass prevents repeating this every frame.
				if (passTimeOfImpact - passTime < 0.15f && recievedPass == false)
				{
				    if (owner.Teammate.State != PlayerAnimator.State.AlleyOoping)
				    {
    					owner.Teammate.State = PlayerAnimator.State.Catching;
					    owner.Teammate.FacePosition(owner.transform.position);
					}
					recievedPass = true;
				}
				
				Vector3 newPos = Vector3.Lerp(passStartPos, passTargetPos, passProgress);
				newPos.y = Mathf.Lerp(passStartPos.y, passTargetPos.y, heightProgress);
				transform.position = new Vector3(newPos.x, newPos.y, newPos.z);
			}
			else
			{
				// On arrival Follow drops the ball from the passer and gives it to the teammate,
				// which also ends the blaze.
				state = State.Holding;
				recievedPass = false;
				Follow(owner.Teammate);
			}
			break;
		case State.Shooting:			
			// Only a jump shot still airborne after 6 s is checked; the ball's fall over each 2 s
			// window is summed, and if it is below 1 unit the ball is dropped to y = -1 with no
			// velocity, low enough for ShootHelper's miss test whenever the basket target sits
			// above y = 1.
			if (shotType == ShotType.Jump && timeSinceShotStarted > 6)
			{
   				if (timeSamplingYPos < 2)
				{
				    distanceOverLastTwoSeconds += (lastYPos - transform.position.y);
				    timeSamplingYPos += Time.deltaTime;
				}
				else
				{
				    if (distanceOverLastTwoSeconds < 1.0f)
				    {
				        Debug.Log("ball stuck");
				        GetComponent<Rigidbody>().position = new Vector3(GetComponent<Rigidbody>().position.x, -1, GetComponent<Rigidbody>().position.z);
				        GetComponent<Rigidbody>().velocity = Vector3.zero;
				    }
				    else
				    {
				        distanceOverLastTwoSeconds = 0;
				        timeSamplingYPos = 0;
				    }
				}
				lastYPos = transform.position.y;
			}
			else
			{
			    // Any other shot, or an early one, keeps the window reset.
			    distanceOverLastTwoSeconds = 0;
			    timeSamplingYPos = 0;
			    lastYPos = -1;
			}
			
			timeSinceShotStarted += Time.deltaTime;
			
			break;
		case State.Holding:
			
			
			if (owner != null)
			{
				// The bounce sound plays whenever the dribble phase passes 0.5 between frames,
				// moving or not; for example 0.45 then 0.55 plays, but a wrap from 0.95 to 0.05
				// does not.
				if (owner.IsDribbling())
				{
					// Keeps only the fractional part of AnimationTime(1), so 3.62 becomes 0.62.
					float nextAnimationTime = (float)(owner.playerAnimator.AnimationTime(1) - System.Math.Floor(owner.playerAnimator.AnimationTime(1)));
					
					bool playSound = false;

					if (!owner.IsMoving() && nextAnimationTime > 0.5f && lastAnimationTime <= 0.5f)
					{
						playSound = true;
					}
					
					if (owner.IsMoving() && nextAnimationTime > 0.5f && lastAnimationTime <= 0.5f)
					{
						playSound = true;
					}
					
					if (playSound)
					{
						AudioClip clip = bounceClips[Random.Range(0, bounceClips.Length)];
						SingletonScript<AudioManager>.i.PlayClipAtPosition(clip, transform.position, 1.0f, Random.Range(0.9f, 1));
					}
					
					lastAnimationTime = nextAnimationTime;
				}
				if (!delayVisibility)
				{
					// The ball sits 0.2 units along the holder's local up from the ball transform.
					transform.position = owner.BallTransform.position + owner.transform
						.TransformDirection(Vector3.up * 0.2f);
					transform.rotation = owner.BallTransform.rotation;
				}
				
			}
			
			break;
		}
		
		// Only a Free or Dying ball is checked; one that has fallen below y = -0.1 is put back at
		// y = 2, thrown up at 20 and freed.
		if (state != State.Shooting && state != State.Passing && state != State.Holding)
		{
			if (transform.position.y < -0.1f)
			{
				Debug.Log("Error, ball is below the ground");
				transform.position = new Vector3(transform.position.x, 2.0f, transform.position.z);
				ThrowUp(20f);
				Free();
			}
		}
		// Each velocity axis of a free, physics-driven ball is clamped to ±15, so (20, -3, -18)
		// becomes (15, -3, -15).
		if (state == State.Free && GetComponent<Rigidbody>().isKinematic == false)
		{
			Rangef ballSpeedLimit = new Rangef(-15f, 15f);
			GetComponent<Rigidbody>().velocity = new Vector3(ballSpeedLimit.Clamp(GetComponent<Rigidbody>().velocity.x),
			                                                 ballSpeedLimit.Clamp(GetComponent<Rigidbody>().velocity.y),
			                                                 ballSpeedLimit.Clamp(GetComponent<Rigidbody>().velocity.z));
		}
		
		
		// The shadow is placed by a downward ray against layer 10 only (mask 1 << 10), and sits
		// 0.1 above the hit point, turned to face along the surface normal.
		Ray ray = new Ray(transform.position, -Vector3.up);
		RaycastHit hit;
		LayerMask mask = 1 << 10;
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask))
		{
			// Height 0..12 maps to 0..1: the shadow grows from scale 0.12 to 0.22, and its alpha
			// falls from 1 to 0.5; at y = 6 both are halfway.
			float lerp = Mathf.Clamp01(Mathf.InverseLerp(0, 12, transform.position.y));
			shadowTransform.localScale = Vector3x.Berp(Vector3.one * 0.12f, Vector3.one * 0.22f, lerp);
			shadowTransform.position = hit.point + Vector3.up * 0.1f;
			shadowTransform.rotation = Quaternion.LookRotation(hit.normal) * Quaternion.AngleAxis(90f, Vector3.forward);
			             
			shadowTransform.GetComponent<Renderer>().material.color = Color.Lerp(Color.white, new Color(1f, 1f, 1f, 0.5f), Mathf.InverseLerp(0f, 12f, transform.position.y));
		}
	}
	
	private void FixedUpdate()
	{
	    // ShootHelper turns off useGravity, so this is the shot's only gravity, 1.8 times normal,
	    // plus the wind read when Shoot was called.
	    if (state == State.Shooting)
        {
            GetComponent<Rigidbody>().AddForce(Physics.gravity * GetComponent<Rigidbody>().mass * shootGravityMultiplier);
            GetComponent<Rigidbody>().AddForce(windForce);
        }
	}
	
	/// <summary>
	/// A pass needs a holder who is not shooting, the Holding state and an existing teammate.
	/// </summary>
	public bool CanPass()
	{
		if (owner != null && owner.IsShooting())
		{
			return false;
		}
		if (owner == null || state != State.Holding)
		{
			return false;
		}
		if (owner.Teammate == null)
		{
			return false;
		}
		return true;
	}
	
	public bool IsPassing()
	{
		return (state == State.Passing);
	}
	
	/// <summary>
	/// The ball becomes kinematic so physics does not fight the positions LateUpdate writes during
	/// the 0.7 s flight.
	/// </summary>
	public void Pass()
	{
		if (!CanPass())
		{
			return;
		}
		
		Blaze();
		GetComponent<Rigidbody>().detectCollisions = true;
		GetComponent<Rigidbody>().isKinematic = true;
		state = State.Passing;
		passStartPos = transform.position;
		passTime = 0.0f;
		passTimeOfImpact = .7f;
		passTargetPos = owner.Teammate.CenterPosition();
		recievedPass = false;
	}
	
	public bool TeamHasBall(int teamNum)
	{
		if (owner == null)
		{
			return false;
		}
		return owner.TeamNum == teamNum;
	}
	
	public bool PlayerHasBall(Player player)
	{
		if (owner == null)
		{
			return false;
		}
		return owner == player;
	}
	
	/// <summary>
	/// Parks the ball kinematic at (0, 6.5, 0) until ThrowUpInArcadeGame releases it straight up at
	/// 120.
	/// </summary>
	public void PrepareForArcadeGame()
	{
	    transform.position = new Vector3(0, 6.5f, 0);
	    GetComponent<Rigidbody>().isKinematic = true;
	}
	
	public void ThrowUpInArcadeGame()
	{
		GetComponent<Rigidbody>().isKinematic = false;
	    ThrowUp(120);
	}
	
	public void FlyTowardsPlayer(Player p)
	{
	    StartCoroutine(FlyTowardsPlayerHelper(p));
	}
    /// <summary>
    /// Lerps for 0.3 s toward the player's center position as read at the start, not tracked, then
    /// hands the ball over with Follow and Grab.
    /// </summary>
    private IEnumerator FlyTowardsPlayerHelper(Player p)
    {
        float timer = 0;
        float length = 0.3f;
        Vector3 startPos = transform.position;
        Vector3 targetPos = p.CenterPosition();
        
        while (timer < length)
        {
            transform.position = Vector3.Lerp(startPos, targetPos, timer/length);
            timer += Time.deltaTime;
            yield return null;
        }
        
        Follow(p);
        p.Grab();
    }

	
	/// <summary>
	/// A steal is possible only from a holder who is not in the Shooting animation state, and only
	/// while the ball is Holding.
	/// </summary>
	public bool CanSteal()
	{
		if (owner != null && owner.State == PlayerAnimator.State.Shooting)
		{
			return false;
		}
		if (state != State.Holding)
		{
			return false;
		}
		if (state == State.Shooting)
		{
			return false;
		}
		return true;
	}
	
	public bool IsShooting()
	{
		return state == State.Shooting;
	}
	
	
	/// <summary>
	/// Needs a held ball with an owner. CourtManager is told of the shot first, the wind is read
	/// once for the whole flight, and the blaze sound plays only if the ball was already blazing.
	/// </summary>
	public void Shoot(Vector3 offset)
	{
		if (state != State.Holding || owner == null)
		{
			return;
		}
		
		state = State.Shooting;
		SingletonScript<CourtManager>.i.Shoot(owner, this, ShotType.Jump);
		windForce = SingletonScript<WindForce>.i.ForceVec;
		collidedWithTrigger1 = false;
		shotType = ShotType.Jump;
		timeSinceShotStarted = 0f;
		
		if (blazing)
		{
			SingletonScript<AudioManager>.i.PlayClipAtPosition(SingletonScript<BallManager>.i.blazeClip, transform.position, 1.0f, UnityEngine.Random.Range(0.8f, 1.1f) * Time.timeScale);
		}
		
		StartCoroutine(ShootHelper(owner.TargetBasket, offset));
	}
    
    /// <summary>
    /// Works out one launch velocity for a ballistic arc to the basket, then watches the fall and
    /// calls Miss when the ball drops too low.
    /// </summary>
    private IEnumerator ShootHelper(Basket targetBasket, Vector3 offset)
    {
		Vector3 ballPos = transform.position;
		Vector3 basketDir = (targetBasket.transform.position - ballPos).normalized;
		
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().angularVelocity = Vector3.Cross(Vector3.up, basketDir) * -UnityEngine.Random.Range(3f, 6f);
		GetComponent<Rigidbody>().detectCollisions = true;
		
		Vector3 netPosition = targetBasket.BallTargetPosition() + offset;
		
		float flatDistance = Vector3.Distance(new Vector3(ballPos.x, 0, ballPos.z), new Vector3(netPosition.x, 0, netPosition.z));
		float elevation = netPosition.y - ballPos.y;
		
		// The launch angle blends from straight up (π/2) toward the direct line to the net, with
		// weight 0.43–0.45, or a fixed 0.38 when the straight-line distance is under 16.
		float targetAngle = Mathf.Lerp(Mathf.PI / 2f, Mathf.Atan2(elevation, flatDistance), UnityEngine.Random.Range(0.43f, 0.45f));
		float gravity = Mathf.Abs(Physics.gravity.y * shootGravityMultiplier);
		float distance = Vector3.Distance(ballPos, netPosition);
		if (distance < 16)
		{
			targetAngle = Mathf.Lerp(Mathf.PI / 2f, Mathf.Atan2(elevation, flatDistance), 0.38f);
		}
		
		// From y = d·tanθ − g·t²/2 at the net, t = √(2(d·tanθ − h)/g), which needs d·tanθ > h.
		// With gravity -9.81: d = 10, h = 0 and weight 0.38 give θ ≈ 0.974 rad, g ≈ 17.66 and t ≈
		// 1.29 s.
		float timeOfImpact = Mathf.Sqrt(2f * (flatDistance * Mathf.Tan(targetAngle) - elevation) / gravity);
		// The speed is d/(t·cosθ), about 13.8 in that example, then scaled by the
		// modifyShootingStrength curve at the flat distance.
		float velocity = (flatDistance / (timeOfImpact * Mathf.Cos(targetAngle)) * SingletonScript<BallManager>.i.modifyShootingStrength.Evaluate(flatDistance));
		
		// The shot's worth comes from the store's base ball ID, not from this ball's own points
		// field.
		int baseBallType = SingletonScript<StoreManager>.i.BaseBallID();
		
		shotWorth = BallWorth(baseBallType);
		shotBasket = targetBasket;
		Vector3 forwardVector = netPosition - ballPos;
		forwardVector.y = 0;
		forwardVector.Normalize();
		Vector3 rightVector = Vector3.Cross(Vector3.up, forwardVector);
		
		// 57.29578 converts radians to degrees; turning the flat forward vector about -right tilts
		// it up by the launch angle.
		GetComponent<Rigidbody>().velocity = UnityEngine.Quaternion.AngleAxis(targetAngle * 57.29578f, -rightVector) * forwardVector * velocity;
		// After 0.1 s the coroutine waits for the apex (vertical velocity no longer positive), and
		// only then checks for a miss each frame.
		yield return new WaitForSeconds(0.1f);
		while (GetComponent<Rigidbody>().velocity.y > 0)
		{
			yield return null;
		}
		// The loop ends once Score or Miss calls Free and leaves Shooting; a miss means more than
		// 2 below the target while an owner is set.
		while (state == State.Shooting)
		{
			if (owner != null)
			{
				if (GetComponent<Rigidbody>().position.y < targetBasket.BallTargetPosition().y - 2f)
				{
					Miss(targetBasket, ShotType.Jump);
				}
			}
			yield return null;
		}
    }
    
    /// <summary>
    /// The state is not changed here; collisions are turned off and CourtManager handles the dunk.
    /// </summary>
    public void Dunk()
    {
        Blaze();
		GetComponent<Rigidbody>().detectCollisions = false;
        SingletonScript<CourtManager>.i.Shoot(owner, this, ShotType.Dunk);
    }
    
	/// <summary>
	/// Starts every particle system and child trail, and marks the ball as blazing for Shoot's
	/// sound.
	/// </summary>
	public void Blaze()
	{
		foreach (ParticleSystem ps in particleEmitters) ps.Play();
		foreach(TrailRenderer_Base tr in trails) tr.Emit = true;
		
		blazing = true;
	}
	
	/// <summary>
	/// Child trails and the blazing flag stop at once; the main trail and particles stop after the
	/// delay when enabled, or at once when disabled.
	/// </summary>
	public void UnBlaze(float delay = 0f)
	{
	    if (enabled)
	    {
	        StartCoroutine(UnBlazeHelper(delay));
	    }
	    else
	    {
        	if (trailRenderer) trailRenderer.emit = false;
		
            foreach (ParticleSystem ps in particleEmitters) ps.Stop();
	    }
	    
	    foreach(TrailRenderer_Base tr in trails) tr.Emit = false;
	    
		blazing = false;
	}
	
	private IEnumerator UnBlazeHelper(float delay)
	{
	    yield return new WaitForSeconds(delay);
    	if (trailRenderer) trailRenderer.emit = false;
    	
    	foreach (ParticleSystem emitter in particleEmitters) emitter.Stop();
	}
	
	/// <summary>
	/// Order matters: owner.Score gets the points after power-up multipliers but before the perfect
	/// bonus and streak doubling, which only CourtManager and the flying text see.
	/// </summary>
	public void Score(Basket basket, int points, ShotType shotType)
	{
		SingletonScript<AudioManager>.i.PlayClip(basket.netScoreClips[UnityEngine.Random.Range(0, basket.netScoreClips.Length)], 1f, UnityEngine.Random.Range(0.8f, 1.1f) * Time.timeScale);
		
		// Dunk power fill starts at 0.15 for a jump shot and 0 for a dunk, doubles with DunkPower
		// and grows 1.5 times on a clean jump shot: 0.15, then 0.3, then 0.45.
		float dunkPowerFillSpeed = (shotType == ShotType.Jump ? 0.15f : 0f);
		string superMessage = string.Empty;
		// Multipliers stack, so 2X and 4X together turn 100 into 800; ExtraTime adds 5 seconds of
		// game time.
		foreach (var powerup in SingletonScript<PowerupUI>.i.CurrentPowerups)
		{
			if (powerup == PowerUpType.Multiplier2X)
			{
				points *= 2;
			}
			else if (powerup == PowerUpType.Multiplier4X)
			{
				points *= 4;
			}
			else if (powerup == PowerUpType.Multiplier6X)
			{
				points *= 6;
			}
			else if (powerup == PowerUpType.Multiplier8X)
			{
				points *= 8;
			}
			else if (powerup == PowerUpType.ExtraTime)
			{
				points += 0;
				SingletonScript<CourtManager>.i.AddTime(5);
				superMessage += "EXTRA TIME";
			}
			else if (powerup == PowerUpType.DunkPower)
			{
				dunkPowerFillSpeed *= 2;
				superMessage += "DUNK POWER";
			}
			else if (powerup == PowerUpType.MysteryBox)
			{
				SingletonScript<LevelManager>.i.EarnedMysteryBox = true;
				superMessage += "EARNED MYSTERY BOX";
			}
		}
		if (SingletonScript<PowerupUI>.i.CurrentPowerups.Count > 0)
		{
			if (shotType == ShotType.Jump || SingletonScript<DunkManager>.i.DunkPoints > 0)
			{
				basket.AnimateRimFlames();
			}
		}
		if (hitRimOrBackboard == false && shotType == ShotType.Jump)
		{
			dunkPowerFillSpeed *= 1.5f;
		}

		if (owner)
        	owner.IncreaseDunkPower(dunkPowerFillSpeed);
        	
		SingletonScript<UIManager>.i.basketScore.Play();
		if (SingletonScript<PowerupUI>.i.CurrentPowerups.Count >= 3)
		{
			SingletonScript<UIManager>.i.bigPowerupScore.Play();
		}
		else if (SingletonScript<PowerupUI>.i.CurrentPowerups.Count >= 1)
		{
			SingletonScript<UIManager>.i.powerupScore.Play();
		}

		if (owner != null)
		{
			owner.Score(this, points, shotType);
		}
		// Example: 100 with 2X on a clean jump shot with five shots in a row gives 200 to
		// owner.Score, then 250, then 500.
		if (hitRimOrBackboard == false && shotType == ShotType.Jump)
		{
			points += 50;
		}
		
		if (owner != null && owner.ShotsInARow >= 5)
		{
		    points *= 2;
			basket.AnimateRimFlames();
		}
		
		
		// Scores are reported locally in single-player, or in multiplayer only for the main
		// player's ball.
		if (SingletonScript<MultiplayerGameManager>.i.multiplayerGame == false || owner == SingletonScript<PlayerManager>.i.MainPlayer)
		{
			if (hitRimOrBackboard == false && shotType == ShotType.Jump)
			{
				owner.PerfectShot();
				SingletonScript<CourtManager>.i.Score(owner, this, points, ShotType.Jump);
			
				if (SingletonScript<Tutorial>.i.Visible == false)
				{
					SingletonScript<FlyingTextManager>.i.SpawnText(owner, points, "PERFECT!");
				}
			}
			else
			{
				SingletonScript<CourtManager>.i.Score(owner, this, points, shotType);
				
				if (SingletonScript<Tutorial>.i.Visible == false)
				{
					SingletonScript<FlyingTextManager>.i.SpawnText(owner, points, string.Empty);
				}
			}
		}
		
		// DieHelper sets Dying and clears canPickUp at once; the Free() at the end sets the state
		// back to Free, but canPickUp stays false until the despawn 2 s later.
		if (SingletonScript<MultiplayerGameManager>.i.multiplayerGame)
		{
			Die(2f);
		}
		
		// Only the main player's own score is sent, so each shot reaches the network once.
		if (SingletonScript<MultiplayerGameManager>.i.multiplayerGame && owner == SingletonScript<PlayerManager>.i.MainPlayer)
		{
			bool perfect = (hitRimOrBackboard == false && shotType == ShotType.Jump);
			ByteStream stream = new ByteStream();
			// Score packet layout: message type, player number, points, then 1 if the shot was
			// perfect. A miss sends the first two fields and then 0 and 0.
			stream.Serialize((int)NetworkMessageType.Score);
			stream.Serialize(owner.PlayerNum);
			stream.Serialize(points);
			stream.Serialize(perfect ? 1 : 0);
			MultiplayerManager.SendPacket(stream.Bytes, true);
		}
		GetComponent<Rigidbody>().isKinematic = false;
		
		// A made dunk drops 0.4 below the rim center: x velocity is clamped to [-2, 0] and z to
		// [-2, 2], and y is -4 with dunk points or 12 without. Basket collisions are ignored so
		// the ball can leave the net.
		if (shotType == ShotType.Dunk)
		{
		    transform.position = basket.RimCenterPosition() + Vector3.up * (-.4f);
		    
			if (SingletonScript<DunkManager>.i.DunkPoints > 0)
			{
				GetComponent<Rigidbody>().velocity = new Vector3(
					Mathf.Clamp(GetComponent<Rigidbody>().velocity.x * 0.1f, -2f, 0f),
					-4,
					Mathf.Clamp(GetComponent<Rigidbody>().velocity.z * 0.1f, -2f, 2f));
			}
			else
			{
				GetComponent<Rigidbody>().velocity = new Vector3(
					Mathf.Clamp(GetComponent<Rigidbody>().velocity.x * 0.2f, -2f, 0f),
			        12, 
					Mathf.Clamp(GetComponent<Rigidbody>().velocity.z * 0.2f, -2f, 2f));
			}
			GetComponent<Rigidbody>().angularVelocity = new Vector3(UnityEngine.Random.Range(-8f, 8f), 0f, UnityEngine.Random.Range(-8f, 8f));
			SingletonScript<BallManager>.i.IgnoreBasketCollisions(this, basket, true);
		}
		else
		{
			// After a made jump shot the ball keeps 20% of its velocity as it falls through.
			GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x * 0.2f, GetComponent<Rigidbody>().velocity.y * 0.2f, GetComponent<Rigidbody>().velocity.z * 0.2f);
		}

		UnBlaze(0.5f);
		Free();
	}
	
	/// <summary>
	/// The shooter is saved before Free clears owner, because the multiplayer packet below needs
	/// the shooter's player number.
	/// </summary>
	public void Miss(Basket basket, ShotType shotType)
	{
		if (owner != null)
		{
			owner.Miss(this, shotWorth, shotType);
		}
		SingletonScript<CourtManager>.i.Miss(owner, this, shotWorth, shotType);
		UnBlaze(1f);
		Player shooter = owner;
		Free();
        
        // A missed dunk starts below the rim and is launched 120 up, with 5–10 sideways of random
        // sign.
        if (shotType == ShotType.Dunk)
        {
            transform.position = basket.RimCenterPosition() + Vector3.up * (-.4f);
			GetComponent<Rigidbody>().velocity = new Vector3(Mathfx.RandomSign(5f, 10f), 120, UnityEngine.Random.Range(-5f, 5f));
			SingletonScript<BallManager>.i.IgnoreBasketCollisions(this, basket, true);
        }
		
		if (shotType == ShotType.Jump && SingletonScript<MultiplayerGameManager>.i.multiplayerGame && shooter == SingletonScript<PlayerManager>.i.MainPlayer)
		{
			ByteStream stream = new ByteStream();
			stream.Serialize((int)NetworkMessageType.Score);
			stream.Serialize(shooter.PlayerNum);
			stream.Serialize(0);
			stream.Serialize(0);
			MultiplayerManager.SendPacket(stream.Bytes, true);
		}

	}
	
	/// <summary>
	/// Forwards to Miss as a dunk.
	/// </summary>
	public void DunkMiss(Basket basket, float direction)
	{
		Miss(basket, ShotType.Dunk);
	}
	
	/// <summary>
	/// Free first so the thief's holder releases the ball, then it is raised to y = 4 and thrown 8
	/// up with 3–7 of random sign on each flat axis; blazing afterwards keeps the effects on.
	/// </summary>
	public void Stolen()
	{
		Free();
		transform.position = new Vector3(transform.position.x, 4, transform.position.z);
		GetComponent<Rigidbody>().velocity = (Vector3.up * 8) + new Vector3(Mathfx.RandomSign(3f, 7f), 0, Mathfx.RandomSign(3f, 7f));
		Blaze();
	}
	
	public void Block()
	{
		Free();
		// The up 8 and the -8 cancel, so the ball leaves with no vertical speed and only 3–7 of
		// random sign sideways.
		GetComponent<Rigidbody>().velocity = (Vector3.up * 8) + new Vector3(Mathfx.RandomSign(3f, 7f), -8f, Mathfx.RandomSign(3f, 7f));
		Blaze();
		
		// Restarting by name resets the one-second no-pickup window on repeated blocks.
		StopCoroutine("DelayPlayersGrabbingBall");
		StartCoroutine("DelayPlayersGrabbingBall");
	}
	
	private IEnumerator DelayPlayersGrabbingBall()
	{
		// The blocker would otherwise catch the ball again at once; a dying ball stays ungrabbable.
		canPickUp = false;
		yield return new WaitForSeconds(1f);
		if (state != State.Dying)
		{
			canPickUp = true;
		}
	}
	
	/// <summary>
	/// Does nothing on a Dying ball. Otherwise the old holder drops the ball, the new one grabs it
	/// and the ball becomes kinematic. An alley-oop keeps the current state, and a null player only
	/// clears owner.
	/// </summary>
	public void Follow(Player o)
	{
		if (state == State.Dying)
		{
			return;
		}
	    if (owner != null) owner.DropBall(this);
		owner = o;
		UnBlaze();
		
		if (o == null)
		{
		    Debug.Log("Ball is asked to follow null player!");
		}
		
		
		if (owner != null)
		{
			owner.GrabBall(this);
			GetComponent<Rigidbody>().detectCollisions = false;
			GetComponent<Rigidbody>().isKinematic = true;
			if (owner.State != PlayerAnimator.State.AlleyOoping)
			{
				state = State.Holding;
			}
			
			// During a game, possession passing to another team (ActiveTeam -1 means none yet)
			// calls Flash before the active team changes.
			if (SingletonScript<CourtManager>.i.GameOn)
			{
    			if ((o.TeamNum != SingletonScript<CourtManager>.i.ActiveTeam) && SingletonScript<CourtManager>.i.ActiveTeam != -1)
    			{
    				Flash();
    			}
    			SingletonScript<CourtManager>.i.SetActiveTeam(o.TeamNum);
			}
		}
	}
	
	public void DelayVisibilty()
	{
		StartCoroutine(DelayVisibiltyHelper());
	}
	private IEnumerator DelayVisibiltyHelper()
	{
		delayVisibility = true;
		yield return null;
		delayVisibility = false;
	}
	/// <summary>
	/// Sets velocity straight up, replacing any motion the ball had.
	/// </summary>
	public void ThrowUp(float speed = 20f)
	{
		GetComponent<Rigidbody>().velocity = Vector3.up * speed;
	}
	
	/// <summary>
	/// Hands the ball to physics with gravity on; it does not touch the blaze effects.
	/// </summary>
	public void Free()
	{
		if (owner != null) owner.DropBall(this);
		owner = null;
		state = State.Free;
		
		GetComponent<Rigidbody>().detectCollisions = true;
		GetComponent<Rigidbody>().useGravity = true;
		GetComponent<Rigidbody>().isKinematic = false;
	}
	
	/// <summary>
	/// Only layers 10 and 12 count, and hits within 0.05 s of the last one are dropped.
	/// </summary>
	private void OnCollisionEnter(Collision collision)
	{
		float speed = collision.relativeVelocity.magnitude;
		int layer = collision.gameObject.layer;
		if (layer != 10 && layer != 12)
		{
			return;
		}
		if (secondsSinceLastBounce < 0.05f)
			return;
		
		// Against layer 10 the vertical velocity after the bounce is clamped to 5..15, so 2
		// becomes 5, -3 becomes 5 and 20 becomes 15; spin becomes a random ±2 about z, because the
		// clamp01 factor is then always 1.
		if (layer == 10 && GetComponent<Rigidbody>().isKinematic == false)
		{
			Rangef velocityLimit = new Rangef(5f, 15f);
			GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x, velocityLimit.Clamp(GetComponent<Rigidbody>().velocity.y), GetComponent<Rigidbody>().velocity.z);
			GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, UnityEngine.Random.Range(-2f, 2f) * Mathf.Clamp01(GetComponent<Rigidbody>().velocity.y));
		}
		
		//Make a sound
        if (speed > collisionSoundRamp.min)
        {
			AudioClip clip = bounceClips[UnityEngine.Random.Range(0, bounceClips.Length)];
			GameObject hitObject = collision.gameObject;
			// Backboard hits sway the basket by a quarter of the speed and rim hits by a tenth;
			// both mark the shot as not perfect.
			if (layer == 12 && hitObject.name.Contains("Backboard"))
			{
				clip = SingletonScript<BallManager>.i.backboardClips[UnityEngine.Random.Range(0, SingletonScript<BallManager>.i.backboardClips.Length)];
				Basket b = Utilityx.GetComponentUpwardsFrom<Basket>(collision.collider.gameObject);
				b.Sway(speed * 0.25f);
				hitRimOrBackboard = true;
			}
			else if (layer == 12 && hitObject.name.Contains("Rim Colliders"))
			{
				clip = SingletonScript<BallManager>.i.rimClips[UnityEngine.Random.Range(0, SingletonScript<BallManager>.i.rimClips.Length)];
				Basket b = Utilityx.GetComponentUpwardsFrom<Basket>(collision.collider.gameObject);
				b.Sway(speed * 0.1f);
				hitRimOrBackboard = true;
			}
			
			if (clip != null)
			{
				SingletonScript<AudioManager>.i.PlayClipAtPosition(clip, transform.position, 
				                                                   Mathf.Clamp(Mathf.InverseLerp(collisionSoundRamp.min, collisionSoundRamp.max, speed), 0.8f, 1.0f), 
				                                                   UnityEngine.Random.Range(0.9f, 1) * Time.timeScale);
			}
        }
		
		// The debounce timer resets on every accepted hit, even one too soft to make a sound.
		secondsSinceLastBounce = 0;
	}
	
	/// <summary>
	/// Layer 8 hands the ball to the touched player; layer 12 triggers only matter while Shooting.
	/// </summary>
	private void OnTriggerEnter(Collider col)
	{
		int layer = col.gameObject.layer;
		if (layer != 8 && layer != 12)
		{
			return;
		}
		
		if (layer == 8)
		{
			Player player = col.gameObject.GetComponent<Player>();
			player.CollideWithBall(this);
		}
		
		// A shot scores only by entering "Ball Trigger 1" and then "Ball Trigger 2"; entering
		// trigger 2 alone does nothing.
		if (layer == 12 && state == State.Shooting)
		{
			if (col.gameObject.name == "Ball Trigger 1")
			{
				collidedWithTrigger1 = true;
			}
			else if (col.gameObject.name == "Ball Trigger 2" && collidedWithTrigger1)
			{
				Basket basket = Utilityx.GetComponentUpwardsFrom<Basket>(col.gameObject);
				Score(basket, shotWorth, ShotType.Jump);
			}
		}
	}
	
	public void Flash()
	{
	}
	/// <summary>
	/// Fades the outer glow in and out three times, 0.5 s each way, then hides it; without a glow
	/// transform it exits at once.
	/// </summary>
	private IEnumerator FlashHelper()
	{
		if (outerGlowTransform == null)
		{
			yield break;
		}
	    outerGlowTransform.SetVisibility(true);
	    
	    for (int i = 0; i < 3; i++)
	    {
	        FadeColor.FadeTransform(outerGlowTransform, 0.5f, Color.black, Colorx.Hex("#8E8029"));
	        yield return new WaitForSeconds(0.5f);
	        FadeColor.FadeTransform(outerGlowTransform, 0.5f, Colorx.Hex("#8E8029"), Color.black);
	        yield return new WaitForSeconds(0.5f);
	    }
	    outerGlowTransform.SetVisibility(false);
	}
	
	/// <summary>
	/// The arc peaks halfway to the target, so the target must be above the start, or the square
	/// root yields NaN. From the origin to (10, 4, 0) with g ≈ 17.66: t ≈ 0.476, velocity ≈ (10.5,
	/// 8.41, 0), times 70 ≈ (735, 589, 0).
	/// </summary>
	public static Vector3 ShootForce(Vector3 startPos, Vector3 targetPos)
	{
		float gravity = Mathf.Abs(Physics.gravity.y * shootGravityMultiplier);
		Vector3 halfWay = (targetPos - startPos) * 0.5f;
		
		Vector3 forwardVector = halfWay;
		forwardVector.y = 0;
		float time = Mathf.Sqrt(2f * (halfWay).y / gravity);
		
		Vector3 force = forwardVector / time + Vector3.up * (gravity * time);
		
		force *= 70f;

		return force;
	}
	
	/// <summary>
	/// Refuses on a disabled ball; DieHelper checks again after the wait, since OnDespawned
	/// disables the component.
	/// </summary>
	public void Die(float seconds)
	{
		if (!enabled)
		{
			Debug.Log("Ball can't die, not active");
			return;
		}
		StartCoroutine(DieHelper(seconds));
	}
	private IEnumerator DieHelper(float seconds)
	{
		state = State.Dying;
		canPickUp = false;
		yield return new WaitForSeconds(seconds);
		if (!enabled)
		{
			Debug.Log("Ball can't die, not active2");
			yield break;
		}
		SingletonScript<BallManager>.i.DespawnBall(this);
	}
	
	/// <summary>
	/// Looks up the points of the ball BallManager registers for that ID.
	/// </summary>
	public static int BallWorth(int ballID)
	{
		return SingletonScript<BallManager>.i.BallForID(ballID).points;
	}
	
	/// <summary>
	/// Destroys the trail's whole GameObject along with the ball.
	/// </summary>
	private void OnDestroy()
	{
		if (trailRenderer)
		Destroy(trailRenderer.gameObject);
	}
}
