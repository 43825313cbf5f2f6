/*
 * Runs the arcade results screen. EndGame fills the score, high score, rating and coin panels,
 * plays confetti on a new high score and credits the coins. The button handlers then send the
 * player to a new game, the title menu or the store. Leaving the game follows one pattern: swipe
 * to black, show the fader, activate the title manager object, deactivate the game manager, then
 * call into TitleManager. A swiping flag blocks repeated back presses while that transition runs.
 */
using UnityEngine;
using System.Collections;

public class ArcadeEndScreen : UIScreen 
{
	public enum ViewType
	{
		PreGame,
		PostGame
	}

	#region Singleton
	/// <summary>
	/// Cached instance. OnEnable and OnDisable keep it pointing at the live, enabled screen, and
	/// the getter falls back to a scene search when it is null.
	/// </summary>
	static ArcadeEndScreen s_Instance = null;
	public static ArcadeEndScreen i
	{
		get
		{
			if(s_Instance == null)
			{
				s_Instance = (ArcadeEndScreen) FindObjectOfType(typeof(ArcadeEndScreen));
				if (s_Instance == null)
					Debug.Log ("Error: There needs to be exactly one ArcadeEndScreen in the scene.");
			}
			return s_Instance;
		}
	}
	#endregion
	public LevelHighScoreUI levelHighScoreUI;
	public Material shotsMaterial, timeMaterial, missesMaterial, shotsInARowMaterial, perfectShotsMaterial, dunksMaterial, perfectDunksMaterial;
	public Transform scoreGroup, highScoreGroup, coinsEarnedGroup, leaderboardGroup, ratingGroup;
	public LeaderboardUI leaderboard;
	public CCText scoreGroupText, highScoreGroupText, ratingText, coinsEarnedText;
	public ParticleSystem[] confettiParticles;
	public Transform playLevelTransform;
	public UIButton playLevelButton;
	public CCText startLevelContinueButtonText;
	public Transform playLevelBackgroundTransform;
	public UIButton watchButton, replayButton;
	public Transform endGameTransform;
	public CCText endLevelContinueButtonText;

	ViewType viewType;
	Vector3 replayButtonStartPos;
	bool swiping;

	void OnDisable()
	{
		s_Instance = null;
	}
	
	void OnEnable()
	{
		s_Instance = this;
	}

	public override void Awake()
	{
		base.Awake();

		Hide();
		// Cached so EndGame can move the replay button to x = 0 while keeping its original height
		// and depth.
		replayButtonStartPos = replayButton.transform.position;
	}

	/// <summary>
	/// Staggers the two pop-in animations by 0.15 seconds, background first, and shows the button
	/// only after its animation has been started.
	/// </summary>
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
	/// Switches to the post-game layout, fills the result panels from CourtManager and GameManager,
	/// and credits coinsEarned through CurrencyManager; each call gives the coins again.
	/// </summary>
	public void EndGame(int coinsEarned)
	{
		Show();

		viewType = ViewType.PostGame;
		
		playLevelButton.Hide();
		replayButton.Show();
		CoinUI.i.Show();
		
		Utilityx.SetVisibility(playLevelTransform, false);
		Utilityx.SetVisibility(endGameTransform, true);
		
		Utilityx.SetVisibility(scoreGroup, true);
		Utilityx.SetVisibility(highScoreGroup, true);
		Utilityx.SetVisibility(coinsEarnedGroup, true);
		Utilityx.SetVisibility(ratingGroup, true);
		
		watchButton.Hide();
		replayButton.transform.position = new Vector3(0, replayButtonStartPos.y, replayButtonStartPos.z);
		
		leaderboard.Show((int)GameManager.i.GameDifficulty);
		
		endLevelContinueButtonText.Text = "REPLAY";
		
		// n0 formats with group separators and no decimals, so 12345 becomes 12,345 under an
		// English culture.
		scoreGroupText.Text = SingletonScript<CourtManager>.i.OurScore().ToString("n0");
		highScoreGroupText.Text = GameManager.i.HighScore().ToString("n0");
		ratingText.Text = RatingForScore(SingletonScript<CourtManager>.i.OurScore());
		
		if (LocalHighScoreManager.i.LastScoreWasHighScore())
		{
			foreach (ParticleSystem p in confettiParticles) 
			{
				p.Play();
			}
		}
		
		coinsEarnedText.Text = coinsEarned.ToString("n0");
		CurrencyManager.i.Give(coinsEarned);
	}

	public override void Hide()
	{
		leaderboard.Hide();

		base.Hide();
	}
	
	/// <summary>
	/// Checks thresholds from the lowest upward and returns the first band the score falls below.
	/// For example, 3000 fails the 100, 1000 and 2500 checks and returns MVP, and any score at or
	/// above 10000 falls through to the last label.
	/// </summary>
	string RatingForScore(int score)
	{
		if (score < 100)
			return "BEGINNER";
		else if (score < 1000)
			return "ROOKIE";
		else if (score < 2500)
			return "ROOKIE";
		else if (score < 5000)
			return "MVP";
		else if (score < 10000)
			return "ALL-STAR!";
		return "BASKETBALL LEGEND!";
	}
	
	string DifficultyForInt(int i)
	{
		if (i == 0)
			return "EASY";
		else if (i == 1)
			return "MEDIUM";
		else if (i == 2)
			return "HARD";
		
		return "ROOKIE";
	}

	void PlayPressed()
	{	
		UIManager.i.PlaySound(UISound.MainButton);
		
		if (viewType == ViewType.PreGame)
		{
			Hide();
			StoreScreen.i.Show(true, GameType.Arcade, -1);
		}
		else
		{
			Hide();
			this.Show();
		}
	}
	
	void StartNewGame()
	{
		Hide();
		StoreScreen.i.Show(true, GameType.Arcade, -1);
	}
	
	/// <summary>
	/// The new game starts only after the swipe to black has finished and the fader is shown.
	/// </summary>
	IEnumerator LoadGameLevel()
	{
		UIManager.i.startGame.Play();
		yield return Swiper.i.SwipeToBlack();
		
		Fader.i.Show();
		GameManager.i.NewGame(false, -1, true);
	}
	
	void ReplayPressed()
	{
		UIManager.i.PlaySound(UISound.MainButton);
		
		Hide();
		StartCoroutine(LoadGameLevel());
	}
	
	void BackPressed()
	{
		UIManager.i.PlaySound(UISound.BackButton);
		
		// The sound plays before this check, so a press during a running transition is still heard
		// but otherwise ignored.
		if (swiping)
			return;
		
		// No TitleManager in the scene means the game is running, so the title manager object is
		// reactivated from GameManager. Outside the locker room court this waits for a swipe to
		// black; in the locker room it happens at once.
		if (FindObjectOfType(typeof(TitleManager)) == null)
		{
			if (Court.current.transform.name != "Court (Locker Room)")
			{
				StartCoroutine(SwipeHelper());
			}
			else
			{
				GameObject tempTitleManager = GameManager.i.titleManager;
				GameManager gameManager = GameManager.i;
				
				tempTitleManager.SetActive(true);
				gameManager.gameObject.SetActive(false);

				Hide();
				
				TitleManager.i.Launch();
			}
		}
		else
		{
			Hide();
			
			TitleManager.i.ShowMainMenu();
		}
	}
	
	void StorePressed()
	{
		UIManager.i.PlaySound(UISound.MainButton);
		
		// When the title manager is absent, the active manager objects are swapped first so it is
		// active by the time FadeToBlack calls LaunchToStore.
		if (FindObjectOfType(typeof(TitleManager)) == null)
		{
			GameObject tempTitleManager = GameManager.i.titleManager;
			GameManager gameManager = GameManager.i;
			
			tempTitleManager.SetActive(true);
			gameManager.gameObject.SetActive(false);
		}
		
		StartCoroutine(FadeToBlack());
	}
	
	void WatchReplayPressed()
	{
		UIManager.i.PlaySound(UISound.MainButton);
	}
	
	IEnumerator FadeToBlack()
	{
		yield return Swiper.i.SwipeToBlack();
		
		Fader.i.Show();
		Hide();
		
		TitleManager.i.LaunchToStore();
	}
	
	IEnumerator SwipeHelper()
	{
		// Stays set for the whole transition so BackPressed ignores presses until the title menu
		// has been launched.
		swiping = true;
		
		yield return Swiper.i.SwipeToBlack();
		
		Fader.i.Show();
		
		GameObject tempTitleManager = GameManager.i.titleManager;
		GameManager gameManager = GameManager.i;
		
		tempTitleManager.SetActive(true);
		gameManager.gameObject.SetActive(false);
		
		Hide();
		
		TitleManager.i.Launch();
		
		swiping = false;
	}
}
