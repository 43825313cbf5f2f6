/*
 * Runs the dunk minigame. When a player dunks, it freezes the game clock, moves the camera to a
 * dunk view, slows time along speedCurve while the dunk animation plays, and shows three growing
 * circles that the player must tap inside a timing window. Dunk starts DunkHelper, which plays the
 * run-up in RunAndDunkHelper and then starts SetTimeHelper, CirclesHelper and, in the tutorial,
 * TutorialHelper in parallel. These coroutines coordinate through dunkTime, currentDotTime,
 * runningCircle and stoppingForTutorial. StopCircle scores each tap into dunkPoints, and Hide
 * clears shootingPlayer to end the dunk.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DunkManager : SingletonScript<DunkManager> {
    /// <summary>
    /// Raised from DunkHelper before shootingPlayer is assigned, so handlers still see Dunking as
    /// false.
    /// </summary>
    public static event Action<Player> dunkEvent;
    /// <summary>
    /// Raised from SizeHelper on every frame the growing circle is inside the perfect window while
    /// the rating text is hidden, so handlers can be called many times in one window.
    /// </summary>
    public static event Action perfectTapTimeEvent;
	
	public Transform dunkUITransform, dunkUIBackgroundTransform;
	public DunkCircle[] circles;
	public Transform dunkThumbTransform;
	public Texture2D[] thumbTextures;
	public CCText text, pointsText;
	public AnimationCurve speedCurve, fadeCurve;
	public AudioClip missClip, scoreClip;
	public AudioClip[] scoreClips;
	public AudioClip perfectDunkClip, dunkStartClip, dunkEndClip;
	
	public float SpeedMultiplier {
		get { 
			return speedMultiplier;
		}
	}
	/// <summary>
	/// True from the moment DunkHelper sets shootingPlayer until Hide clears it. DoDunkHelper
	/// refuses to start a second dunk during that span.
	/// </summary>
	public bool Dunking {
		get { 
			return shootingPlayer != null;
		}
	}
	public int DunkPoints {
		get { return dunkPoints; }
	}
	public string AnalyticsDunkResults {
		get { return analyticsDunkResults; }
	}
	
	// Private
	private Player shootingPlayer;
	private float speedMultiplier = 1.0f;
	private int dunkPoints;
	private float dunkDisplayPoints;
	/// <summary>
	/// Holds one character per tapped circle: Y for a perfect tap and N otherwise, so three perfect
	/// taps give YYY.
	/// </summary>
	private string analyticsDunkResults;
	/// <summary>
	/// Normalised dunk animation time. SetTimeHelper writes it each frame, and CirclesHelper reads
	/// it to decide when each circle starts.
	/// </summary>
	private float dunkTime;
	/// <summary>
	/// True while a SizeHelper circle is growing. CirclesHelper only accepts taps while it is set.
	/// </summary>
	private bool runningCircle;
	private int shotsMade;
	/// <summary>
	/// Per-circle random factor between 0.8 and 1.2 that shortens or lengthens each circle's
	/// duration.
	/// </summary>
	private float[] circleSpeedMultipliers;
	/// <summary>
	/// While set, SetTimeHelper, SizeHelper and the tap check in CirclesHelper hold for the
	/// tutorial prompt.
	/// </summary>
	bool stoppingForTutorial;
	/// <summary>
	/// Fraction from 0 to 1 of the current circle's growth. Each tap is rated from this value.
	/// </summary>
	private float currentDotTime;
    /// <summary>
    /// Ratings of the circles tapped this dunk, in order, so index i holds circle i.
    /// StringForRating uses them to build the perfect streak label.
    /// </summary>
    private List<ScoreRating> scoreList = new List<ScoreRating>();
	
	private void OnEnable() {
		GameManager.endGameEvent += endGameEvent;
	}
	
	private void OnDisable() {
		GameManager.endGameEvent -= endGameEvent;
	}
	
	private void Awake() {
		Utilityx.SetVisibility(dunkUITransform, false);
	}
	
	private void endGameEvent(EndGameType et, int levelNum) {
		// Stopping by name only affects coroutines that were started by name, which is why
		// DoDunkHelper starts DunkHelper with a string.
		StopCoroutine("DunkHelper");
	}

	public void Dunk(Player p) {
		StartCoroutine(DoDunkHelper(p));
	}
	
	/// <summary>
	/// Refuses a dunk while another is in progress, while the game is inactive, or when the player
	/// has no ball.
	/// </summary>
	IEnumerator DoDunkHelper(Player p) {
		if (shootingPlayer != null || !SingletonScript<GameManager>.i.GameActive()) {
			yield break;
		}
		if (p.HoldingBall == null) {
			yield break; // probably because the player fell out of bounds
		}
		StartCoroutine("DunkHelper", p);
	}
	
	IEnumerator DunkHelper(Player p) {
        // Wait for this because it isn't assigned down the pipeline
        while (p.HoldingBall == null) {
            yield return null;
        }
		Debug.Log("starting dunk");
		GetComponent<AudioSource>().clip = dunkStartClip;
		GetComponent<AudioSource>().Play();
		SingletonScript<CourtManager>.i.GameClockActive = false;
		if (dunkEvent != null) {
			dunkEvent(p);
		}
		
		SingletonScript<DunkEmitters>.i.Show();
		
		shootingPlayer = p;
		dunkPoints = 0;
		dunkDisplayPoints = 0;
		analyticsDunkResults = string.Empty;
		shotsMade = 0;
		
		int levelNum = SingletonScript<GameManager>.i.CurrentLevel;
		// Challenge speed grows with level. At level 30 it is 1.5 plus or minus 0.2, clamped to
		// 0.9 to 1.5. At level 0 the raw range of 0.8 to 1.2 becomes 0.9 to 1.2.
		if (SingletonScript<GameManager>.i.GameType == GameType.Challenges) {
			speedMultiplier = Mathf.Clamp(1.0f + ((levelNum / 30.0f) * 0.5f) + UnityEngine.Random.Range(-0.2f, 0.2f), 0.9f, 1.5f);
		} else if (SingletonScript<GameManager>.i.GameType == GameType.Arcade) {
			// Arcade games only widen the speed range once the score reaches 3500.
			if (SingletonScript<CourtManager>.i.OurScore() < 3500) {
				speedMultiplier = UnityEngine.Random.Range(0.9f, 1.1f);
			} else {
				speedMultiplier = UnityEngine.Random.Range(0.9f, 1.5f);
			}
		} else if (SingletonScript<GameManager>.i.TutorialGame) {
			speedMultiplier = 0.9f;
		}
		
		circleSpeedMultipliers = new float[3];
		circleSpeedMultipliers[0] = UnityEngine.Random.Range(0.8f, 1.2f);
		circleSpeedMultipliers[1] = UnityEngine.Random.Range(0.8f, 1.2f);
		circleSpeedMultipliers[2] = UnityEngine.Random.Range(0.8f, 1.2f);
		
		// Snaps the camera to the first dunk view, aimed at the player, before the UI slides in.
		SingletonScript<GameCamera>.i.smoothing = 80.0f;
		CameraUtilities.ZoomCamera(SingletonScript<GameCamera>.i.FOVForMode(), 60.0f, 0.05f);
		SingletonScript<GameCamera>.i.SetState(GameCamera.State.Idle, false);
		SingletonScript<GameCamera>.i.transform.position = Court.current.CameraView("Dunk View 1").position;
		SingletonScript<GameCamera>.i.transform.LookAt(p.CenterPosition());
		
		Utilityx.SetVisibility(circles[0].background, true);
		Utilityx.SetVisibility(circles[1].background, true);
		Utilityx.SetVisibility(circles[2].background, true);
		// The UI starts one unit below its layout position and slides up into place.
		StartCoroutine(SlideInTransform(dunkUITransform, 0.8f, Vector3.up * -1.0f));
		if (!SingletonScript<Tutorial>.i.Visible) {
			pointsText.GetComponent<Renderer>().enabled = true;
		}
		
		SingletonScript<Vignette>.i.Show(0);
		SingletonScript<Vignette>.i.SetOpacity(0);
		Utilityx.SetVisibility(dunkUIBackgroundTransform, true);
		Utilityx.SetVisibility(dunkThumbTransform, false);
		SingletonScript<GameUI>.i.HideForDunk();
		
		// The run-up must finish before slow motion and the circles start.
		yield return StartCoroutine(RunAndDunkHelper());
		
		if (QualitySettings.GetQualityLevel() >= 3) {
			SingletonScript<GameCamera>.i.blurMotion.enabled = true;
		}
		
		StartCoroutine(SetTimeHelper());
		
		StartCoroutine(CirclesHelper());
		
		if (SingletonScript<Tutorial>.i.Visible) {
			StartCoroutine(TutorialHelper());
		}
		
		// Waits for the dunk animation to finish. The circles are shown and scored during this
		// wait.
		while (shootingPlayer.IsDunking()) {
			yield return null;
		}
		// Random.Range with int bounds excludes the upper bound, so a scoring dunk picks end
		// animation 1 or 2 and a scoreless one picks 3 or 4.
		if (dunkPoints > 0) {
			shootingPlayer.playerAnimator.animator.SetFloat("Dunk End", UnityEngine.Random.Range(1, 3));
		} else {
			shootingPlayer.playerAnimator.animator.SetFloat("Dunk End", UnityEngine.Random.Range(3, 5));
		}
		SingletonScript<DunkEmitters>.i.Hide();
		if (QualitySettings.GetQualityLevel() >= 3) {
			SingletonScript<GameCamera>.i.blurMotion.enabled = false;
		}
		
		var characterInstance = SingletonScript<CharacterManager>.i;
		Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
		// The level is reported one-based.
		analyticsDict["LevelNum"] = (SingletonScript<GameManager>.i.CurrentLevel + 1).ToString();
		analyticsDict["DunkResults"] = analyticsDunkResults;
		analyticsDict["DunkScore"] = dunkPoints.ToString();
		analyticsDict["CoinCount"] = SingletonScript<CurrencyManager>.i.Amount.ToString();
		analyticsDict["Profile"] = characterInstance.SelectedProfileID.ToString();
        analyticsDict["Basketball"] = SingletonScript<StoreManager>.i.BaseBallPoints().ToString();
        Analytics.TrackEvent("Dunk",analyticsDict);
		
		// A crowd cheer plays only when all three circles were perfect.
		if (analyticsDunkResults == "YYY") {
			SingletonScript<AudioManager>.i.PlayClip(SingletonScript<UIManager>.i.cheerClips[UnityEngine.Random.Range(0, SingletonScript<UIManager>.i.cheerClips.Length)], 1.0f, 1.0f);
		}
		SingletonScript<Vignette>.i.Hide();
		// Clearing shootingPlayer here lets a later Dunk call start a new dunk.
		Hide(true);
	}
	
	/// <summary>
	/// Moves t from startOffset away back to its layout position over length real-time seconds,
	/// following UIManager's slide curve.
	/// </summary>
	IEnumerator SlideInTransform(Transform t, float length, Vector3 startOffset) {
		float timer = 0;
		Vector3 startPosition = t.localPosition;
		Vector3 targetPos = startPosition + startOffset;
		AnimationCurve slideInCurve = SingletonScript<UIManager>.i.slideInCurve;
		while (timer < length) {
			Vector3 newPos = Vector3.Lerp(targetPos, startPosition, slideInCurve.Evaluate(timer / length));
			t.localPosition = newPos;
			// Unscaled time makes the UI move at real-time speed while the dunk runs in slow
			// motion.
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		t.localPosition = startPosition;
	}
	
	/// <summary>
	/// Moves t toward endOffset along the same curve, then restores its starting position when the
	/// time runs out.
	/// </summary>
	IEnumerator SlideOutTransform(Transform t, float length, Vector3 endOffset) {
		float timer = 0;
		Vector3 startPosition = t.localPosition;
		Vector3 targetPos = startPosition + endOffset;
		AnimationCurve slideInCurve = SingletonScript<UIManager>.i.slideInCurve;
		while (timer < length) {
			Vector3 newPos = Vector3.Lerp(startPosition, targetPos, slideInCurve.Evaluate(timer / length));
			t.localPosition = newPos;
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		t.localPosition = startPosition;
	}
	
	void Update() {
		if (shootingPlayer == null) {
			return;
		}
		// The shown score counts toward dunkPoints at 250 points per real second, so a 500-point
		// jump takes two seconds to display.
		if (dunkDisplayPoints != dunkPoints) {
			float speed = 250;
			dunkDisplayPoints = Mathf.MoveTowards(dunkDisplayPoints, dunkPoints, Time.unscaledDeltaTime * speed);
		}
		pointsText.Text = (int)dunkDisplayPoints + " POINTS";
	}
	
	IEnumerator RunAndDunkHelper() {
        while (shootingPlayer.HoldingBall == null) {
            yield return null;
        }
		// Gets the direction from the basket to the player on the ground plane, then moves the
		// player ten units further out to leave room for a run-up.
		Vector3 basketDir = shootingPlayer.transform.position - shootingPlayer.TargetBasket.transform.position;
		basketDir.y = 0;
		basketDir = basketDir.normalized;
		shootingPlayer.transform.position = shootingPlayer.transform.position + (basketDir * 10); // tweak
		shootingPlayer.animator.CrossFade("Move Blend Tree", 0);
		shootingPlayer.animator.CrossFade("Dribble Blend Tree", 0, 1);
		
		shootingPlayer.playerAnimator.SetIdle(1000);
		SingletonScript<DunkPowerUI>.i.FadeAndHide();
		SingletonScript<AudioManager>.i.PlayClipAtPosition(SingletonScript<CharacterManager>.i.dunkJumpClip, shootingPlayer.transform.position, 1.0f, UnityEngine.Random.Range(0.9f, 1.0f));
		float timer = 0;
		float length = 0.6f;
		var dunkPos = Court.current.CameraView("Dunk View 1").position;
		var gameCamera = SingletonScript<GameCamera>.i;
		// For 0.6 real seconds, the player accelerates from speed 12 to 25 in the direction they
		// face while the camera stays pinned to the dunk view.
		while (timer < length) {
			shootingPlayer.CurrentSpeed = Mathf.Lerp(12, 25, (timer / length));
			shootingPlayer.Move(shootingPlayer.transform.forward);
			gameCamera.transform.position = dunkPos;
			gameCamera.transform.LookAt(shootingPlayer.CenterPosition());
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		// If the ball was lost or a shot started during the run, no dunk animation is triggered.
		if (shootingPlayer.HoldingBall == null || shootingPlayer.IsShooting()) {
			yield break;
		}
		
		shootingPlayer.Dunk(-1);
		shootingPlayer.playerFace.BeAngry();
		
		yield return null;
	}
	
	/// <summary>
	/// Each frame, maps the main player's dunk animation time to the time scale and vignette
	/// opacity. These values stay frozen while the tutorial pause is on, and normal time returns
	/// once the dunk animation ends.
	/// </summary>
	IEnumerator SetTimeHelper() {
		while (SingletonScript<PlayerManager>.i.MainPlayer.IsDunking()) {
			while (stoppingForTutorial) {
				yield return null;
			}
			dunkTime = SingletonScript<PlayerManager>.i.MainPlayer.DunkAnimationTime();
			Time.timeScale = speedCurve.Evaluate(dunkTime);
			SingletonScript<Vignette>.i.SetOpacity(fadeCurve.Evaluate(dunkTime));
			yield return null;
		}
		
		Time.timeScale = 1.0f;
	}
	
	/// <summary>
	/// Each circle starts once dunkTime passes its stop: 0.2, 0.4 and then 0.6.
	/// </summary>
	IEnumerator CirclesHelper() {
		float[] stops = new float[3] { 0.2f, 0.4f, 0.6f };
		text.GetComponent<Renderer>().enabled = false;
		scoreList.Clear();
		for (int i = 0; i < 3; ++i) {
			bool hitStop = false;
			while (!hitStop) {
				if (dunkTime > stops[i]) {
					// SizeHelper is started by name so that StopCircle can stop it by name. It
					// sets runningCircle before its first yield.
					StartCoroutine("SizeHelper", i);
					hitStop = true;
				}
				yield return null;
			}
			while (runningCircle) {
				if (Inputx.InputDown()) {
					// During the tutorial, the first circle ignores taps until the tutorial pause
					// has begun.
					if (!SingletonScript<Tutorial>.i.Visible || i != 0 || stoppingForTutorial) {
						StopCircle(i);
					}
				}
				yield return null;
			}
		}
		// After the third circle, the camera sweeps to the end views.
		StartCoroutine(PanCameraHelper());
	}
	
	/// <summary>
	/// Scores the circle at currentDotTime. A perfect tap plays particles, a pop and a score clip
	/// whose pitch rises with each hit (0.9, 0.95, 1.0); any other tap shows the fail mark.
	/// </summary>
	void StopCircle(int index) {
		// Stops the growth whether a tap or SizeHelper's own timeout called this.
		StopCoroutine("SizeHelper");
		runningCircle = false;
		ScoreRating sr = RatingForTime(currentDotTime, index);
        scoreList.Add(sr);
		if (PointsForDisplay(sr) >= 2) {
			circles[index].particles.Play();
			
			BerpIn.BerpInTransform(circles[index].mainCircle, 0.5f, 1.3f).scaleZ = false;
			SingletonScript<GameCamera>.i.Shake(0.8f);
			SingletonScript<AudioManager>.i.PlayClip(scoreClip, 1.0f, 0.9f + shotsMade * 0.05f);
			++shotsMade;
		} else {
			Utilityx.SetVisibility(circles[index].failTransform, true);
			SingletonScript<AudioManager>.i.PlayClip(missClip, 1.0f, 1.0f);
			SingletonScript<GameCamera>.i.Shake(0.5f);
		}
		StartCoroutine("PlayPerfectShotSFX");
		// With a ball worth 100, three perfect taps bring the total to 100, 200 and then 300,
		// which reaches the cap exactly.
		dunkPoints = Mathf.Clamp(dunkPoints + PointsForTime(currentDotTime, index), 0, SingletonScript<StoreManager>.i.BaseBallPoints() * 3); // capped at three times the ball's current value
		analyticsDunkResults += sr == ScoreRating.Perfect ? "Y" : "N";
		// Thumb texture 0 marks a hit and texture 1 a miss.
		dunkThumbTransform.GetComponent<Renderer>().material.mainTexture = thumbTextures[PointsForDisplay(sr) >= 2 ? 0 : 1];
		FadeOut.FadeOutTransform(dunkThumbTransform, 0.75f);
		BerpOut.BerpOutTransform(dunkThumbTransform, 1.1f, 1.5f);
		Utilityx.SetVisibility(dunkThumbTransform, true);
		
		// After the third circle, stops the clip started in DunkHelper and plays the end clip.
		if (index == 2) {
			GetComponent<AudioSource>().Stop();
			SingletonScript<AudioManager>.i.PlayClip(dunkEndClip, 1.0f, 1.0f);
		}
		
		// Restarting by name replaces any rating still fading from the previous circle.
		StopCoroutine("DisplayRatingHelper");
		StartCoroutine("DisplayRatingHelper", index);
	}
	
	IEnumerator PlayPerfectShotSFX() {
		yield return new WaitForSeconds(0.2f);
	}
	
	
	/// <summary>
	/// When currentDotTime reaches 0.65, inside the perfect window, time is nearly frozen and the
	/// circles pause until the player taps. CirclesHelper takes the first tap and stops circle 0.
	/// Once runningCircle is false, a tap releases the pause, and SetTimeHelper then restores the
	/// time scale from speedCurve.
	/// </summary>
	IEnumerator TutorialHelper() {
		while (currentDotTime < 0.65f) {
			yield return null;
		}
		Time.timeScale = 0.001f;
		stoppingForTutorial = true;
		SingletonScript<CameraEffects>.i.ToggleDesaturation(true);
		SingletonScript<CameraEffects>.i.SetDesaturation(0.0f);
		while (!(Inputx.InputDown() && !runningCircle)) { // this is because the tap for the dunk will set off an event since that is still going down
			yield return null;
		}
		SingletonScript<Tutorial>.i.HideCurrentDialog();
		stoppingForTutorial = false;
		SingletonScript<CameraEffects>.i.ToggleDesaturation(false);
		yield return null;
	}
	
	/// <summary>
	/// Waits half a second of scaled time, then has the camera follow SweepTransform through the
	/// two end views until the sweep finishes.
	/// </summary>
	IEnumerator PanCameraHelper() {
		yield return new WaitForSeconds(0.5f);
		SweepTransform sweepTransform = SingletonScript<SweepTransform>.i;
		sweepTransform.Stop();
		sweepTransform.QueueTransform(Court.current.CameraView("Dunk End View/1"), 0, true);
		sweepTransform.QueueTransform(Court.current.CameraView("Dunk End View/2"), 2.5f, false);
		SingletonScript<GameCamera>.i.FollowTransform = sweepTransform.transform;
		SingletonScript<GameCamera>.i.SetState(GameCamera.State.FollowTransform, true);
		SingletonScript<GameCamera>.i.smoothing = 1000.0f;
		sweepTransform.Play();
		while (sweepTransform.Running) {
			yield return null;
		}
	}
	
	/// <summary>
	/// Shows the rating for circle index, scaled larger for later circles (0.18, 0.22, 0.26). It
	/// holds for 0.34 real seconds, then fades out over 0.5. While the text is visible, SizeHelper
	/// does not raise perfectTapTimeEvent.
	/// </summary>
	IEnumerator DisplayRatingHelper(int index) {
		float timer = 0;
		float length = 0.5f;
		text.GetComponent<Renderer>().enabled = true;
		text.Text = StringForRating(RatingForTime(currentDotTime, index), index);
		text.GetComponent<Renderer>().material.color = Color.white;
		text.transform.localScale = Vector3.one * (0.18f + (index * 0.04f));
		text.transform.localRotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-3.0f, 3.0f));
		
		float holdTimer = 0;
		float holdLength = 0.34f;
		while (holdTimer < holdLength) {
			holdTimer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		while (timer < length) {
			text.GetComponent<Renderer>().material.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), timer / length);
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		text.GetComponent<Renderer>().enabled = false;
	}
	
	/// <summary>
	/// Grows circle i's moving ring from scale 0.01 to 1.4 over length real seconds. If no tap
	/// stops it first, it scores itself from the last currentDotTime it reached.
	/// </summary>
	IEnumerator SizeHelper(int i) {
		Utilityx.SetVisibility(circles[i].mainCircle, true);
		Utilityx.SetVisibility(circles[i].failTransform, false);
		runningCircle = true;
		float timer = 0;
		// how many seconds it should take for a homing circle to expand to be done
		float length = 1.4f * (1.0f / speedMultiplier) * (1.0f / circleSpeedMultipliers[i]); // speed multiplier makes it go faster as you get better, on a curve scale
		while (timer < length) {
			while (stoppingForTutorial) {
				yield return null;
			}
			ScoreRating sr = RatingForTime(timer / length, i);
			// if it is a perfect time and we haven't raised it yet this dunk
			if (sr == ScoreRating.Perfect && !text.GetComponent<Renderer>().enabled) {
				if (perfectTapTimeEvent != null) {
					perfectTapTimeEvent();
                }
			}
			circles[i].movingCircle.localScale = Mathfx.Hermite(0.01f, 1.4f, timer / length) * Vector3.one;
			currentDotTime = timer / length;
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		runningCircle = false;
		StopCircle(i);
	}
	
	/// <summary>
	/// Windows on the growth fraction: below 0.5 is early, 0.5 to 0.6 slightly early, 0.6 to 0.7
	/// perfect, 0.7 to 0.8 slightly late, and above 0.8 late.
	/// </summary>
	ScoreRating RatingForTime(float t, int circleNum) {
		if (t < 0.5f) {
			return ScoreRating.Early;
		} else if (t > 0.5f && t < 0.6f) {
			return ScoreRating.SlightlyEarly;
		} else if (t > 0.7f && t < 0.8f) {
			return ScoreRating.SlightlyLate;
		} else if (t >= 0.6f && t <= 0.7f) {
			return ScoreRating.Perfect;
		}
		return ScoreRating.Late;
	}
	
	/// <summary>
	/// Only a perfect rating earns points, equal to the ball's current base value. The rating is
	/// taken from currentDotTime.
	/// </summary>
	int PointsForTime(float t, int circleNum) {
		int dunkBallValue = SingletonScript<StoreManager>.i.BaseBallPoints();
		ScoreRating sr = RatingForTime(currentDotTime, circleNum);
		if (sr == ScoreRating.Perfect) {
			return dunkBallValue;
		}
		return 0;
	}
		
	/// <summary>
	/// A perfect rating gains a streak suffix that counts the perfect ratings among this circle and
	/// the previous two in scoreList. Three perfects in a row read PERFECT X3.
	/// </summary>
	string StringForRating(ScoreRating rating, int index) {
        string ratingString = string.Empty;
		if (rating == ScoreRating.Early) {
			ratingString = "Too Early".ToUpper();
		}
		if (rating == ScoreRating.SlightlyEarly) {
			ratingString = "Slightly Early".ToUpper();
		}
		if (rating == ScoreRating.Perfect) {
			ratingString = "Perfect".ToUpper();
		}
		if (rating == ScoreRating.SlightlyLate) {
			ratingString = "Slightly Late".ToUpper();
        }
		if (rating == ScoreRating.Late) {
			ratingString = "Too Late".ToUpper();
		}
		if (rating == ScoreRating.Perfect) {
			int perfectRating = 1;
			if ((index - 1) >= 0 && scoreList[index-1] == ScoreRating.Perfect) {
				++perfectRating;
			}
			if ((index - 2) >= 0 && scoreList[index-2] == ScoreRating.Perfect) {
				++perfectRating;
			}
			if (perfectRating > 1) {
				ratingString = ratingString + " X" +  perfectRating.ToString();
			}
		}
		return ratingString;
	}
	
	int PointsForDisplay(ScoreRating rating) {
		if (rating == ScoreRating.Perfect) {
			return 2;
		}
		return 0;
	}
	
	/// <summary>
	/// Hides the UI at once and clears shootingPlayer, so Update stops and a new dunk can start. It
	/// also stops each circle's particles.
	/// </summary>
	public void Hide(bool immediately = false) {
		Utilityx.SetVisibility(dunkUITransform, false);
		shootingPlayer = null;
		foreach (DunkCircle c in circles) {
			c.particles.Stop();
		}
	}
	
	IEnumerator HideHelper() {
		FadeOut.FadeOutChildren(dunkUITransform, 0.2f, 0);
		yield return new WaitForSeconds(0.2f / Time.timeScale);
		shootingPlayer = null;
		Utilityx.SetVisibility(dunkUITransform, false);
	}
}
