/*
 * Runs the first-play tutorial as a chain of dialog screens that game events move forward. Awake
 * loads the completion flags from PlayerPrefsx. A flag is saved on finishing, or when loaded data
 * for the current Facebook ID shows levels. startGameEvent opens the Shooting screen. scoreEvent
 * and missEvent then count shots and call ShowNext, which slides the old dialog out and after 1.2s
 * calls Show. Show slides the new dialog in, resets the counters and sets up that step's power
 * bar, power-ups and dunk power. The hand animation is started and stopped by name, so any step or
 * Hide can end it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tutorial : SingletonScript<Tutorial>
{
	/// <summary>
	/// Indexed by (int)TutorialScreen; the DunkFail dialog lives in failedDunkTransform instead.
	/// </summary>
	public Transform[] dialogTransforms;
	public Transform failedDunkTransform;
	public AnimationCurve slideInCurve;
	public Transform tutorialHand;
	public Transform tutorialHandStartTrans;
	public Transform tutorialHandEndTrans;
	public Transform tutorialDevice;
	
	private bool hasCompleted;
	public bool HasCompleted
	{
		get{ return hasCompleted; }
	}

	private bool hasCompletedWind;
	public bool HasCompletedWind
	{
		get{ return hasCompletedWind; }
	}

	private bool visible;
	public bool Visible
	{
		get{ return visible; }
	}


	private TutorialScreen tutorialScreen;
	public TutorialScreen TutorialScreen
	{
		get{ return tutorialScreen; }
	}

	private int shotsTaken;

	private int shotsMade;
	
	private int shotsInARowMissed;
	
	private Renderer tutorialHandRenderer;



	void OnEnable()
	{
		GameManager.startGameEvent += startGameEvent;
		ShootManager.shootInputStartEvent += shootInputStartEvent;
		CourtManager.shootEvent += shootEvent;
		CourtManager.missEvent += missEvent;
		CourtManager.scoreEvent += scoreEvent;
		DunkManager.dunkEvent += dunkEvent;
		ParseUserManager.loadedPlayerDataEvent += loadedPlayerDataEvent;
	}

	void OnDisable()
	{
		GameManager.startGameEvent -= startGameEvent;
		ShootManager.shootInputStartEvent -= shootInputStartEvent;
		CourtManager.shootEvent -= shootEvent;
		CourtManager.missEvent -= missEvent;
		CourtManager.scoreEvent -= scoreEvent;
		DunkManager.dunkEvent -= dunkEvent;
		ParseUserManager.loadedPlayerDataEvent -= loadedPlayerDataEvent;
	}

	void Awake()
	{
		hasCompleted = PlayerPrefsx.GetInt("CompletedTutorial", 0) == 1;
		hasCompletedWind = PlayerPrefsx.GetInt("CompletedWindTutorial", 0) == 1;
		Hide();
		tutorialHandRenderer = tutorialHand.GetComponent<Renderer>();
	}



	private void loadedPlayerDataEvent(string playerId, int levelCount, Dictionary<string, List<int>> levelData)
	{
		// Marks the tutorial done when the loaded data belongs to the signed-in Facebook user and
		// holds at least one level.
		if (playerId == ParseUserManager.i.FacebookID && !hasCompleted && levelCount > 0)
		{
			PlayerPrefsx.SetInt("CompletedTutorial", 1);
			hasCompleted = true;
		}
	}

	private void startGameEvent(GameType gt)
	{
		// The tutorial opens at level 0 or below, but the start analytics event fires only when
		// LevelManager is at level 0.
		if (GameManager.i.CurrentLevel <= 0 && !HasCompleted)
		{
			Show(TutorialScreen.Shooting);

			if (LevelManager.i.CurrentLevel == 0)
			{
				Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
				Analytics.TrackEvent("Start Tutorial", analyticsDict);
			}
		}
	}

	private IEnumerator MoveHandHelper()
	{
		tutorialHandRenderer.enabled = true;

		// Runs until it is stopped by name. Each pass moves the hand from start to end over one
		// second of scaled time and fills PowerUI in step; at 0.5s, for example, the bar is at
		// half of TargetPos. Disabling the renderer, as shootInputStartEvent does, ends a pass
		// early, and only a restart of the coroutine enables it again.
		while (true)
		{
			float timer = 0;
			float length = 1f;
			while (tutorialHandRenderer.enabled && timer < length)
			{
				tutorialHand.position = Vector3x.Hermite(tutorialHandStartTrans.position, tutorialHandEndTrans.position, timer / length);
				PowerUI.i.SetSize((timer / length) * PowerUI.i.TargetPos, 0);

				timer += Time.deltaTime;
				yield return null;
			}
			yield return new WaitForSeconds(0.4f);
		}
	}

	private void ShowNext(TutorialScreen screen)
	{
		StartCoroutine(ShowNextHelper(screen));
	}

	private IEnumerator ShowNextHelper(TutorialScreen screen)
	{
		// Slides out the dialog one index below the new screen, which is the outgoing dialog only
		// when the new screen directly follows the current one in enum order.
		StartCoroutine(
			AnimateOut(
				dialogTransforms[(int)screen - 1],
				-.75f
			)
		);

		float timer = 0;
		float length = 1.2f;
		// During this 1.2s wait tutorialScreen still names the old screen, so events in the gap
		// follow the old screen's rules.
		while (timer < length)
		{
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		Show(screen);
	}

	public void Show(TutorialScreen screen)
	{
		visible = true;

		// Every dialog is hidden first, so only the new screen's dialog ends up visible.
		for (int a = 0; a < dialogTransforms.Length; a++)
		{
			Utilityx.SetVisibility(dialogTransforms[a], false);
		}

		if (screen == TutorialScreen.DunkFail)
		{
			StartCoroutine(
				AnimateIn(
					screen,
					failedDunkTransform,
					-.75f
				)
			);
		}
		else if (screen == TutorialScreen.DunkCircle)
		{
			// DunkCircle slides in from above (+0.75), while the others come from below.
			StartCoroutine(
				AnimateIn(
					screen,
					dialogTransforms[(int)screen],
					.75f
				)
			);
		}
		else
		{
			StartCoroutine(
				AnimateIn(
					screen,
					dialogTransforms[(int)screen],
					-.75f
				)
			);
		}

		if (LevelManager.i.CurrentLevel == 0 && screen != TutorialScreen.Shooting)
		{
			Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
			// tutorialScreen still holds the previous screen here, so the event names the screen
			// being left.
			Analytics.TrackEvent("Finished Tutorial Screen " + tutorialScreen, analyticsDict);
		}

		tutorialScreen = screen;
		// Counters restart for each screen, so scoreEvent's thresholds count only shots made on
		// the current screen.
		shotsMade = 0;
		shotsTaken = 0;

		if (screen == TutorialScreen.Shooting)
		{
			ShowShootingGuide();
		}
		else if (screen == TutorialScreen.PowerBar)
		{
			PowerUI.i.Show();
			ShowShootingGuide();
		}
		else if (screen == TutorialScreen.PowerUpsMultiplier)
		{
			StopCoroutine("MoveHandHelper");
			tutorialHandRenderer.enabled = false;
			PowerUI.i.SetSize(0, 0);
			PowerupUI.i.ForceShow(PowerUpType.Multiplier2X);
		}
		else if (screen == TutorialScreen.PowerUpsDunk)
		{
			DunkPowerUI.i.Show();
			// Dunk power starts empty on this screen; scoreEvent moves on once it passes 0.99, and
			// the Dunk screen sets it straight to 1.
			PlayerManager.i.MainPlayer.DunkPower = 0;
			PowerupUI.i.ForceShow(PowerUpType.DunkPower);
		}
		else if (screen == TutorialScreen.Dunk)
		{
			PowerupUI.i.Hide(false);
			PlayerManager.i.MainPlayer.DunkPower = 1;
		}
		else if (screen == TutorialScreen.DunkCircle)
		{
		}
		else if (screen == TutorialScreen.DunkEnd)
		{
			StartCoroutine(FinishTutorialHelper());
		}
		else if (screen == TutorialScreen.DunkFail)
		{
			StartCoroutine(RetryDunk());
		}
		else if (screen == TutorialScreen.Wind)
		{
			StartCoroutine(ShowWindHelper());
		}
	}

	private void ShowShootingGuide()
	{
		StopCoroutine("MoveHandHelper");
		StartCoroutine("MoveHandHelper");
	}

	public void HideCurrentDialog()
	{
		// The DunkFail dialog uses its own transform and slides down, while the other dialogs
		// slide up.
		if (tutorialScreen == TutorialScreen.DunkFail)
		{	
			StartCoroutine(
				AnimateOut(
					failedDunkTransform,
					-.75f
				)
			);
		}
		else
		{
			StartCoroutine(
				AnimateOut(
					dialogTransforms[(int)tutorialScreen],
					.75f
				)
			);
		}
	}

	private IEnumerator AnimateIn(TutorialScreen screen, Transform t, float offset)
	{
		Transform animateTrans = t;
		// On the Shooting screen only the child named Dialog slides, while the whole transform is
		// made visible.
		if(screen == TutorialScreen.Shooting)
			animateTrans = t.Find("Dialog");

		Utilityx.SetVisibility(t, true);
		SlideIn.SlideInTransform(animateTrans, .3f, Vector3.up * offset);

		yield return null;
	}

	private IEnumerator AnimateOut(Transform t, float offset)
	{	
		SlideOut.SlideOutTransform(t, .3f, Vector3.up * offset);

		float timer = 0;
		float length = .21f;
		// Visibility is cut after 0.21s, before the 0.3s slide ends.
		while (timer < length)
		{
			timer += Time.unscaledDeltaTime;
			yield return null;
		}

		Utilityx.SetVisibility(t, false);
	}

	private IEnumerator FinishTutorialHelper()
	{
		// Timeline: after 2.5s the game is prepared; 1s later MainEnd is requested and takes over
		// once ShowNext's 1.2s has passed; 4.5s after that come the analytics, Hide and the saved
		// flag.
		yield return new WaitForSeconds(2.5f);
		GameManager.i.PrepareGameAfterTutorial();

		yield return new WaitForSeconds(1);
		ShowNext(TutorialScreen.MainEnd);

		yield return new WaitForSeconds(4.5f);

		// Skipped if loaded player data marked the tutorial complete while it was running.
		if (!hasCompleted)
		{
			CharacterManager characterInstance = CharacterManager.i;
			
			Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
			analyticsDict["CoinCount"] = CurrencyManager.i.Amount.ToString();
			analyticsDict["Facebook"] = ParseUserManager.i.UserHasGivenAccess.ToString();
			analyticsDict["Profile"] = characterInstance.SelectedProfileID.ToString();
			analyticsDict["Body"] = characterInstance.SelectedBodyID.ToString();
			analyticsDict["Jersey"] = characterInstance.SelectedJerseyID.ToString();
			analyticsDict["Shorts"] = characterInstance.SelectedShortsID.ToString();
			analyticsDict["Shoes"] = characterInstance.SelectedShoesID.ToString();
			analyticsDict["Basketball"] = StoreManager.i.BaseBallPoints().ToString();
			Analytics.TrackEvent("Completed Tutorial", analyticsDict);
		}
	
		Hide();

		PlayerPrefsx.SetInt("CompletedTutorial", 1);
		hasCompleted = true;

		StartCoroutine(
			AnimateOut(
				dialogTransforms[(int)tutorialScreen],
				-.75f
			)
		);

		yield return null;
	}

	private IEnumerator ShowWindHelper()
	{
		// The 3s delay keeps an early tap from closing the wind tip; after that, any input-down
		// closes it and saves the flag.
		yield return new WaitForSeconds(3);
		while (!Inputx.InputDown())
		{
			yield return null;
		}

		Hide();

		PlayerPrefsx.SetInt("CompletedWindTutorial", 1);
		hasCompletedWind = true;
	}

	public void Hide()
	{
		visible = false;

		for (int a = 0; a < dialogTransforms.Length; a++)
		{
			Utilityx.SetVisibility(dialogTransforms[a], false);
		}

		StopCoroutine("MoveHandHelper");
		StopCoroutine("HideHelper");
	}

	private void dunkEvent(Player p)
	{
		if (!visible)
			return;

		// A dunk on either dunk screen moves the tutorial on to DunkCircle.
		if (tutorialScreen == TutorialScreen.Dunk || tutorialScreen == TutorialScreen.PowerUpsDunk)
			ShowNext(TutorialScreen.DunkCircle);
	}

	private void shootInputStartEvent()
	{
		if (!visible)
			return;

		// Once the player starts a shot, the demo hand stops and the previewed power is cleared.
		StopCoroutine("MoveHandHelper");
		PowerUI.i.SetSize(0, 0);
		tutorialHandRenderer.enabled = false;
	}

	private void shootEvent(Player player, Ball ball, ShotType shotType)
	{
		if (!visible)
			return;
	}

	private void scoreEvent(Player player, Ball ball, int points, ShotType shotType)
	{
		if (!visible)
			return;

		if (tutorialScreen == TutorialScreen.Shooting)
		{
			shotsMade++;

			// Thresholds are 3 makes on Shooting, 5 on PowerBar and 1 on PowerUpsMultiplier; below
			// them the guide hand replays.
			if (shotsMade >= 3)
				ShowNext(TutorialScreen.PowerBar);
			else
				ShowShootingGuide();

		}
		else if (tutorialScreen == TutorialScreen.PowerBar)
		{
			shotsMade++;

			if (shotsMade >= 5)
				ShowNext(TutorialScreen.PowerUpsMultiplier);
			else
				ShowShootingGuide();

		}
		else if (tutorialScreen == TutorialScreen.PowerUpsMultiplier)
		{
			shotsMade++;

			PowerupUI.i.ForceShow(PowerUpType.Multiplier2X);
			if (shotsMade >= 1)
				ShowNext(TutorialScreen.PowerUpsDunk);

		}
		else if (tutorialScreen == TutorialScreen.PowerUpsDunk)
		{
			shotsMade++;
			PowerupUI.i.ForceShow(PowerUpType.DunkPower);
			if (PlayerManager.i.MainPlayer.DunkPower > .99f)
				ShowNext(TutorialScreen.Dunk);

		}
		else if (tutorialScreen == TutorialScreen.DunkCircle)
		{
			// Only a scoring dunk finishes the tutorial. Any other make goes straight to DunkFail
			// through Show, without the slide-out that ShowNext does.
			if (shotType == ShotType.Dunk && points > 0)
				ShowNext(TutorialScreen.DunkEnd);
			else
				Show(TutorialScreen.DunkFail);
		}

		shotsInARowMissed = 0;
		// Jump shots hand the ball straight back so the tutorial never stalls without a ball.
		if(shotType == ShotType.Jump)
			GameManager.i.GiveBall(PlayerManager.i.MainPlayer);
		// Outside the two dunk screens, dunk power is zeroed after every make, so the meter stays
		// empty on the earlier screens.
		if(tutorialScreen != TutorialScreen.Dunk && tutorialScreen != TutorialScreen.PowerUpsDunk)
			PlayerManager.i.MainPlayer.DunkPower = 0;
	}

	private void missEvent(Player player, Ball ball, int points, ShotType shotType)
	{
		if (!visible)
			return;

		if (shotType == ShotType.Jump)
		{
			GameManager.i.GiveBall(PlayerManager.i.MainPlayer);

			// The streak counts consecutive jump misses and any make clears it; three in a row
			// replays the hand.
			shotsInARowMissed++;
			if (shotsInARowMissed >= 3)
				ShowShootingGuide();
		}
		
		if (tutorialScreen == TutorialScreen.Shooting || tutorialScreen == TutorialScreen.PowerBar)
		{
			ShowShootingGuide();
		}
		else if (tutorialScreen == TutorialScreen.PowerUpsMultiplier)
		{
			// The forced power-up is shown again after a miss on the power-up screens.
			PowerupUI.i.ForceShow(PowerUpType.Multiplier2X);
		}
		else if (tutorialScreen == TutorialScreen.PowerUpsDunk)
		{
			PowerupUI.i.ForceShow(PowerUpType.DunkPower);
		}
	}

	private IEnumerator RetryDunk()
	{

		// After 5s the fail dialog leaves. After 1s more the player is placed again and given a
		// ball, and Show(Dunk) sets DunkPower back to 1.
		yield return new WaitForSeconds(5);
		HideCurrentDialog();
		yield return new WaitForSeconds(1);
		
		GameManager.i.PlaceCharacter(PlayerManager.i.MainPlayer);
		GameManager.i.GiveBall(PlayerManager.i.MainPlayer);
		Show(TutorialScreen.Dunk);
	}

	private IEnumerator SlideInTransform(Transform t, float length, Vector3 startOffset)
	{
		float timer = 0;
		Vector3 startPosition = t.localPosition;
		Vector3 targetPos = startPosition + startOffset;
		AnimationCurve slideInCurve = UIManager.i.slideInCurve;
		
		while (timer < length)
		{
			
			Vector3 newPos = Vector3.Lerp(
				targetPos,
				startPosition,
				slideInCurve.Evaluate(timer / length)
			);
			
			t.localPosition = newPos;
			
			// Unscaled time keeps the slide at real-time speed when time is slowed or paused.
			timer += Time.unscaledDeltaTime;
			
			yield return null;
		}
		
		// Ends exactly at the rest position wherever the last curve sample landed.
		t.localPosition = startPosition;
	}
	
	private IEnumerator SlideOutTransform(Transform t, float length, Vector3 endOffset)
	{
		
		float timer = 0;
		Vector3 startPosition = t.localPosition;
		Vector3 targetPos = startPosition + endOffset;
		AnimationCurve slideInCurve = UIManager.i.slideInCurve;
		
		while (timer < length)
		{
			
			Vector3 newPos = Vector3.Lerp(
				startPosition,
				targetPos,
				slideInCurve.Evaluate(timer / length)
			);
			
			t.localPosition = newPos;
			
			timer += Time.unscaledDeltaTime;
			
			yield return null;
		}
		
		// Snaps back to the starting local position once the slide-out time is up.
		t.localPosition = startPosition;
	}

	public void Reset()
	{
		// Clears only the main completion flag; the wind flag stays set.
		PlayerPrefsx.SetInt("CompletedTutorial", 0);
		hasCompleted = false;
	}
}
