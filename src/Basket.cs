/*
 * Runs one basket's visual and physical reactions and serves its named reference points. It reacts
 * to dunk particles, rim flames, rim glow, rim bend and sway, backboard glass rebuilds and net
 * cloth contacts. Event handlers are subscribed in OnEnable and removed in OnDisable. A shot adds
 * the ball's sphere collider to the net cloth and a despawn removes it, so the net collides only
 * with balls that were shot. A dunk worth points starts the dunk particles. Broken glass is
 * rebuilt when a new game starts or the title launches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Basket : MonoBehaviour
{
	public Collider scoreCollider;
	public Collider[] rimColliders;
	public Collider backboardCollider;

	public Rigidbody bendRigidbody;

	/// <summary>
	/// Vector3.one means "not looked up yet". Each position getter finds its named child once and
	/// caches its world position, so later moves of the basket are not reflected. A child lying
	/// exactly at (1,1,1) is looked up again on every call.
	/// </summary>
	private Vector3 rimCenterPos = Vector3.one;
	private Vector3 ballTargetPosition = Vector3.one;
	private Vector3 rimEdgePos = Vector3.one;
	private Vector3 backboardCenterPos = Vector3.one;

	public Cloth netCloth;

	public AudioClip[] netScoreClips;

	public Transform flamesEmitter;
	private Transform dunkEffectEmitter;
	public Light flamesLight;

	public Transform basketGlowTransform;
	public Renderer basketRimGlow;
	public AnimationCurve basketGlowFadeCurve;
	public Transform dunkTargetTransform;
	public Transform windUI;
	public Transform powerupUI;
	public Transform leftHandDunkTargetTransform;
	public Transform rightHandDunkTargetTransform;

	public float dunkOffset = -2.2f;

	private HingeJoint hingeJointChild;
	private Quaternion startRimRot;

	void OnEnable()
	{
		TitleManager.titleLaunchedEvent += titleLaunchedEvent;
		GameManager.newGameEvent += newGameEvent;
		GameManager.endGameEvent += endGameEvent;
		CourtManager.shootEvent += shootEvent;
		BallManager.onDespawnBall += onDespawnBall;
		PauseManager.pauseEvent += pauseEvent;
	}

	void OnDisable()
	{
		TitleManager.titleLaunchedEvent -= titleLaunchedEvent;
		GameManager.newGameEvent -= newGameEvent;
		GameManager.endGameEvent -= endGameEvent;
		CourtManager.shootEvent -= shootEvent;
		BallManager.onDespawnBall -= onDespawnBall;
		PauseManager.pauseEvent -= pauseEvent;
	}

	private BackboardGlass backboardGlass;
	public BackboardGlass BackboardGlass
	{
		get { return backboardGlass; }
	}

	void Awake()
	{
		// The first BackboardGlass found is used. With none, backboardGlass stays null and Break
		// and the rebuild checks skip it.
		if (Utilityx.GetComponentsInChildrenFrom<BackboardGlass>(gameObject).Length > 0)
		{
			backboardGlass = Utilityx.GetComponentsInChildrenFrom<BackboardGlass>(gameObject)[0];
		}

		// The dunk particles are parented to the bending part so they follow the bend. Placing
		// them calls RimCenterPosition, which caches the rim position as it is during Awake.
		GameObject dunkGameObj = (GameObject)Instantiate(SingletonScript<BasketManager>.i.dunkParticlesPrefab.gameObject);
		dunkGameObj.transform.parent = bendRigidbody.transform;
		dunkGameObj.transform.position = RimCenterPosition();
		dunkEffectEmitter = dunkGameObj.transform;

		// Both emitters start off and are switched on only by the flame animation and dunk shots.
		if (flamesEmitter)
		{
			Utilityx.EmitRecursively(flamesEmitter, false);
		}

		if (dunkEffectEmitter)
		{
			Utilityx.EmitRecursively(dunkEffectEmitter, false);
		}

		hingeJointChild = GetComponentInChildren<HingeJoint>();
		// BendHelper applies its bend on top of this starting local rotation.
		startRimRot = hingeJointChild.transform.localRotation;

		GetComponent<AudioSource>().maxDistance = 100;
		GetComponent<AudioSource>().minDistance = 50;
		// A doppler level of 0 keeps moving sources from shifting pitch.
		GetComponent<AudioSource>().dopplerLevel = 0.0f;

		// Low sleep thresholds keep the rigidbody simulating small, slow swings instead of letting
		// it sleep early.
		bendRigidbody.sleepVelocity = 0.01f;
		bendRigidbody.sleepAngularVelocity = 0.01f;

		// The glow stays off until AnimateRimGlow runs.
		basketRimGlow.enabled = false;
	}

	void Start()
	{
		// This runs in Start, after every Awake. It places a powerup UI under the powerupUI slot
		// with a zeroed local pose, then calls Setup.
		PowerupUI powerupUIInstance = Instantiate(SingletonScript<BasketManager>.i.powerupUIPrefab) as PowerupUI;
		powerupUIInstance.transform.parent = powerupUI;
		powerupUIInstance.transform.localPosition = Vector3.zero;
		powerupUIInstance.transform.localRotation = Quaternion.identity;
		powerupUIInstance.GetComponent<PowerupUI>().Setup();
	}
	
	public void ScoreSway()
	{
		Sway(1.25f);
	}

	public void Sway(float value)
	{
		// The crumb sound plays at a random volume of 0 to 0.25 and a pitch of 0.8 to 1.0. The
		// torque is about the world z axis, and the sign of value sets the direction.
		SingletonScript<AudioManager>.i.PlayClipAtPosition(SingletonScript<BasketManager>.i.bendCrumb.clip, RimCenterPosition(),
		                                                   UnityEngine.Random.Range(0.0f, 0.25f), UnityEngine.Random.Range(0.8f, 1.0f));
		bendRigidbody.AddTorque(Vector3.forward * value);
	}

	public void DunkBend()
	{
		StartCoroutine(BendHelper());
		SingletonScript<BasketManager>.i.dunkCrumbs.Play();
	}

	public void Break()
	{
		if (backboardGlass)
		{
			backboardGlass.Break();
		}
	}

	IEnumerator BendHelper()
	{
		float timer = 0;
		float length = 0.15f;

		while (timer < length)
		{
			// Over 0.15 seconds the angle about the hinge axis goes from 0 to -5 degrees on top of
			// startRimRot. The loop ends a frame short of -5 and nothing snaps it there.
			bendRigidbody.transform.localRotation = Quaternion.Euler(hingeJointChild.axis * Mathf.Lerp(0, -5, timer/length)) * startRimRot;
			timer += Time.deltaTime;
			yield return null;
		}
	}

	public void AnimateRimFlames()
	{
		StartCoroutine(AnimateRimFlamesHelper());
	}

	IEnumerator AnimateRimFlamesHelper()
	{
		// Flames emit for 0.7 seconds with one flaming sound.
		Utilityx.EmitRecursively(flamesEmitter, true);
		SingletonScript<AudioManager>.i.PlayClipAtPosition(SingletonScript<BasketManager>.i.flamingClip, RimCenterPosition(), 1.0f, 1.0f);
		yield return new WaitForSeconds(0.7f);
		Utilityx.EmitRecursively(flamesEmitter, false);
	}

	public void AnimateRimGlow()
	{
		StartCoroutine(AnimateRimGlowHelper());
	}

	IEnumerator AnimateRimGlowHelper()
	{
		float length = 0.5f;
		float timer = 0.0f;

		basketRimGlow.enabled = true;

		while (timer < length)
		{
			// The curve value at the normalized time blends from transparent black to a fixed hex
			// color. The renderer is switched off after 0.5 seconds.
			basketRimGlow.material.color = Color.Lerp(Colorx.transparentBlack, Colorx.Hex("743B00"), basketGlowFadeCurve.Evaluate(timer/length));

			timer += Time.deltaTime;
			yield return null;
		}

		basketRimGlow.enabled = false;
	}
	
	private void shootEvent(Player player, Ball ball, ShotType shotType)
	{
		// Dunk particles start only when the dunk is worth points.
		if(shotType == ShotType.Dunk && SingletonScript<DunkManager>.i.DunkPoints > 0)
		{
			Utilityx.EmitRecursively(dunkEffectEmitter, true);
		}

		if (netCloth != null && ball != null)
		{
			// The ball is added as a cloth collider so the net reacts to the shot; a ball shot
			// again is added only once.
			List<ClothSphereColliderPair> pairs = new List<ClothSphereColliderPair>(netCloth.sphereColliders);
			ClothSphereColliderPair pair = new ClothSphereColliderPair(ball.SphereCollider);
			if (!pairs.Contains(pair))
				pairs.Add(pair);
			// sphereColliders is read as a copy and written back as a whole array, so the list
			// round trip is needed to change it.
			netCloth.sphereColliders = pairs.ToArray();
		}
	}

	private void onDespawnBall(Ball ball)
	{
		if (netCloth != null && ball != null)
		{
			List<ClothSphereColliderPair> pairs = new List<ClothSphereColliderPair>(netCloth.sphereColliders);
			ClothSphereColliderPair pair = new ClothSphereColliderPair(ball.SphereCollider);
			// Remove deletes the first matching pair. A ball that was never shot leaves the array
			// unchanged.
			pairs.Remove(pair);
			netCloth.sphereColliders = pairs.ToArray();
		}
	}

	private void pauseEvent(bool paused)
	{
		if( netCloth == null )
		{
			return;
		}

		if( paused )
		{
			// Pausing fades the cloth out almost at once (0.005), and resuming fades it back in
			// over 1.0.
			netCloth.SetEnabledFading(false, 0.005f);
		}
		else
		{
			netCloth.SetEnabledFading(true, 1.0f);
		}
	}

	public static Basket BasketForActiveTeam()
	{
		// MainBall must exist. The result is null when that ball has no owner, and otherwise it is
		// the owner's target basket.
		Ball ball = SingletonScript<BallManager>.i.MainBall;

		if (ball.Owner == null)
		{
			return null;
		}

		return ball.Owner.TargetBasket;

	}

	public float CourtSide()
	{
		// Positive x gives 1 and anything else gives -1; a basket at x = 0 counts as side -1.
		return ( transform.position.x > 0 ) ? 1 : -1;
	}

	public Vector3 RimCenterPosition()
	{
		if (rimCenterPos == Vector3.one)
		{
			rimCenterPos = Utilityx.FindTransform(transform, "Rim Center").position;
		}

		return rimCenterPos;
	}

	public Vector3 BallTargetPosition()
	{
		if (ballTargetPosition == Vector3.one)
		{
			ballTargetPosition = Utilityx.FindTransform(transform, "Ball Target").position;
		}

		return ballTargetPosition;
	}

	public Vector3 RimEdgePosition()
	{
		if (rimEdgePos == Vector3.one)
		{
			rimEdgePos = Utilityx.FindTransform(transform, "Rim Edge").position;
		}

		return rimEdgePos;
	}

	public Vector3 BackboardCenterPosition()
	{
		if (backboardCenterPos == Vector3.one)
		{
			backboardCenterPos = Utilityx.FindTransform(transform, "Backboard Center").position;
		}

		return backboardCenterPos;
	}

	public Transform LeftHandTarget()
	{
		return leftHandDunkTargetTransform;
	}

	public Transform RightHandTarget()
	{
		return rightHandDunkTargetTransform;
	}

	void newGameEvent(GameType gameType, bool firstGame)
	{
		if (backboardGlass != null && backboardGlass.Broken)
		{
			backboardGlass.Rebuild();
		}
	}

	void endGameEvent(EndGameType endType, int level)
	{
	}

	void titleLaunchedEvent(bool firstLaunch)
	{
		if (backboardGlass != null && backboardGlass.Broken)
		{
			backboardGlass.Rebuild();
		}
	}
}
