/*
 * Drives the arcade screen shown before and after a game: Show builds the pre-game court and
 * difficulty picker, EndGame builds the results view with score, rating and coins, and the button
 * handlers lead on to the store, a replay or the title menu. The chosen court and difficulty live
 * in selectedLevel and selectedDifficulty, which Awake loads from PlayerPrefs and PlayPressed
 * writes back. viewType records which of the two views is up, so the same play handler opens the
 * store before a game but returns to the picker after one.
 */
using System.Collections;
using UnityEngine;

public class ArcadePlayScreen : UIScreen
{
	public LevelHighScoreUI levelHighScoreUI;
	
	// Shot type materials
	public Material shotsMaterial;
	public Material timeMaterial;
	public Material missesMaterial;
	public Material shotsInARowMaterial;
	public Material perfectShotsMaterial;
	public Material dunksMaterial;
	public Material perfectDunksMaterial;

	public Transform scoreGroup;
	public Transform highScoreGroup;
	public Transform coinsEarnedGroup;
	public Transform difficultyGroup;
	public Transform levelSelectGroup;
	public Transform leaderboardGroup;
	public Transform ratingGroup;
		
	public LeaderboardUI leaderboard;
	
	public CCText levelDifficultyText;
	
	public CCText scoreGroupText;
	public CCText highScoreGroupText;
	public CCText ratingText;
	public CCText coinsEarnedText;
	
	public UIScroller scroller;
	
	public ParticleSystem[] confettiParticles;

	public Transform playLevelTransform;
	public UIButton  playLevelButton;
	
	public CCText startLevelContinueButtonText;
	
	public Transform playLevelBackgroundTransform;
	
	public Renderer levelIconRenderer;
	public Renderer lockIconRenderer;
	
	public enum ViewType
	{
		PreGame,
		PostGame
	}

	int selectedLevel;
	int selectedDifficulty = 1;
		
	public UIButton watchButton;    // To be hidden for now since it's unused  
	public UIButton replayButton;
	
	public Transform endGameTransform;
	

	public CCText   endLevelContinueButtonText;
	
	/// <summary>
	/// Set by Show and EndGame; PlayPressed branches on it.
	/// </summary>
	ViewType viewType;
	Vector3  replayButtonStartPos;
    /// <summary>
    /// True while SwipeHelper runs, so BackPressed starts no second transition during it.
    /// </summary>
    bool     swiping;
	
	private static ArcadePlayScreen s_Instance = null;

	/// <summary>
	/// static singleton property
	/// </summary>
	public static ArcadePlayScreen i
	{
	    get
		{
		    // Falls back to a scene search when no enabled instance has registered through
		    // OnEnable; OnDisable clears the cache, so a disabled screen is searched for again on
		    // the next access.
		    if ( s_Instance == null )
			{
	            s_Instance = FindObjectOfType( typeof( ArcadePlayScreen ) ) as ArcadePlayScreen;
			    
	            if ( s_Instance == null )
				{
	                Debug.Log( "Error: There needs to be exactly one ArcadePlayScreen in the scene." );
				}
		    }
		    
			return s_Instance;
	    }
	}
	
	void OnDisable()
	{
	    s_Instance = null;
	}
	
	void OnEnable()
	{
		s_Instance = this;
	}
	
	/// <summary>
	/// Write-only; a value set here takes effect on the next Show, which reads selectedLevel for
	/// the icon, lock and input state.
	/// </summary>
	public int SelectedLevel
	{
		set
		{
			selectedLevel = value;
		}
	}
	
	public override void Awake()
	{
		base.Awake();
		
		Hide();
		
		// LevelScene has no default, so a missing key gives court 0; difficulty defaults to 1,
		// which DifficultyForInt shows as MEDIUM.
		selectedLevel      = PlayerPrefs.GetInt("LevelScene");
		selectedDifficulty = PlayerPrefs.GetInt("GameDifficulty", 1);
		
		// Kept so EndGame can move the replay button to x 0 while keeping its original height and
		// depth.
		replayButtonStartPos = replayButton.transform.position;
	}
	
	public void Show()
	{
		base.Show();
		
		viewType   = ViewType.PreGame;

		playLevelTransform.SetVisibility(true);
		endGameTransform.SetVisibility(false);
		
		scoreGroup.SetVisibility(false);
		highScoreGroup.SetVisibility(false);
		coinsEarnedGroup.SetVisibility(false);
		
		levelSelectGroup.SetVisibility(true);
		difficultyGroup.SetVisibility(true);
		ratingGroup.SetVisibility(false);

		leaderboard.Show(selectedDifficulty);
		
		// The play button starts hidden and is brought in by AnimateIntroHelper after its delay.
		playLevelButton.Hide();
		replayButton.Hide();
		watchButton.Hide();
		
		// A locked court shows the lock icon, tints the level image to 0.6 grey and stops the play
		// button taking input.
		bool courtUnlocked = SingletonScript<LevelManager>.i.CourtUnlocked(selectedLevel);
		
		lockIconRenderer.enabled = !courtUnlocked;
		levelIconRenderer.material.color = courtUnlocked ? Color.white : new Color(0.6f,0.6f,0.6f,1);
		
		playLevelButton.SetAcceptsInput(courtUnlocked);
		
		levelIconRenderer.material.mainTexture = SingletonScript<LevelManager>.i.levelImages[selectedLevel];
		levelDifficultyText.Text = DifficultyForInt(selectedDifficulty);

		startLevelContinueButtonText.Text = "CONTINUE";
		
		StartCoroutine(AnimateIntroHelper());
		
		CoinUI.i.Show();
				
		scroller.Show(true);
		// The scroller starts offset to x 0.1 with a velocity of 0.42; EndGame uses the same
		// start.
		scroller.mainObject.transform.localPosition = new Vector3(0.1f,0f,0f);

		scroller.SetVelocity(0.42f, 0);
	}
	
	IEnumerator AnimateIntroHelper()
	{
		// The background pops in first; the button follows 0.15 seconds later and is only then
		// shown.
		BerpIn backgroundBerp = BerpIn.BerpInTransform(playLevelBackgroundTransform, 0.4f, 1.2f);
			backgroundBerp.scaleZ = false;
		
		yield return new WaitForSeconds(0.15f);
		
		BerpIn buttonBerp = BerpIn.BerpInTransform(playLevelButton.transform, 0.4f, 0.4f);
			buttonBerp.scaleZ = false;
	
		playLevelButton.Show();
	}
	
	public void EndGame(int coinsEarned)
	{
		// Calls the base Show directly, so the picker setup in this class's Show is skipped.
		base.Show();
		
		viewType = ViewType.PostGame;
		
		playLevelButton.Hide();
		
		replayButton.Show();
		
		CoinUI.i.Show();

		playLevelTransform.SetVisibility(false);
		endGameTransform.SetVisibility(true);
		
		scoreGroup.SetVisibility(true);
		highScoreGroup.SetVisibility(true);
		coinsEarnedGroup.SetVisibility(true);
		
		levelSelectGroup.SetVisibility(false);
		difficultyGroup.SetVisibility(false);
		ratingGroup.SetVisibility(true);

		watchButton.Hide();
		
		replayButton.transform.position = new Vector3(0f, replayButtonStartPos.y, replayButtonStartPos.z);
				
		// The leaderboard follows the difficulty of the game just played, not the picker's
		// selection.
		leaderboard.Show((int)SingletonScript<GameManager>.i.GameDifficulty);
		
		endLevelContinueButtonText.Text = "REPLAY";
		
		scoreGroupText.Text     = SingletonScript<CourtManager>.i.OurScore().ToString("n0") + "pts";
		highScoreGroupText.Text = SingletonScript<GameManager>.i.HighScore().ToString("n0") + "pts";
		// Example: 3000 points passes the under-2500 test and lands in the under-5000 band, giving
		// MVP.
		ratingText.Text         = RatingForScore(SingletonScript<CourtManager>.i.OurScore());
		
		// Confetti plays only when the score just recorded was a new high score.
		if ( SingletonScript<LocalHighScoreManager>.i.LastScoreWasHighScore() )
		{
			foreach(ParticleSystem p in confettiParticles)
				p.Play();
		}

		// Coins are shown and then credited; each EndGame call credits coinsEarned once more.
		coinsEarnedText.Text = coinsEarned.ToString("n0");
		
		// Give User New Coins
		SingletonScript<CurrencyManager>.i.Give(coinsEarned);
		
		scroller.Show(true);
		scroller.mainObject.transform.localPosition = new Vector3(0.1f,0f,0f);
		
		scroller.SetVelocity(0.42f, 0);
	}
	
	public override void Hide()
	{
		// The leaderboard and scroller are hidden together with the base screen, since Show and
		// EndGame open them separately.
		leaderboard.Hide();
		
		base.Hide();
				
		scroller.Hide();
	}
	
	string RatingForScore(int score)
	{
		// Bands are checked in rising order, so the first bound the score falls below decides the
		// label; 10000 and above gets the last return.
		if ( score < 100 )
			return "BEGINNER";
		else if ( score < 1000 )
			return "ROOKIE";
		else if ( score < 2500 )
			return "ROOKIE";
		else if ( score < 5000 )
			return "MVP";
		else if ( score < 10000 )
			return "ALL-STAR!";

		return "BASKETBALL LEGEND!";
	}
	
	string DifficultyForInt(int i)
	{
		// Maps indices 0, 1 and 2 to EASY, MEDIUM and HARD; any other value gets the final return.
		if ( i == 0 )
			return   "EASY";
		else if ( i == 1 )
			return   "MEDIUM";
		else if ( i == 2 )
			return   "HARD";
		
		return "ROOKIE";
	}
	
	void PlayPressed()
	{
		SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);
		
		// Saved before either branch, so Awake reloads this court and difficulty next time.
		PlayerPrefs.SetInt("LevelScene", selectedLevel);
		PlayerPrefs.SetInt("GameDifficulty", selectedDifficulty);

		// Before a game this opens the store in arcade mode; after one, Hide then Show resets this
		// screen to the level picker.
		if ( viewType   ==   ViewType.PreGame )
		{
			Hide();
			SingletonScript<StoreScreen>.i.Show(true, GameType.Arcade, -1);
		}
		else
		{
			Hide();
			Show();
		}
	}
	
	void StartNewGame()
	{
		Hide();
		
		SingletonScript<StoreScreen>.i.Show(true, GameType.Arcade, -1);
	}
	
	IEnumerator LoadGameLevel()
	{
		// The new game starts only after the swipe finishes and the fader is shown, so the change
		// happens under black.
		SingletonScript<UIManager>.i.startGame.Play();
		
		yield return SingletonScript<Swiper>.i.SwipeToBlack();
		SingletonScript<Fader>.i.Show();
		
		SingletonScript<GameManager>.i.NewGame(false, -1, true);
	}
	
	void ReplayPressed()
	{
		SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);
		
		// The screen is hidden before the coroutine starts loading the new game.
		Hide();
		
		StartCoroutine(LoadGameLevel());
	}
	
	void BackPressed()
	{		
		SingletonScript<UIManager>.i.PlaySound(UISound.BackButton);
		
		// The sound still plays on a repeat press, but the guard stops a second transition while
		// SwipeHelper runs.
		if ( swiping ) return;
		
		// With no TitleManager in the scene, the game manager's title object is activated and the
		// game manager switched off before launching the title; from the locker room court this
		// happens at once, elsewhere behind a swipe.
		if ( FindObjectOfType(typeof(TitleManager)) == null )
		{
			if ( Court.current.transform.name != "Court (Locker Room)" )
			{
				StartCoroutine( SwipeHelper() );
			}
			else
			{
				SingletonScript<GameManager>.i.titleManager
					.SetActive(true);
				SingletonScript<GameManager>.i
					.gameObject.SetActive(false);
				
				Hide();
				
				SingletonScript<TitleManager>.i.Launch(false);
			}
		}
		else
		{	
			// A TitleManager is already present, so only the main menu is shown.
			Hide();
			
			SingletonScript<TitleManager>.i.ShowMainMenu();
		}
	}
	
	void StorePressed()
	{
		SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);
		
		// Same switch as BackPressed when no TitleManager is in the scene; the store is then
		// reached through FadeToBlack.
		if ( FindObjectOfType(typeof(TitleManager)) == null )
		{
			SingletonScript<GameManager>.i.titleManager
				.SetActive(true);
			SingletonScript<GameManager>.i
				.gameObject.SetActive(false);
		}
				
		StartCoroutine(FadeToBlack());
	}
	
	void WatchReplayPressed()
	{
		SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);
	}
		
	void PreviousLevelPressed()
	{
		SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);
		
		// The index steps down by one, bounded by Mathfx.Repeat against the number of level
		// images, then icon, lock, tint and input are refreshed as in Show.
		selectedLevel = Mathfx.Repeat(selectedLevel - 1 , SingletonScript<LevelManager>.i.levelImages.Length);
		levelIconRenderer.material.mainTexture = SingletonScript<LevelManager>.i.levelImages[selectedLevel];
		
		bool courtUnlocked = SingletonScript<LevelManager>.i.CourtUnlocked(selectedLevel);
		
		lockIconRenderer.enabled = !courtUnlocked;
		levelIconRenderer.material.color = courtUnlocked ? Color.white : new Color(0.6f,0.6f,0.6f,1);
		
		playLevelButton.SetAcceptsInput(courtUnlocked);
	}
	
	void NextLevelPressed()
	{
		SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);
		
		// Same refresh as PreviousLevelPressed, stepping the index up by one.
		selectedLevel = Mathfx.Repeat(selectedLevel + 1 , SingletonScript<LevelManager>.i.levelImages.Length);		
		levelIconRenderer.material.mainTexture = SingletonScript<LevelManager>.i.levelImages[selectedLevel];
		
		bool courtUnlocked = SingletonScript<LevelManager>.i.CourtUnlocked(selectedLevel);
		
		lockIconRenderer.enabled = !courtUnlocked;
		levelIconRenderer.material.color = courtUnlocked ? Color.white : new Color(0.6f,0.6f,0.6f,1);
		
		playLevelButton.SetAcceptsInput(courtUnlocked);
	}
	
	void PreviousDifficultyPressed()
	{
		SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);
		
		// Difficulty steps through Mathfx.Repeat with bound 3, and the label and leaderboard
		// follow the new value.
		selectedDifficulty = Mathfx.Repeat(selectedDifficulty - 1 , 3);
		levelDifficultyText.Text = DifficultyForInt(selectedDifficulty);
		leaderboard.Show(selectedDifficulty);
	}
	
	void NextDifficultyPressed()
	{
		SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);
		
		selectedDifficulty = Mathfx.Repeat(selectedDifficulty + 1 , 3);
		levelDifficultyText.Text = DifficultyForInt(selectedDifficulty);
		leaderboard.Show(selectedDifficulty);
	}
	
	IEnumerator FadeToBlack()
	{
		yield return SingletonScript<Swiper>.i.SwipeToBlack();
		
		SingletonScript<Fader>.i.Show();
		
		Hide();
		
		// The screen is hidden and the store launched only after the swipe and fader have covered
		// the view.
		SingletonScript<TitleManager>.i.LaunchToStore();
	}
	
	IEnumerator SwipeHelper()
	{
		swiping = true;
		
		yield return SingletonScript<Swiper>.i.SwipeToBlack();
		
		SingletonScript<Fader>.i.Show();
		
		SingletonScript<GameManager>.i.titleManager
			.SetActive(true);
		SingletonScript<GameManager>.i
			.gameObject.SetActive(false);
		
		Hide();
		
		SingletonScript<TitleManager>.i.Launch(false);
		
		            // Cleared only when the whole sequence has finished, so BackPressed stays
		            // blocked until then.
		            swiping = false;
	}
}
