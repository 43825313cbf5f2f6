/*
 * Drives the challenge detail screen in two modes: Show builds the pre-game view for a chosen
 * level, and EndGame builds the post-game view from the game's current level. Both read a Level
 * from LevelManager, fill the star, limit, objective and stats widgets, and record the level in
 * currentLevel. The button handlers then use currentLevel and viewType to decide where to go next.
 * The store, replay, continue and back paths all Hide this screen before opening the next one. The
 * back and store paths swipe to black and run the TitleManager launch only after that swipe has
 * finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelScreen : UIScreen
{
	/// <summary>
	/// Cached instance, set in OnEnable and cleared in OnDisable, so the getter searches the scene
	/// only while no enabled instance has registered itself.
	/// </summary>
	private static LevelScreen s_Instance = null;
	public static LevelScreen i
	{
		get
		{
			if(s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof (LevelScreen)) as LevelScreen;

				if (s_Instance == null)
				{
					Debug.Log ("Error: There needs to be exactly one LevelScreen in the scene.");
				}
			}

			return s_Instance;
		}
	}
	public LevelHighScoreUI levelHighScoreUI;
	public CCText levelNumText;
	public ObjectiveStyles objectiveStyles;
	public LimitStyles limitStyles;
	public CCText limitsHeaderText;
	public CCText objectivesHeaderText;
	public Material shotsMaterial;
	public Material timeMaterial;
	public Material missesMaterial;
	public Material shotsInARowMaterial;
	public Material perfectShotsMaterial;
	public Material dunksMaterial;
	public Material perfectDunksMaterial;
	public UIScroller scroller;
	int currentLevel;

	public ParticleSystem[] confettiParticles;

	public Transform playLevelTransform;
	public UIButton playLevelButton;
	public CCText startLevelContinueButtonText;
	public Transform playLevelBackgroundTransform;

	public UIButton winContinueButton;
	public UIButton winStoreButton;
	public Transform endGameWinTransform;
	public Transform endGameWin2Transform;
	public CCText endLevelContinueButtonText;
	public CCText coinsEarnedText;

	public Transform endGameLoseTransform;

	public UIButton playAgainButton;

	public Transform[] starTransforms;
	public Texture2D starNotDoneTex;
	public Texture2D starDoneTex;

	public enum ViewType
	{
		PreGame,
		PostGame
	}

	ViewType viewType;

	/// <summary>
	/// Header position captured in Awake; the win view moves the header to x = 0, and the pre-game
	/// and lose views put it back from here.
	/// </summary>
	Vector3 limitsHeaderPosition;

	void OnDisable()
	{
		s_Instance = null;
	}

	void OnEnable()
	{
		s_Instance = this;
	}

	public int CurrentLevel
	{
		get{ return currentLevel; }
	}

	public override void Awake()
	{
		base.Awake();
		// This must run before anything moves the header, or the restore in Show would bring back
		// a shifted position.
		limitsHeaderPosition = limitsHeaderText.transform.localPosition;
		Hide ();
	}
	
	public void Show(int levelNum)
	{
		Level level = SingletonScript<LevelManager>.i.LevelForNum(levelNum);

		base.Show();

		levelHighScoreUI.Show(levelNum);

		UpdateLevelStats(levelNum);

		viewType = ViewType.PreGame;
		winStoreButton.Hide();
		winContinueButton.Hide();
		playAgainButton.Hide();
		
		Utilityx.SetVisibility(playLevelTransform, true);
		Utilityx.SetVisibility(endGameWinTransform, false);
		Utilityx.SetVisibility(endGameWin2Transform, false);
		Utilityx.SetVisibility(endGameLoseTransform, false);
		Utilityx.SetVisibility(objectiveStyles.transform, false);
		Utilityx.SetVisibility(limitStyles.transform, false);

		playLevelButton.Hide();

		// Star i (0 to 2) gets the done texture once starsEarned reaches i + 1; with 2 stars
		// earned, stars 0 and 1 are filled and star 2 is not.
		for(int i = 0; i < 3; i++)
		{
			starTransforms[i].GetComponent<Renderer>().material.mainTexture = level.starsEarned >= i + 1 ? starDoneTex : starNotDoneTex;
		}

		objectiveStyles.SetPoints(level.TargetDisplay() + "pts");

		limitsHeaderText.Text = "LIMITS";
		limitsHeaderText.transform.localPosition = limitsHeaderPosition;

		// A time limit takes precedence: a level with both time and shots set shows only the time,
		// and a level with neither sets no main limit.
		if(level.time > 0)
		{
			limitStyles.SetLimit(level.time + "s", timeMaterial);
		}
		else if(level.shots > 0)
		{
			limitStyles.SetLimit(level.shots.ToString(), shotsMaterial);
		}

		if(level.misses > 0)
		{
			limitStyles.SetAltLimit(level.misses.ToString(), missesMaterial);
		}

		if(level.shotsInARow > 0)
		{
			objectiveStyles.SetAltObjective(level.shotsInARow.ToString(), shotsInARowMaterial);
		}
		if(level.perfectShots > 0)
		{
			objectiveStyles.SetAltObjective(level.perfectShots.ToString(), perfectShotsMaterial);
		}
		if(level.dunks > 0)
		{
			objectiveStyles.SetAltObjective(level.dunks.ToString(), dunksMaterial);
		}
		if(level.perfectDunks > 0)
		{
			objectiveStyles.SetAltObjective(level.perfectDunks.ToString(), perfectDunksMaterial);
		}

		// Level numbers are zero-based, so level 0 is labelled "CHALLENGE 1".
		levelNumText.Text = "CHALLENGE " + (levelNum + 1);
		objectivesHeaderText.Text = "OBJECTIVES";

		startLevelContinueButtonText.Text = "CONTINUE";
		
		// The play button was hidden just above and only reappears at the end of this animation,
		// 0.15 s after the background starts.
		StartCoroutine(AnimateIntroHelper());

		// PlayPressed and ReplayPressed later pass this value to the store screen.
		currentLevel = levelNum;

		SlideIn.SlideInTransform(levelHighScoreUI.transform, 0.55f, Vector3.up * -0.2f);

		scroller.Show(true);
		// Places the scroller content at x = 0.1 and gives it a horizontal velocity; EndGame uses
		// the same values.
		scroller.mainObject.transform.localPosition = new Vector3(0.1f, 0f, 0f);
		scroller.SetVelocity(0.42f, 0f);
	}

	IEnumerator AnimateIntroHelper()
	{
		BerpIn backgroundBerp = BerpIn.BerpInTransform(playLevelBackgroundTransform, 0.4f, 1.2f);
		backgroundBerp.scaleZ = false;
		yield return new WaitForSeconds(0.15f);
		
		BerpIn buttonBerp = BerpIn.BerpInTransform(playLevelButton.transform, 0.4f, 0.4f);
		buttonBerp.scaleZ = false;

		playLevelButton.Show();
	}

	/// <summary>
	/// Post-game view. The level comes from GameManager's current level, and currentLevel, which
	/// may still hold the last level shown pre-game, takes it over.
	/// </summary>
	public void EndGame(bool completed, int coinsEarned)
	{
		int levelNum = SingletonScript<GameManager>.i.CurrentLevel;
		currentLevel = levelNum;

		Level level = SingletonScript<LevelManager>.i.LevelForNum(SingletonScript<GameManager>.i.CurrentLevel);

		// The next-score panel is shown on a win, or when LevelManager's progress is already past
		// the level just played, meaning it was beaten earlier.
		bool showNextScore = completed || SingletonScript<LevelManager>.i.CurrentLevel > SingletonScript<GameManager>.i.CurrentLevel;

		base.Show();

		viewType = ViewType.PostGame;

		playLevelButton.Hide();
		winStoreButton.Hide();
		winContinueButton.Hide();
		playAgainButton.Hide();

		CoinUI.i.Show();

		UpdateLevelStats(levelNum);

		levelHighScoreUI.Show(levelNum);

		Utilityx.SetVisibility(playLevelTransform, false);
		Utilityx.SetVisibility(levelHighScoreUI.transform, showNextScore);
		Utilityx.SetVisibility(endGameWinTransform, completed);
		Utilityx.SetVisibility(endGameWin2Transform, completed);
		Utilityx.SetVisibility(endGameLoseTransform, !completed);
		Utilityx.SetVisibility(objectiveStyles.transform, false);
		Utilityx.SetVisibility(limitStyles.transform, false);

		levelNumText.Text = "CHALLENGE " + (SingletonScript<GameManager>.i.CurrentLevel + 1);
		objectiveStyles.SetPoints(level.TargetDisplay() + "pts");
		objectivesHeaderText.Text = "OBJECTIVES";

		if(completed)
		{
			endLevelContinueButtonText.Text = "CONTINUE";
			limitsHeaderText.Text = "COINS EARNED";
			// On a win the header reads "COINS EARNED" and is moved to x = 0; the lose branch
			// restores the saved position.
			limitsHeaderText.transform.localPosition = Vector3x.SetX(limitsHeaderText.transform.localPosition, 0f);
			objectiveStyles.SetPoints(SingletonScript<CourtManager>.i.OurScore().ToString("n0") + "pts");
			objectivesHeaderText.Text = "YOUR SCORE";
			winStoreButton.Show();
			winContinueButton.Show();
		}
		else
		{
			limitsHeaderText.Text = "LIMITS";
			limitsHeaderText.transform.localPosition = limitsHeaderPosition;
			if(level.time > 0)
			{
				limitStyles.SetLimit(level.time + "s", timeMaterial);
			}
			else if(level.shots > 0)
			{
				limitStyles.SetLimit(level.shots.ToString(), shotsMaterial);
			}

			if(level.misses > 0)
			{
				limitStyles.SetAltLimit(level.misses.ToString(), missesMaterial);
			}

			if(level.shotsInARow > 0)
			{
				objectiveStyles.SetAltObjective(level.shotsInARow.ToString(), shotsInARowMaterial);
			}
			if(level.perfectShots > 0)
			{
				objectiveStyles.SetAltObjective(level.perfectShots.ToString(), perfectShotsMaterial);
			}
			if(level.dunks > 0)
			{
				objectiveStyles.SetAltObjective(level.dunks.ToString(), dunksMaterial);
			}
			if(level.perfectDunks > 0)
			{
				objectiveStyles.SetAltObjective(level.perfectDunks.ToString(), perfectDunksMaterial);
			}

			playAgainButton.Show();
		}


		// Confetti plays only for a completed level that also set a new high score.
		if(completed && SingletonScript<LevelManager>.i.NewHighScore)
		{
			foreach(ParticleSystem ps in confettiParticles)
			{
				ps.Play();
			}
		}

		if(completed)
		{
			coinsEarnedText.Text = coinsEarned.ToString("n0");
			// Coins are credited only on a completed level, at the moment the win view is built.
			SingletonScript<CurrencyManager>.i.Give(coinsEarned);
		}

		// Newly earned stars are animated from PreviousStars upward; otherwise the stars are drawn
		// directly, as in Show.
		if(level.starsEarned > SingletonScript<LevelManager>.i.PreviousStars)
		{
			StartCoroutine(AnimateStarsHelper(currentLevel, SingletonScript<LevelManager>.i.PreviousStars, level.starsEarned));
		}
		else
		{
			for(int i = 0; i < 3; i++)
			{
				starTransforms[i].GetComponent<Renderer>().material.mainTexture = level.starsEarned >= i + 1 ? starDoneTex : starNotDoneTex;
			}
		}

		scroller.Show(true);
		scroller.mainObject.transform.localPosition = new Vector3(0.1f, 0f, 0f);
		scroller.SetVelocity(0.42f, 0f);
	}

	/// <summary>
	/// Draws the stars already held, waits 0.5 s, then fills each new star with a scale and rotate
	/// effect and its sound, 0.35 s apart. Going from 1 to 3 stars animates stars 1 and 2. An extra
	/// clip plays when the level first reaches 3 stars.
	/// </summary>
	IEnumerator AnimateStarsHelper(int level, int startStars, int endStars)
	{
		for(int i = 0; i < 3; i++)
		{
			Utilityx.SetVisibility(starTransforms[i], true);
			starTransforms[i].GetComponent<Renderer>().material.mainTexture = (i < startStars) ? starDoneTex : starNotDoneTex;
		}

		yield return new WaitForSeconds(0.5f);

		for(int i = startStars; i < endStars; i++)
		{
			// Each step stops the animation if this screen is no longer visible or has since
			// switched to another level, so stale stars are not drawn over it.
			if(!Visible || level != LevelScreen.i.CurrentLevel) //Check here if we're in the scene still...
			{
				yield break;
			}

			Utilityx.SetVisibility(starTransforms[i], true);
			starTransforms[i].GetComponent<Renderer>().material.mainTexture = starDoneTex;

			BerpIn b = BerpIn.BerpInTransform(starTransforms[i], 0.5f, 0.7f);
			b.scaleZ = false;
			RotateIn r = RotateIn.RotateInTransform(starTransforms[i], 0.25f, new Vector3(0f, 0f, 5f));
			// The star sound comes from LevelSelectScreen's clip array, indexed by star, so that
			// array needs at least three entries.
			SingletonScript<AudioManager>.i.PlayClip(LevelSelectScreen.i.earnedStarClip[i], 1f, 1f);

			yield return new WaitForSeconds(0.35f);
		}

		if(endStars == 3 && startStars != 3)
		{
			SingletonScript<AudioManager>.i.PlayClip(LevelSelectScreen.i.beatLevelClip, 1f, 1f);
		}
	}
	
	/// <summary>
	/// Fills four text items found by child path under the scroller. Accuracy is made / taken ×
	/// 100, left at 0 when no shots were taken; 2 of 3 gives 66.67, shown as "67%" by the "n0"
	/// format.
	/// </summary>
	void UpdateLevelStats(int levelNum)
	{
		string prefix = "Moveable Text/Screen 2";

		Level level = SingletonScript<LevelManager>.i.Levels[levelNum];

		float accuracy = 0f;

		if(level.totalShotsTaken > 0)
		{
			accuracy = (float)level.totalShotsMade / (float)level.totalShotsTaken * 100f;
		}

		((scroller.transform.Find(prefix + "/Item 1 Text")).GetComponent<CCText>()).Text = level.plays.ToString();
		((scroller.transform.Find(prefix + "/Item 2 Text")).GetComponent<CCText>()).Text = level.totalShotsMade + "/" + level.totalShotsTaken;
		((scroller.transform.Find(prefix + "/Item 3 Text")).GetComponent<CCText>()).Text = accuracy.ToString("n0") + "%";
		((scroller.transform.Find(prefix + "/Item 4 Text")).GetComponent<CCText>()).Text = level.longestStreak.ToString("n0") + " SHOTS";
	}

	public override void Hide()
	{
		base.Hide();
		levelHighScoreUI.Hide();
		scroller.Hide();
	}

	/// <summary>
	/// In pre-game mode this opens the store for currentLevel. In post-game mode it replays the
	/// level after a loss, or shows the next level (GameManager's level + 1) after a win.
	/// </summary>
	private void PlayPressed()
	{
		SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);

		if(viewType == ViewType.PreGame)
		{
			Hide();

			SingletonScript<StoreScreen>.i.Show(true, GameType.Challenges, currentLevel);
		}
		else
		{
			Hide();

			if(SingletonScript<LevelManager>.i.CompletedLevel == false)
			{
				SingletonScript<GameManager>.i.Replay();
			}
			else
			{
				Show(SingletonScript<GameManager>.i.CurrentLevel + 1);
			}
		}
	}
	
	private void StartNewGame()
	{
		Hide();
		
		SingletonScript<StoreScreen>.i.Show(true, GameType.Challenges, currentLevel);
	}
	
	private void ReplayPressed()
	{
		SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);
		
		Hide();

		SingletonScript<StoreScreen>.i.Show(true, GameType.Challenges, currentLevel);
	}
	
	/// <summary>
	/// The parameter hides the field of the same name. The order is start sound, then the swipe to
	/// black is awaited, then the fader, then a new game for that level.
	/// </summary>
	IEnumerator LoadGameLevel(int currentLevel)
	{
		SingletonScript<UIManager>.i.startGame.Play();
		
		yield return SingletonScript<Swiper>.i.SwipeToBlack();
		
		SingletonScript<Fader>.i.Show();
		
		SingletonScript<GameManager>.i.NewGame(false, currentLevel, true);
	}

	private void ContinuePressed()
	{
		SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);

		Hide();

		// Advances to the level after the completed one while one exists; with MaxLevel 40 and
		// CompletedLevelNum 39, 40 is not below 40, so the level select opens at level 39.
		if(SingletonScript<LevelManager>.i.CompletedLevelNum + 1 < SingletonScript<LevelManager>.i.MaxLevel())
		{
			Show(SingletonScript<LevelManager>.i.CompletedLevelNum + 1);
		}
		else
		{
			LevelSelectScreen.i.Show(SingletonScript<LevelManager>.i.CompletedLevelNum, true, true);
		}
	}

	/// <summary>
	/// True while SwipeHelper runs, so repeated back presses during the transition are ignored.
	/// </summary>
	bool swiping = false;

	private void BackPressed()
	{
		SingletonScript<UIManager>.i.PlaySound(UISound.BackButton);

		// The back sound still plays when the press is ignored, because it comes before this
		// check.
		if (swiping == true){ return; }

		// From any court other than the locker room, the title scene has to be reloaded through a
		// swipe. In the locker room, the level select is shown at once with -1, meaning no
		// specific level.
		if (Court.current.transform.name != "Court (Locker Room)")
		{
			StartCoroutine(SwipeHelper());
		}
		else
		{
			Hide();
			SingletonScript<TitleManager>.i.HideAllScreens();
			LevelSelectScreen.i.Show(-1, false, false);
		}
	}

	private void StorePressed()
	{
		SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);

		// With no TitleManager in the scene, its object is activated and GameManager's object is
		// deactivated before the fade, so LaunchToStore finds a title manager.
		if (UnityEngine.Object.FindObjectOfType(typeof(TitleManager)) == null)
		{
			SingletonScript<GameManager>.i.titleManager.SetActive(true);
			SingletonScript<GameManager>.i.gameObject.SetActive(false);
		}

		StartCoroutine(FadeToBlack());
	}
	
	IEnumerator FadeToBlack()
	{
		yield return SingletonScript<Swiper>.i.SwipeToBlack();
		
		SingletonScript<Fader>.i.Show();

		Hide();
		
		SingletonScript<TitleManager>.i.LaunchToStore();
	}

	/// <summary>
	/// Waits for the swipe to black, swaps in the title manager, then yields one frame at a time
	/// until CourtManager reports that loading has finished, and only then fades back in and clears
	/// swiping.
	/// </summary>
	IEnumerator SwipeHelper()
	{
		swiping = true;
		yield return SingletonScript<Swiper>.i.SwipeToBlack();
		
		SingletonScript<Fader>.i.Show();

		SingletonScript<GameManager>.i.titleManager.SetActive(true);
		SingletonScript<GameManager>.i.gameObject.SetActive(false);
		
		Hide();

		SingletonScript<TitleManager>.i.LaunchToLevelSelect();
		
		while(SingletonScript<CourtManager>.i.LoadingScene())
		{
			yield return null;
		}
		
		SingletonScript<Fader>.i.Hide();
		SingletonScript<Swiper>.i.SwipeFromBlack();
		swiping = false;
	}
}
