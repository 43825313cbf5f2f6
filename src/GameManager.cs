/*
 * Runs one round of play from setup to results. It reads the chosen mode from PlayerPrefs, loads
 * the court, resets the other singleton managers, plays the intro pan and countdown, then feeds
 * balls to the player in a loop while court and player events change the ball, miss and clock
 * budgets. Those budgets, read through GameActive and the Uses* checks, decide when EndGame fires.
 * EndGame clears play, EndGameHelper waits for balls in flight and score counting, and
 * ShowEndGameScreen works out coins before its helper runs trophies, ads, unlocks, score reporting
 * and the end screen. Coroutines started by string name are also stopped by that name elsewhere,
 * so those names must match; Quit and the post-tutorial path hand control back to the title object
 * and deactivate this one.
 */
using UnityEngine;
using System.Collections;

public class GameManager : SingletonScript<GameManager>
{
	public GameObject[] practicePrefabs;
	public GameObject onFirePrefab;
	public GameObject titleManager;
	/// <summary>
	/// When true, Start calls Launch at once, which reads mode, difficulty and level from
	/// PlayerPrefs as if the title screen had stored them.
	/// </summary>
	public bool autoLaunch;
	public float arcadeGameTime = 20f;
	
	public AudioClip[] lastShotClips;
	public AudioClip lastShotFlyClip;
	/// <summary>
	/// The win crumbs play on a positive arcade score that is a local high score, or on a completed
	/// challenge; the lose crumbs play only on a failed challenge that was not quit.
	/// </summary>
	public AudioCrumbs endGameWinCrumbs;
	public AudioCrumbs endGameLoseCrumbs;
	
	/// <summary>
	/// Played for each counted miss, whether it comes from missEvent or from a dunk that
	/// dunkFinishedEvent scores as missed.
	/// </summary>
	public AudioClip arcadeMissBallClip;
	
	private GameType gameType;
	private GameDifficulty gameDifficulty;
	/// <summary>
	/// Is -1 for every mode but Challenges (see Launch), otherwise a zero-based level index, so
	/// level + 1 is the number used in logs and analytics.
	/// </summary>
	private int currentLevel;
	/// <summary>
	/// Shots remaining when the mode uses limited balls. It is set from the level record at game
	/// start (0 outside Challenges), decremented in shootEvent and raised by addShotsEvent.
	/// LastShot treats a value of 1 as the final ball.
	/// </summary>
	private int ballsLeft;
	/// <summary>
	/// Misses allowed before the game ends with TooManyMisses: 3 outside Challenges, otherwise the
	/// level's value. Both missEvent and dunkFinishedEvent decrement it, and addMissesEvent raises
	/// it.
	/// </summary>
	private int missesLeft;
	/// <summary>
	/// Set when LastShotHelper starts its slow-motion sequence. It keeps a second sequence from
	/// starting, stops ArcadeHelper from handing out another ball, and makes the add-* events
	/// extend the game rather than resume it. It is cleared on each new game and in
	/// ExtendGameHelper.
	/// </summary>
	private bool shotLastBall;
	private int coinsEarned;
	
	/// <summary>
	/// Name of the spot set passed to ShootingSpotManager. It is reset to Base Spots each new game,
	/// replaced by the level's set in Challenges, and rewritten on every placement in arcade modes.
	/// </summary>
	private string shootingSpotsName;
	/// <summary>
	/// Index of the spot the player was last placed on, -1 before the first placement. It is passed
	/// back into RandomSpotFrom as the previous spot.
	/// </summary>
	private int currentShotSpot = -1;
	
	/// <summary>
	/// True from game setup until EndGameHelper finishes, and set again by ExtendGameHelper. This
	/// is separate from GameActive(), which checks the budgets; the add-* events use this flag to
	/// tell a finished game from a running one.
	/// </summary>
	private bool gameActive;
	
	/// <summary>
	/// Keeps the beat-high-score or challenge-complete notice to at most one per game;
	/// NewGameHelper clears it.
	/// </summary>
	private bool hasShownLevelFinished;
	/// <summary>
	/// Local best for this difficulty's leaderboard, read at game start so that scoreEvent compares
	/// the live score with the best from before this round.
	/// </summary>
	private int lastHighScore;
	
	/// <summary>
	/// Set by PlaceCharacter and cleared when a dunk starts; EndGameHelper reads it to decide
	/// whether the player needs to be put back on a spot.
	/// </summary>
	private bool characterIsAtShootingSpot;
	/// <summary>
	/// ArcadeHelper clears this before each ball, and a score, a miss or a finished dunk sets it.
	/// In modes that count misses the next ball waits for it, so each shot resolves before another
	/// is given.
	/// </summary>
	private bool hasScoredOrMissedBall;
	
	/// <summary>
	/// Stored by EndGameHelper and read by the end-screen methods; Quit turns off coins, result
	/// sounds, unlocks and score reporting.
	/// </summary>
	private EndGameType endGameType;
	
	
	/// <summary>
	/// Records which alert is open so the shared button callback knows how to read the button
	/// title; it goes back to None after any click.
	/// </summary>
	private SystemDialog showingDialog;

	/// <summary>
	/// Static events shared across instances. At each raise site in this class the event is checked
	/// for null first, so having no subscribers is fine. beatHighScoreEvent's null check also gates
	/// the on-screen notice.
	/// </summary>
	public static event System.Action<string> loadedCourtEvent;
    public static event System.Action<GameType, bool> newGameEvent;
    public static event System.Action<GameType> startGameEvent;
    public static event System.Action<EndGameType, int> endGameEvent;
    public static event System.Action<Player> movePlayerEvent;
    public static event System.Action<Player, Ball> givePlayerBallEvent;
    public static event System.Action lastShotEvent;
    public static event System.Action<bool> pauseEvent;
    public static event System.Action beatHighScoreEvent;
    
	public GameType GameType
	{
		get
		{
			return gameType;
		}
	}
	
	public GameDifficulty GameDifficulty
	{
		get
		{
			return gameDifficulty;
		}
	}
	
	public int CurrentLevel
	{
		get
		{
			return currentLevel;
		}
	}
	
	/// <summary>
	/// Arcade, Challenges, Tutorial and Defender. These modes get the ball loop, swipe input and
	/// the main player as camera target.
	/// </summary>
	public bool SingleplayerGame
	{
		get
		{
			return gameType == GameType.Arcade || gameType == GameType.Challenges ||
				   gameType == GameType.Tutorial || gameType == GameType.Defender;
		}
	}
	
	
	/// <summary>
	/// Same test as MultiplayerArcadeGame; NewGame copies it into MultiplayerGameManager, which
	/// then controls packet sending in PlaceCharacter and GiveBall.
	/// </summary>
	public bool MultiplayerGame
	{
		get
		{
			return gameType == GameType.ArcadeMultiplayer;
		}
	}
	
	/// <summary>
	/// Includes Defender but not ArcadeMultiplayer. Arcade games count misses and never use the
	/// clock or limited balls (see the Uses* methods).
	/// </summary>
	public bool ArcadeGame
	{
		get
		{
			return gameType == GameType.Arcade || gameType == GameType.Defender;
		}
	}
	
	public bool MultiplayerArcadeGame
	{
		get
		{
			return gameType == GameType.ArcadeMultiplayer;
		}
	}
	
	public bool ChallengeGame
	{
		get
		{
			return gameType == GameType.Challenges;
		}
	}
	
	
	public bool TutorialGame
	{
		get
		{
			return gameType == GameType.Tutorial;
		}
	}
	
	public int BallsLeft
	{
		get
		{
			return ballsLeft;
		}
	}
	
	public int MissesLeft
	{
		get
		{
			return missesLeft;
		}
	}
	
	public bool ShotLastBall
	{
		get
		{
			return shotLastBall;
		}
	}
	
	public int CoinsEarned
	{
		get
		{
			return coinsEarned;
		}
	}
	
	public string ShootingSpotsName
	{
		get
		{
			return shootingSpotsName;
		}
	}
	
	/// <summary>
	/// Each handler attached here is detached in OnDisable as a matching pair, so deactivating this
	/// object, as Quit does, stops it reacting to court, player and alert events.
	/// </summary>
	void OnEnable()
	{
		CourtManager.shootEvent += shootEvent;
		CourtManager.scoreEvent += scoreEvent;
		CourtManager.missEvent += missEvent;
		CourtManager.blockEvent += blockEvent;
		CourtManager.gameClockExpiredEvent += gameClockExpiredEvent;
		CourtManager.dunkPowerFullEvent += dunkPowerFullEvent;
		CourtManager.addTimeEvent += addTimeEvent;
		CourtManager.addShotsEvent += addShotsEvent;
		CourtManager.addMissesEvent += addMissesEvent;
		Player.dunkStartEvent += dunkStartEvent;
		Player.dunkFinishedEvent += dunkFinishedEvent;
		Player.preShootEvent += preShootEvent;
		Prime31.EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
	}
	
	void OnDisable()
	{
		CourtManager.shootEvent -= shootEvent;
		CourtManager.scoreEvent -= scoreEvent;
		CourtManager.missEvent -= missEvent;
		CourtManager.blockEvent -= blockEvent;
		CourtManager.gameClockExpiredEvent -= gameClockExpiredEvent;
		CourtManager.dunkPowerFullEvent -= dunkPowerFullEvent;
		CourtManager.addTimeEvent -= addTimeEvent;
		CourtManager.addShotsEvent -= addShotsEvent;
		CourtManager.addMissesEvent -= addMissesEvent;
		Player.dunkStartEvent -= dunkStartEvent;
		Player.dunkFinishedEvent -= dunkFinishedEvent;
		Player.preShootEvent -= preShootEvent;
		Prime31.EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
	}
	
	void Start()
	{
		if (autoLaunch)
		{
			Launch();
		}
	}
	
	// starting the game up from main menu 
	public void Launch()
	{
		// The enum values come from integers stored by the menu. A level number is read only for
		// Challenges; every other mode passes -1.
		gameType = (GameType)PlayerPrefs.GetInt("GameType");
		gameDifficulty = (GameDifficulty)PlayerPrefs.GetInt("GameDifficulty");
		int level = -1;
		if (gameType == GameType.Challenges)
		{
			level = PlayerPrefs.GetInt("LevelNum");
		}
		
		NewGame(true, level);
	}
	
	public void NewGame(bool firstGame, int level, bool fade = true)
	{
		// The multiplayer flag is set at once, before the coroutine's first frame, so that
		// placement and ball packets during setup already follow the new mode.
		SingletonScript<MultiplayerGameManager>.i.multiplayerGame = MultiplayerGame;
		StartCoroutine(NewGameHelper(firstGame, level, fade));
	}
	
	public void PrepareGameAfterTutorial()
	{
		StartCoroutine(PrepareGameAfterTutorialHelper());
	}
	
	private IEnumerator PrepareGameAfterTutorialHelper()
	{
		// clear game state after tutorial and go back to title screen
		ClearGame();
		
		// Clears every ball first so that the player, placed on a spot and given one new ball,
		// holds exactly one ball for the closing pose.
		SingletonScript<BallManager>.i.DespawnBalls();
		SingletonScript<GameCamera>.i.FollowPlayerAfterDunk(SingletonScript<PlayerManager>.i.MainPlayer, 0f);
		PlaceCharacter(SingletonScript<PlayerManager>.i.MainPlayer);
		GiveBall(SingletonScript<PlayerManager>.i.MainPlayer, false);
		SingletonScript<PlayerManager>.i.MainPlayer.PlayHoldBallHipsAnimation();
		SingletonScript<GameCamera>.i.EndGame();
		SingletonScript<PlayerManager>.i.MainPlayer.playerFace.BeHappy();
		SlideOut.SlideOutTransform(SingletonScript<PowerUI>.i.transform, 0.55f, Vector3.right * -0.3f);
		
		yield return new WaitForSeconds(0.5f);
		SingletonScript<PowerUI>.i.Hide();
		
		// Together with the 0.5 s before it, the outro holds about 5.7 s of scaled time before
		// swiping to black.
		yield return new WaitForSeconds(5.2f);
		
		yield return SingletonScript<Swiper>.i.SwipeToBlack();
		SingletonScript<Fader>.i.Show();
		SingletonScript<MusicManager>.i.StopMusic();
		
		// Resets the saved court index and the arcade screen's selection to 0, so the next arcade
		// or tutorial launch loads the first entry of LevelManager.sceneNames.
		PlayerPrefs.SetInt("LevelScene", 0);
		ArcadePlayScreen.i.SelectedLevel = 0;
		
		GameObject titleManager = SingletonScript<GameManager>.i.titleManager;
		GameManager gameManager = SingletonScript<GameManager>.i;
		// The title object is switched on before this object is switched off. Deactivating this
		// GameObject also ends this coroutine, so that step must stay last.
		titleManager.SetActive(true);
		titleManager.GetComponent<TitleManager>().Launch(true);
		
		gameManager.gameObject.SetActive(false);
	}
	
	private IEnumerator NewGameHelper(bool firstGame, int level, bool fade)
	{	
		// Challenges take scene, high score, play count and spot set from the level record.
		// Arcade, Defender and Tutorial use the saved scene index. Any other type keeps Brooklyn
		// and Base Spots.
		string levelScene = "Brooklyn";
		int highScore = 0;
		int plays = 0;
		shootingSpotsName = "Base Spots";
		if (ArcadeGame || gameType == GameType.Tutorial)
		{
			levelScene = SingletonScript<LevelManager>.i.sceneNames[PlayerPrefs.GetInt("LevelScene")];
		}
		else if (gameType == GameType.Challenges)
		{
			Level thisLevel = SingletonScript<LevelManager>.i.LevelForNum(level);
			levelScene = thisLevel.levelScene;
			highScore = thisLevel.highScore;
			plays = thisLevel.plays;
			shootingSpotsName = thisLevel.shootingSpotsName;
		}
		
		// The court loads only when none is loaded or its name differs. A replay on the same court
		// therefore skips loading, loadedCourtEvent and the court achievements.
		if (Court.current == null || levelScene != Court.current.CourtName())
		{
			SingletonScript<CourtManager>.i.LoadScene(levelScene);
			while (SingletonScript<CourtManager>.i.LoadingScene())
			{
				yield return null;
			}
			
			if (loadedCourtEvent != null)
			{
				loadedCourtEvent(levelScene);
			}
			
			// achievements
			if (levelScene == "Brooklyn")
			{
				AchievementManager.ReportAchievement("UNLOCK_BROOKLYN_COURT", 100f);
			}
			else if (levelScene == "Brooklyn Night")
			{
				AchievementManager.ReportAchievement("UNLOCK_BROOKLYN_NIGHT_COURT", 100f);
			}
			else if (levelScene == "Venice Beach")
			{
				AchievementManager.ReportAchievement("UNLOCK_VENICE_BEACH_COURT", 100f);
			}
			else if (levelScene == "Stadium")
			{
				AchievementManager.ReportAchievement("UNLOCK_STADIUM_COURT", 100f);
			}
			
			yield return new WaitForSeconds(0.15f);
		}
		
		// Clears pause state and restores normal time. A pause or the last-shot slow motion can
		// leave timeScale below 1 when a new game begins from Replay.
		SingletonScript<PauseManager>.i.Reset();
		StopCoroutine("PauseHelper");
		Time.timeScale = 1f;
		SingletonScript<MusicManager>.i.PlayMusic(MusicTrack.Game);
		
		if (gameType == GameType.Challenges)
		{
			Debug.Log("Playing level: " + (level + 1));
			// firstGame is true when coming from Launch; Replay passes false, so a retry logs a
			// separate event carrying play count and high score.
			if (firstGame)
			{
				var characterInstance = SingletonScript<CharacterManager>.i;
				var analyticsDict = new System.Collections.Generic.Dictionary<string, string>();
				analyticsDict["CoinCount"] = SingletonScript<CurrencyManager>.i.Amount.ToString();
				analyticsDict["Profile"] = characterInstance.SelectedProfileID.ToString();
				analyticsDict["Body"] = characterInstance.SelectedBodyID.ToString();
				analyticsDict["Jersey"] = characterInstance.SelectedJerseyID.ToString();
				analyticsDict["Shorts"] = characterInstance.SelectedShortsID.ToString();
				analyticsDict["Shoes"] = characterInstance.SelectedShoesID.ToString();
				analyticsDict["Basketball"] = SingletonScript<StoreManager>.i.BaseBallPoints().ToString();
				Analytics.TrackEvent("Play Level " + (level+1), analyticsDict);
			}
			else
			{
				var analyticsDict = new System.Collections.Generic.Dictionary<string, string>();
				analyticsDict["LevelNum"] = (level + 1).ToString();
				analyticsDict["LevelPlays"] = plays.ToString();
				analyticsDict["HighScore"] = highScore.ToString();
				analyticsDict["CoinCount"] = SingletonScript<CurrencyManager>.i.Amount.ToString();
				analyticsDict["Facebook"] = SingletonScript<ParseUserManager>.i.UserHasGivenAccess.ToString();
				analyticsDict["Basketball"] = SingletonScript<StoreManager>.i.BaseBallPoints().ToString();
				Analytics.TrackEvent("Retry Level", analyticsDict);
			}
		}
		
		// Per-game flags are reset here, before the other managers run their NewGame and before
		// newGameEvent fires.
		currentLevel = level;
		gameActive = true;
		shotLastBall = false;
		hasShownLevelFinished = false;
		characterIsAtShootingSpot = false;
		
		// The difficulty's integer value indexes this three-entry table, so it must stay between 0
		// and 2. The same table appears in ShowEndGameScreenHelper and HighScore.
		string[] leaderboardNames = {"ARCADE_THREE_BALL_EASY", "ARCADE_THREE_BALL_MEDIUM", "ARCADE_THREE_BALL_HARD"};
		string leaderboardName = leaderboardNames[(int)gameDifficulty];
		
		lastHighScore = SingletonScript<LocalHighScoreManager>.i.GetScore(leaderboardName);
		LevelScreen.i.Hide();

		SingletonScript<BallManager>.i.DespawnBalls();
		SingletonScript<PlayerManager>.i.NewGame();
		SingletonScript<CourtManager>.i.NewGame();
		SingletonScript<UIManager>.i.NewGame(firstGame);
		
		if (newGameEvent != null)
		{
			newGameEvent(gameType, firstGame);
		}
		
		// Waits one frame after the managers reset and listeners hear newGameEvent, then places
		// the player and gives out the first ball.
		yield return null;
		
		// HANDLE MULTIPLAYER TYPE GAMES
		if (SingleplayerGame)
		{
			PlaceCharacter(SingletonScript<PlayerManager>.i.MainPlayer);
			GiveBall(SingletonScript<PlayerManager>.i.MainPlayer, true);
		}
		else if (MultiplayerGame)
		{
			SingletonScript<MultiplayerGameManager>.i.NewGame();
		}
		
		// Both values are read from the level record for the current level. The values used
		// outside Challenges matter only for misses, because UsesLimitedBalls is false there.
		if (gameType == GameType.Challenges)
		{
			ballsLeft = SingletonScript<LevelManager>.i.LevelForNum(CurrentLevel).shots;
			missesLeft = SingletonScript<LevelManager>.i.LevelForNum(CurrentLevel).misses;
		}
		else
		{
			ballsLeft = 0;
			missesLeft = 3;
		}
		
		if (SingleplayerGame)
		{	
			SingletonScript<GameCamera>.i.NewGame(SingletonScript<PlayerManager>.i.MainPlayer, firstGame);
		}
		else if (MultiplayerGame)
		{
			SingletonScript<GameCamera>.i.NewGame(SingletonScript<MultiplayerGameManager>.i.ActivePlayer(), firstGame);
		}
		
		// Only an overlay that is fully black (above 0.99), as ReplayHelper's swipe leaves it, is
		// lifted here. Any other overlay state is left unchanged.
		if (SingletonScript<Fader>.i.BlackOverlay > 0.99f)
		{
			SingletonScript<Fader>.i.Hide();
			SingletonScript<Swiper>.i.SwipeFromBlack();
		}
		
		yield return new WaitForSeconds(0.2f);
		
		SingletonScript<UIManager>.i.panCamera.Play();
		
		if (SingleplayerGame)
		{
			// In single-player a tap, any key, or the camera pan finishing ends the intro.
			// Multiplayer always waits for the pan to finish, then for matchmaking to report
			// ready.
			while (!Inputx.InputDown() && SingletonScript<GameCamera>.i.panningForNewGame && !Input.anyKey)
			{
				yield return null;
			}
			
			SingletonScript<GameCamera>.i.JumpToGamePos(SingletonScript<PlayerManager>.i.MainPlayer);
		}
		else
		{
			while (SingletonScript<GameCamera>.i.panningForNewGame)
			{
				yield return null;
			}
			
			SingletonScript<GameCamera>.i.JumpToGamePos(SingletonScript<MultiplayerGameManager>.i.ActivePlayer());
			
			// MATCHMAKING HAPPENS HERE
			SingletonScript<MultiplayerManager>.i.BeginMatch();
			while (!SingletonScript<MultiplayerManager>.i.MatchReady())
			{
				yield return null;
			}
		}
		
		// If the tutorial is done, one of three intros runs: a wind tutorial the first time a
		// windy game is played, a popup for a new objective type, or the plain countdown. Each
		// waits 1.35 s and then until CountdownUI stops counting. If the tutorial is not done,
		// play starts with no countdown.
		if (SingletonScript<Tutorial>.i.HasCompleted)
		{
			if (UsesWind() && !SingletonScript<Tutorial>.i.HasCompletedWind)
			{
				SingletonScript<PowerUI>.i.Show();
				SlideIn.SlideInTransform(SingletonScript<PowerUI>.i.transform, 0.55f, Vector3.right * -0.3f);
				SingletonScript<WindUI>.i.Show(SingletonScript<GameManager>.i.UsesMisses());
				SlideIn.SlideInTransform(SingletonScript<WindUI>.i.transform, 0.55f, Vector3.right * -0.3f);
				SingletonScript<Tutorial>.i.Show(TutorialScreen.Wind);
				while (SingletonScript<Tutorial>.i.Visible)
				{
					yield return null;
				}
				SingletonScript<GameUI>.i.Show();
				CountdownUI.i.Countdown();
				yield return new WaitForSeconds(1.35f);
				while (CountdownUI.countingDown)
				{
					yield return null;
				}
			}
			else if (SingletonScript<TutorialManager>.i.ShowTutorialForObjective())
			{
				AltObjectiveType objType = SingletonScript<TutorialManager>.i.ShowTutorialForObjectiveType();
				SingletonScript<GameUI>.i.Show();
				yield return new WaitForSeconds(2f);
				// Picks the first objective UI when its type matches the objective being taught,
				// otherwise the second; this assumes at least two objective UIs exist.
				if (SingletonScript<GameUI>.i.objectiveUIs[0].Type == objType)
				{
					SingletonScript<GameUI>.i.objectiveUIs[0].ShowPopup();
				}
				else
				{
					SingletonScript<GameUI>.i.objectiveUIs[1].ShowPopup();
				}
				yield return new WaitForSeconds(6f);
				CountdownUI.i.Countdown();
				yield return new WaitForSeconds(1.35f);
				while (CountdownUI.countingDown)
				{
					yield return null;
				}
				SingletonScript<TutorialManager>.i.ShownTutorialForObjective();
			}
			else
			{
				CountdownUI.i.Countdown();
				yield return new WaitForSeconds(1.35f);
				SingletonScript<GameUI>.i.Show();
				while (CountdownUI.countingDown)
				{
					yield return null;
				}
			}
		}
		
		// GameOn is what EndGame checks, so the game can end only from this point onward.
		SingletonScript<CourtManager>.i.GameOn = true;
		SingletonScript<CourtManager>.i.GameClockActive = true;
		
		if (startGameEvent != null)
		{
			startGameEvent(gameType);
		}
		
		if (SingleplayerGame)
		{
			// The automatic ball loop needs the tutorial done or a challenge level above 0.
			// Non-challenge modes pass -1, so for them only the tutorial matters.
			if (SingletonScript<Tutorial>.i.HasCompleted || currentLevel > 0)
			{
				StartCoroutine("ArcadeHelper");
			}
			
			SingletonScript<ShootManager>.i.StartSwipeInput();
		}
	}
	
	public void Replay()
	{		
		SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);
		StartCoroutine("ReplayHelper");
	}
	
	private IEnumerator ReplayHelper()
	{		
		// Swiping to black first leaves the overlay fully black, which lets NewGameHelper lift it
		// once the next game is set up.
		yield return SingletonScript<Swiper>.i.SwipeToBlack();
		SingletonScript<Fader>.i.Show();
		SingletonScript<MusicManager>.i.StopMusic();
		
		NewGame(false, CurrentLevel);
		
		yield return null;
	}
	
	private IEnumerator ArcadeHelper()
	{
		// Endless feeder for single-player modes. It waits for the held ball to leave, waits a
		// delay set by the ball, waits until the shot is over, then gives a new ball and sometimes
		// moves the player. ClearGame, a dunk and EndGame stop it by name.
		Player mainPlayer = SingletonScript<PlayerManager>.i.MainPlayer;
		int counter = 0;
		
		while (true)
		{
			hasScoredOrMissedBall = false;
			
			while (mainPlayer.HoldingBall != null)
			{
				yield return null;
			}
			
			// The delay grows with the equipped ball's shootingSpeed; for example a speed of 0.5
			// gives 0.5 × 2.8 = 1.4 s of scaled time.
			float shootDelay = SingletonScript<BallManager>.i.BallForID(SingletonScript<StoreManager>.i.BaseBallID()).shootingSpeed * 2.8f;
			yield return new WaitForSeconds(shootDelay);
			
			// wait until we aren't shooting
			while (mainPlayer.HoldingBall != null || mainPlayer.IsShooting() ||
				!GameActive() || shotLastBall || (UsesMisses() && !hasScoredOrMissedBall))
			{
				yield return null;
			}
			
			// counter starts at 0 and increases after every ball, so balls 1 and 2 stay on the
			// spot and ball 3 moves the player. A move resets counter to 0 and the ++ makes it 1,
			// so after that every second ball moves. A streak of 5 or more moves the player every
			// time.
			if (counter == 2 || SingletonScript<PlayerManager>.i.MainPlayer.ShotsInARow >= 5)
			{
				PlaceCharacter(SingletonScript<PlayerManager>.i.MainPlayer);
				GiveBall(SingletonScript<PlayerManager>.i.MainPlayer, false);
				counter = 0;
			}
			else
			{
				GiveBall(SingletonScript<PlayerManager>.i.MainPlayer, false);
			}
			
			// pan camera back to basket cam
			SingletonScript<GameCamera>.i.FollowPlayer(SingletonScript<PlayerManager>.i.MainPlayer, true);
			
			counter++;
		}
	}
	
	public void PlaceCharacter(Player player, int forceSpotNum = -1)
	{
		// Arcade modes choose between the normal and harder spot sets on each placement. Under 3
		// attempts always normal; 3 to 7 attempts give a 25 in 100 chance of harder
		// (Random.Range(0, 100) returns 0 to 99); 8 or more give 50 in 100; a streak of 5 or more
		// forces harder.
		if (ArcadeGame)
		{
			bool useHardOptions = false;
			
			if (player.ShotsAttempted < 3)
			{
				useHardOptions = false;
			}
			else if (player.ShotsAttempted < 8)
			{
				useHardOptions = Random.Range(0, 100) < 25;
			}
			else 
			{
				useHardOptions = Random.Range(0, 100) < 50;
			}
			
			if (player.ShotsInARow >= 5)
			{
				useHardOptions = true;
			}
			
			shootingSpotsName = useHardOptions ? "Base Spots (Harder)" : "Base Spots";
		}
		
		// -1 means no forced spot, so a random one is drawn from the current set, with the
		// previous spot index passed in.
		int spotNum = forceSpotNum;
		if (spotNum == -1)
		{
			spotNum = SingletonScript<ShootingSpotManager>.i.RandomSpotFrom(shootingSpotsName, currentShotSpot);
		}
		
		// lock spot in tutorial
		if (!SingletonScript<Tutorial>.i.HasCompleted)
		{
			// This also overrides a forced spot number, so every placement before the tutorial is
			// finished uses spot 2.
			spotNum = 2;
		}
		
		currentShotSpot = spotNum;
		Transform spot = SingletonScript<ShootingSpotManager>.i.SpotFromIndex(shootingSpotsName, spotNum);	
		
		// Takes the spot's horizontal position but a fixed height of 0.04, then turns the player
		// toward the target rim and zeroes speed so no leftover movement carries over.
		player.transform.position = new Vector3(spot.position.x, 0.04f, spot.position.z);
		player.transform.rotation = spot.rotation;
		player.FacePosition(player.TargetBasket.RimCenterPosition());
		player.CurrentSpeed = 0f;
		
		// Only the local main player broadcasts a move in multiplayer. The packet holds the event
		// code, player number, position and rotation, in that order.
		if (SingletonScript<MultiplayerGameManager>.i.multiplayerGame && player == SingletonScript<PlayerManager>.i.MainPlayer)
		{
			ByteStream stream = new ByteStream();
			stream.Serialize((int)MultiplayEventCode.PlayerMove);		
			stream.Serialize(player.PlayerNum);
			stream.Serialize(player.transform.position);
			stream.Serialize(player.transform.rotation);
			MultiplayerManager.SendPacket(stream.Bytes, true);
		}
		
		if (movePlayerEvent != null) 
		{
			movePlayerEvent(player);
		}
		
		// Cleared again in dunkStartEvent; EndGameHelper reads this flag.
		characterIsAtShootingSpot = true;
	}
	
	public void GiveBall(Player player, bool forceDribble = false)
	{
		Ball newBall = null;
		// Checks whether the base layer is in the dunk-end blend tree, by comparing state hashes,
		// so the hold pose can snap in with no cross-fade.
		bool inDunkPose = player.playerAnimator.animator.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Dunks.Dunk End Blend Tree");
		int ballType = SingletonScript<StoreManager>.i.BaseBallID();
		
		// Any ball already held is freed and killed at once, so only one ball follows the player
		// after this call.
		if (player.HoldingBall != null)
		{
			Ball heldBall = player.HoldingBall;
			heldBall.Free();
			heldBall.Die(0f);
			Debug.Log("giving ball, killing old one");
		}
		
		// Spawns the equipped ball at this manager's transform, then sets it to follow the player.
		newBall = SingletonScript<BallManager>.i.CreateBall(transform.position, ballType);
		newBall.Follow(player);
		
		// A forced dribble, or a 1-in-4 roll (Random.Range(0, 4) excludes 4, so 0 comes up once in
		// four), plays a game-start animation. Otherwise the two-handed hold is cross-faded in
		// from a random normalized time between 0.03 and 0.2.
		if (forceDribble || Random.Range(0, 4) == 0)
		{	
			player.playerAnimator.SetIdle(5);
			player.PlayRandomGameStartAnimation();
		}
		else
		{
			float duration = inDunkPose ? 0f : 0.05f;
		
			player.playerAnimator.SetIdle(5);
			player.playerAnimator.animator.CrossFade("Idle_HoldBallTwoHands", duration, 0, Random.Range(0.03f, 0.2f));
		}
		
		if (givePlayerBallEvent != null) 
		{
			givePlayerBallEvent(player, newBall);
		}
		
		// The give-ball packet carries the event code, player number, ball type and PowerUI's
		// target position, and is sent only for the local main player.
		if (SingletonScript<MultiplayerGameManager>.i.multiplayerGame && player == SingletonScript<PlayerManager>.i.MainPlayer)
		{
			ByteStream stream = new ByteStream();
			stream.Serialize((int)MultiplayEventCode.PlayerGiveBall);		
			stream.Serialize(player.PlayerNum);
			stream.Serialize(ballType);	
			stream.Serialize(SingletonScript<PowerUI>.i.TargetPos);	
			MultiplayerManager.SendPacket(stream.Bytes, true);
		}
	}
	
	private void dunkPowerFullEvent(Player player)
	{
	}
	
	private void dunkStartEvent(Player player)
	{	
		// A dunking player has left the spot, so EndGameHelper will put the player back on one if
		// the game ends during or after the dunk.
		characterIsAtShootingSpot = false;
	}
	
	/// <summary>
	/// After a dunk this charges a miss if needed, ends the game or stops, or resumes the ball
	/// loop. It does nothing while a tutorial screen is up.
	/// </summary>
	private void dunkFinishedEvent(Player player, string dunkResults)
	{
		if (SingletonScript<Tutorial>.i.Visible)
		{
			return;
		}
		
		if (UsesMisses())
		{
			// A result string equal to NNN counts as a miss. missEvent skips dunks, so missed
			// dunks are counted only here.
			if (player != null && dunkResults == "NNN")
			{
				missesLeft--;
				SingletonScript<AudioManager>.i.PlayClip(arcadeMissBallClip);
			}
			
			// With no misses left the game ends after 2.5 s of scaled time, so the dunk can finish
			// first; shooting does not resume.
			if (missesLeft <= 0)
			{
				StartCoroutine(EndGameAfterSeconds(EndGameType.TooManyMisses, 2.5f));
				return;
			}
		}
		
		// With no balls left the loop is not restarted; setting the flag just releases anything
		// waiting for the shot to finish.
		if (UsesLimitedBalls() && ballsLeft <= 0)
		{
			hasScoredOrMissedBall = true;
			return;
		}
		
		// resume shooting
		hasScoredOrMissedBall = true;
		// Started by name so the add-* events and ExtendGameHelper can start the same routine;
		// delay=true waits 2 s before the player is placed again.
		StartCoroutine("ResumeShootingHelper", true);
	}
	
	private void preShootEvent(Player player, Ball ball, ShotType shotType)
	{
		// If the budgets say this is the final ball, the slow-motion sequence starts with this
		// ball; it runs only in single-player modes.
		if (LastShot() && SingleplayerGame)
		{
			StartCoroutine("LastShotHelper", ball);
		}
	}
	
	/// <summary>
	/// Counts shots against limited-ball budgets; tutorial shots (level 0 or below before the
	/// tutorial is done) return early and are not counted.
	/// </summary>
	private void shootEvent(Player player, Ball ball, ShotType shotType)
	{
		// tutorial
		if (currentLevel <= 0 && !SingletonScript<Tutorial>.i.HasCompleted)
		{
			return;
		}
		
		// A dunk stops the ball loop; dunkFinishedEvent restarts it through ResumeShootingHelper.
		if (shotType == ShotType.Dunk)
		{
			StopCoroutine("ArcadeHelper");
		}
		
		if (SingletonScript<GameManager>.i.UsesLimitedBalls())
		{
			// The ball that takes the count to 0 ends the game at once. EndGameHelper still waits
			// for that ball to land before showing results.
			ballsLeft--;
			if (ballsLeft <= 0)
			{
				EndGame(EndGameType.OutOfBalls);
			}
		}
	}
	
	private IEnumerator LastShotHelper(Ball ball)
	{
		// Guards against running twice for the same round; shotLastBall is set straight after this
		// check.
		if (shotLastBall)
		{
			Debug.Log("already shooting last shot");
			yield break;
		}
		
		// The two time-scale targets of the sequence: 0.1 during the spin and 0.42 while the ball
		// flies. Every wait below is counted in unscaled time.
		float spinAroundPlayerTime = 0.1f;
		float slowToTime = 0.42f;
		float timer = 0f;
		float length = 0.4f;
		shotLastBall = true;
		
		AudioPlayer lastShotClipGO = SingletonScript<AudioManager>.i.PlayClip(lastShotClips[0]);
		SingletonScript<AudioManager>.i.PlayClip(lastShotFlyClip);
		
		// ease out time to pitch, enable dirt effect, hide ui
		timer = 0f;
		length = 0.2f;
		SingletonScript<Vignette>.i.Show(0);
		SingletonScript<GameUI>.i.HideForLastShot();
		
		// enable blur if high quality
		if (QualitySettings.GetQualityLevel() >= 3)
		{
			SingletonScript<GameCamera>.i.blurMotion.enabled = true;
		}
		
		while (timer < length)
		{
			Time.timeScale = Mathf.Lerp(1f, spinAroundPlayerTime, timer / length);
			// fixedDeltaTime is scaled with timeScale from its 0.02 base, so physics keeps the
			// same number of steps per rendered frame in slow motion.
			Time.fixedDeltaTime = 0.02f * Mathf.Lerp(1f, spinAroundPlayerTime, timer / length);
			// The ×2 makes opacity reach 0.8 halfway through; Lerp clamps t, so it stays at 0.8
			// for the second 0.1 s.
			SingletonScript<Vignette>.i.SetOpacity(Mathf.Lerp(0f, 0.8f, (timer / length) * 2f));
			// Unscaled time makes the 0.2 s ease run in wall-clock time even as timeScale drops
			// toward 0.1.
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		Time.timeScale = spinAroundPlayerTime;
		Time.fixedDeltaTime = 0.02f * spinAroundPlayerTime;
		SingletonScript<Vignette>.i.SetOpacity(0.8f);
		
		if (lastShotEvent != null) 
		{
			lastShotEvent();
		}
			
		SingletonScript<PlayerManager>.i.MainPlayer.playerFace.BeAngry();
		if (SingleplayerGame)
		{
			SingletonScript<GameCamera>.i.FollowingPlayer = SingletonScript<PlayerManager>.i.MainPlayer;
			SingletonScript<GameCamera>.i.SpinAroundPlayer();
		}
		else if (MultiplayerGame)
		{
			SingletonScript<GameCamera>.i.FollowingPlayer = SingletonScript<MultiplayerGameManager>.i.ActivePlayer();
			SingletonScript<GameCamera>.i.SpinAroundPlayer();
		}
		
		// wait a beat after player spins
		timer = 0f;
		length = 2.1f;
		// Holds 2.1 s of real time while the camera spins around the shooter.
		while (timer < length)
		{
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		// wait till ball is actually shot
		while (ball.TargetBasket == null)
		{
			yield return null;
		}
		
		// Loops until the ball has a target basket, meaning it has actually been shot, before the
		// camera switches to following it.
		SingletonScript<GameCamera>.i.FollowingBall = ball;
		SingletonScript<GameCamera>.i.SetState(GameCamera.State.FollowingBall, false);
		
		// slow to half speed
		timer = 0f;
		length = 1f;
		Vector3 startBallOffset = new Vector3(0.5f, 2f, -6f);
		Vector3 targetBallOffset = new Vector3(0f, 0.5f, -6f);
		while (timer < length)
		{
			// Time ramps from 0.1 to 0.42 within the first 0.5 s (t × 2) and camera smoothing
			// reaches 200 within the first 0.25 s (t × 4), while the ball offset eases over the
			// full second.
			Time.timeScale = Mathf.Lerp(spinAroundPlayerTime, slowToTime, (timer / length) * 2);
			Time.fixedDeltaTime = 0.02f * Mathf.Lerp(spinAroundPlayerTime, slowToTime, (timer / length) * 2);
			SingletonScript<GameCamera>.i.smoothing = Mathf.Lerp(5f, 200f, (timer / length) * 4f);
			SingletonScript<GameCamera>.i.smoothing2 = Mathf.Lerp(5f, 200f, (timer / length) * 4f);
			SingletonScript<GameCamera>.i.ballOffset = Vector3.Lerp(startBallOffset, targetBallOffset, timer / length);
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		Time.timeScale = slowToTime;
		Time.fixedDeltaTime = 0.02f * slowToTime;
		
		
		// wait till ball is close to basket
		timer = 0f;
		length = 0.75f;
		while (timer < length)
		{
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		// pan to dunk view
		SweepTransform.i.transform.position = SingletonScript<GameCamera>.i.transform.position;
		SweepTransform.i.transform.rotation = SingletonScript<GameCamera>.i.transform.rotation;
		Transform endGameView = Court.current.CameraView("Game End 1");
		SingletonScript<GameCamera>.i.SetState(GameCamera.State.Idle, false);
		// Puts the sweep transform at the current camera pose, sets the game camera idle, and pans
		// the sweep from there to the court's Game End 1 view over 0.5.
		CameraUtilities.PanCamera(SweepTransform.i.transform, endGameView, 0.5f, false);
		
		// disable blur if high quality
		if (QualitySettings.GetQualityLevel() >= 3)
		{
			SingletonScript<GameCamera>.i.blurMotion.enabled = false;
		}
		
		timer = 0f;
		length = 0.5f;
		while (timer < length)
		{
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		
		// wait till score is displayed, fov in
		timer = 0f;
		length = 1f;
		// Narrows the field of view by 5 degrees from its current value, with 2 as the duration
		// argument.
		CameraUtilities.ZoomCamera(SingletonScript<GameCamera>.i.MainCamera.fieldOfView, SingletonScript<GameCamera>.i.MainCamera.fieldOfView - 5f, 2f);
		while (timer < length)
		{
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		// fade clip out
		SingletonScript<AudioManager>.i.FadeClipVolume(lastShotClipGO.AudioSource, 
		                                               lastShotClipGO.AudioSource.volume, 0f, 0.2f);
		
		// end sequence
		timer = 0f;
		length = 0.2f;
		while (timer < length)
		{
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		// zoom time, play fail buzzer
		timer = 0f;
		length = 0.5f;
		// Over the final 0.5 s time returns from 0.42 to 1 and the vignette fades out, then the
		// defaults are set exactly so no rounding error is left behind.
		SingletonScript<AudioManager>.i.PlayClip(lastShotClips[1], 1f, 1f);
		while (timer < length)
		{	
			Time.timeScale = Mathf.Lerp(slowToTime, 1f, (timer / length));
			Time.fixedDeltaTime = 0.02f * Mathf.Lerp(slowToTime, 1f, (timer / length));
			SingletonScript<Vignette>.i.SetOpacity(Mathf.Lerp(0.8f, 0f, (timer / length)));
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		SingletonScript<Vignette>.i.Hide();
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.02f;
	}
	
	private void scoreEvent(Player player, Ball ball, int points, ShotType shotType)
	{
		// Unity's bool conversion makes this false for a null or destroyed ball, so a score with
		// no live ball skips the Die call.
		if (ball) 
		{
			ball.Die(2f);
		}
		
		// Releases ArcadeHelper's wait in modes that count misses.
		hasScoredOrMissedBall = true;
		
		// shows flag that he beat current high score or achieved 3 stars
		if (!hasShownLevelFinished && !SingletonScript<Tutorial>.i.Visible)
		{	
			// Arcade compares the live score with the best cached at game start; Challenges wait
			// for LevelManager to report the level complete. Either way the notice fires only if
			// someone subscribes to beatHighScoreEvent.
			if (ArcadeGame)
			{
				if (SingletonScript<CourtManager>.i.OurScore() > lastHighScore && beatHighScoreEvent != null)
				{
					hasShownLevelFinished = true;	
					beatHighScoreEvent();
					StartCoroutine(ShowBeatLevelTextHelper());
				}
			}
			else if (gameType == GameType.Challenges &&
					 SingletonScript<LevelManager>.i.CompletedLevel && beatHighScoreEvent != null)
			{
				hasShownLevelFinished = true;	
				beatHighScoreEvent();
				StartCoroutine(ShowBeatLevelTextHelper());
			}
		}
	}
	
	private IEnumerator ShowBeatLevelTextHelper()
	{
		// An arcade best of 0 or below shows no banner, so a first scoring round gives none.
		// Defender's HighScore() is -1, so Defender never shows one.
		if (ArcadeGame && HighScore() <= 0)
		{
			yield break;
		}
		
		yield return new WaitForSeconds(1.2f);
		
		// Arcade always says new high score; a challenge says complete when it had no stars
		// before, and new high score otherwise.
		string message = "NONE";
		if (ArcadeGame)
		{
			message = "NEW HIGH SCORE!";
		}
		else if (SingletonScript<LevelManager>.i.PreviousStars == 0)
		{
			message = "CHALLENGE COMPLETE!";
		} else {
			message = "NEW HIGH SCORE!";
		}
		
		SingletonScript<FlyingTextManager>.i.CreateBeatLevelText(SingletonScript<PlayerManager>.i.MainPlayer.TargetBasket, message);
	}
	
	private void missEvent(Player player, Ball ball, int points, ShotType shotType)
	{
		// Dunks are left out here and counted in dunkFinishedEvent. Misses while a tutorial screen
		// is visible are not counted either.
		if (UsesMisses() && !SingletonScript<Tutorial>.i.Visible && shotType != ShotType.Dunk)
		{
			missesLeft--;
			SingletonScript<AudioManager>.i.PlayClip(arcadeMissBallClip);
			if (missesLeft <= 0)
			{
				EndGame(EndGameType.TooManyMisses);
			}
		}
		
		// Runs in every mode and assumes a ball is given; the ball is removed after 1.4 s.
		ball.Die(1.4f);
		hasScoredOrMissedBall = true;
	}
	
	private IEnumerator ResumeShootingHelper(bool delay = true)
	{
		Debug.Log("resuming");
		// Exits if the budgets already show the game over, so no ball is given after the final
		// shot.
		if (!GameActive())
		{
			yield break;
		}
		
		SingletonScript<GameCamera>.i.FollowPlayerAfterDunk(SingletonScript<PlayerManager>.i.MainPlayer, 2f);
		
		if (delay)
		{
			yield return new WaitForSeconds(2f);
		}

		// Checked again after the delay, because the game can end during the 2 s wait.
		if (!GameActive())
		{
			yield break;
		}
		
		SingletonScript<GameUI>.i.Show();

		Camera.main.fieldOfView = SingletonScript<GameCamera>.i.FOVForMode();
		
		// Restarts placement, the ball loop and swipe input for single-player modes, then restarts
		// the clock, which is on in every case.
		if (SingleplayerGame)
		{
			PlaceCharacter(SingletonScript<PlayerManager>.i.MainPlayer);
			GiveBall(SingletonScript<PlayerManager>.i.MainPlayer, false);
			StartCoroutine("ArcadeHelper");
			SingletonScript<ShootManager>.i.StartSwipeInput();
		}
		
		SingletonScript<CourtManager>.i.GameClockActive = true;
	}
	
	private void blockEvent(Player player, Ball ball)
	{
		// A blocked ball is removed after 0.8 s; no budget changes.
		ball.Die(0.8f);
	}
	
	private void gameClockExpiredEvent()
	{
		// The clock ends the game here only in single-player modes; for multiplayer this handler
		// does nothing.
		if (SingleplayerGame)
		{
			EndGame(EndGameType.GameClockExpired);
		}
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
		}
		
		// GetKey is true on every frame the key is held, so Taunt runs every frame while Y is
		// down.
		if (Input.GetKey(KeyCode.Y))
		{
			SingletonScript<PlayerManager>.i.MainPlayer.Taunt(-1, true);
		}
	}
	

	/// <summary>
	/// Three outcomes. If the game is still running, not on its last shot, and the camera is
	/// following a ball or object, shooting resumes at once with no delay and any pending end is
	/// cancelled. If the game is over or on its last shot, ExtendGameHelper restarts it. Otherwise
	/// nothing happens.
	/// </summary>
	private void addTimeEvent(int seconds)
	{
		if (gameActive && !shotLastBall &&
			(SingletonScript<GameCamera>.i.CameraState == GameCamera.State.FollowingBall ||
			 SingletonScript<GameCamera>.i.CameraState == GameCamera.State.FollowingSpecificObject))
		{
			shotLastBall = false;
			StartCoroutine("ResumeShootingHelper", false);
			StopCoroutine("EndGameHelper");
		}
		else if (!gameActive || shotLastBall)
		{
			StartCoroutine(ExtendGameHelper());
		}
	}
	
	private void addShotsEvent(int shots)
	{
		// The count is raised before the branch, so a later GameActive() check in
		// ResumeShootingHelper already sees the new balls; the branch is the same as in
		// addTimeEvent.
		ballsLeft += shots;
		if (gameActive && !shotLastBall &&
			(SingletonScript<GameCamera>.i.CameraState == GameCamera.State.FollowingBall ||
			 SingletonScript<GameCamera>.i.CameraState == GameCamera.State.FollowingSpecificObject))
		{
			shotLastBall = false;
			StartCoroutine("ResumeShootingHelper", false);
			StopCoroutine("EndGameHelper");
		}
		else if (!gameActive || shotLastBall)
		{
			StartCoroutine(ExtendGameHelper());
		}
	}
	
	private void addMissesEvent(int misses)
	{
		// The count is raised first, as in addShotsEvent, so resumed play sees the new allowance.
		missesLeft += misses;
		if (gameActive && !shotLastBall &&
			(SingletonScript<GameCamera>.i.CameraState == GameCamera.State.FollowingBall ||
			 SingletonScript<GameCamera>.i.CameraState == GameCamera.State.FollowingSpecificObject))
		{
			shotLastBall = false;
			StartCoroutine("ResumeShootingHelper", false);
			StopCoroutine("EndGameHelper");
		}
		else if (!gameActive || shotLastBall)
		{
			StartCoroutine(ExtendGameHelper());
		}
	}
	
	private IEnumerator ExtendGameHelper()
	{
		// Marks the game live again and cancels any pending EndGameHelper before the player is
		// placed once more.
		gameActive = true;
		shotLastBall = false;
		StartCoroutine("ResumeShootingHelper", false);
		StopCoroutine("EndGameHelper");
		// The clock stays stopped for the countdown and restarts together with GameOn once
		// CountdownUI finishes.
		SingletonScript<CourtManager>.i.GameClockActive = false;
		
		SingletonScript<GameCamera>.i.JumpToGamePos(SingletonScript<PlayerManager>.i.MainPlayer);
		Camera.main.fieldOfView = SingletonScript<GameCamera>.i.FOVForMode();
		PlaceCharacter(SingletonScript<PlayerManager>.i.MainPlayer);
		GiveBall(SingletonScript<PlayerManager>.i.MainPlayer, false);
		StartCoroutine("ArcadeHelper");
		SingletonScript<ShootManager>.i.StartSwipeInput();
		
		CountdownUI.i.Countdown();
		yield return new WaitForSeconds(1.35f);
		while (CountdownUI.countingDown)
		{
			yield return null;
		}
		
		SingletonScript<CourtManager>.i.GameOn = true;
		SingletonScript<CourtManager>.i.GameClockActive = true;
	}
	
#region methods
	
	public bool GameActive()
	{
		// Tutorial is always active. Otherwise the first budget the mode uses that still has room
		// keeps the game live. Arcade has no limited balls and no clock, so it stays active while
		// missesLeft > 0; a clock mode stops at 0.4 s or below.
		if (TutorialGame)
		{
			return true;
		}
		
		if (UsesLimitedBalls() && ballsLeft > 0)
		{
			return true;
		}
		else if (UsesMisses() && missesLeft > 0)
		{
			return true;
		}
		else if (UsesClock() && SingletonScript<CourtManager>.i.GameClock > 0.4f)
		{
			return true;
		}
		
		return false;
	}
	
	public void RevertCameraFromStore()
	{
		// back from opening store
		SingletonScript<GameCamera>.i.SetState(GameCamera.State.FollowTransform, false);
		// Puts the camera back on the player's front-view child transform after leaving the store.
		SingletonScript<GameCamera>.i.FollowTransform = SingletonScript<PlayerManager>.i.MainPlayer.transform.FindTransform("front view");
	}
	
	public void ClearGame()
	{
		// Clearing GameOn makes later EndGame calls return early, so only one end sequence can
		// start.
		SingletonScript<CourtManager>.i.GameOn = false;
		
		if (SingleplayerGame)
		{
			// The loop and swipe input run only in single-player modes, so only those need
			// stopping.
			StopCoroutine("ArcadeHelper");
			SingletonScript<ShootManager>.i.StopSwipeInput();
		}
	}
	
	// debug
	[ContextMenu("End Game")]
	public void EndGameNow()
	{
		// Ends the current game on demand, with OutOfBalls for arcade modes and TooManyMisses
		// otherwise.
		if (ArcadeGame)
		{
			EndGame(EndGameType.OutOfBalls);
		}
		else
		{
			EndGame(EndGameType.TooManyMisses);
		}
	}
	
	private IEnumerator EndGameAfterSeconds(EndGameType endType, float time)
	{
		// WaitForSeconds uses scaled time, so slow motion makes this delay longer.
		yield return new WaitForSeconds(time);
		EndGame(endType);
	}
	
	public void EndGame(EndGameType endType)
	{
		// Returns when the game is not on, so when a shot and a miss both drain a budget on the
		// same frame only the first call ends the game.
		if (!SingletonScript<CourtManager>.i.GameOn)
		{
			return;
		}
		
		ClearGame();
		// Started by name so the add-* events and ExtendGameHelper can cancel it with
		// StopCoroutine.
		StartCoroutine("EndGameHelper", endType);
	}
	
	private IEnumerator EndGameHelper(EndGameType endType)
	{
		// wait till ball hits in net or misses
		while (SingletonScript<BallManager>.i.ShootingBall() ||
			   SingletonScript<DunkManager>.i.Dunking ||
			   SingletonScript<PlayerManager>.i.ShootingBall())
		{
			yield return null;
		}
		
		// Limited-ball modes also wait until no ball is active, so the last shot lands and scores
		// before results appear.
		if (SingletonScript<GameManager>.i.UsesLimitedBalls())
		{
			while (SingletonScript<BallManager>.i.ActiveBallCount() > 0)
			{
				yield return null;
			}
		}
		
		// wait till points are counted up
		while (SingletonScript<ScoreUI>.i.CountingPoints)
		{
			yield return null;
		}
		
		// A normal end pauses 0.5 s; Quit clears the balls at once instead.
		if (endType != EndGameType.Quit)
		{
			yield return new WaitForSeconds(0.5f);	
		}
		else
		{
			SingletonScript<BallManager>.i.DespawnBalls();
		}
		
		// If the player is off the spot (for example after a dunk) and holds nothing, the player
		// is put back on a spot; all balls are cleared right after.
		if (!characterIsAtShootingSpot &&
			SingletonScript<PlayerManager>.i.MainPlayer.HoldingBall == null)
		{
			PlaceCharacter(SingletonScript<PlayerManager>.i.MainPlayer);
			GiveBall(SingletonScript<PlayerManager>.i.MainPlayer, false);
		}
		
		SingletonScript<BallManager>.i.DespawnBalls();
		
		gameActive = false;
		Debug.Log("Game Over " + endType);
		Time.timeScale = 1f;
		
		SingletonScript<CourtManager>.i.EndGame();
		
		// Challenges, Arcade, Defender and ArcadeMultiplayer record the end type and open the end
		// screen; Tutorial gets neither.
		if (SingletonScript<GameManager>.i.GameType == GameType.Challenges)
		{
			endGameType = endType;
			ShowEndGameScreen();
		}
		else if (SingletonScript<GameManager>.i.GameType == GameType.Arcade ||
				 SingletonScript<GameManager>.i.GameType == GameType.Defender)
		{
			endGameType = endType;
			ShowEndGameScreen();
		}
		else if (gameType == GameType.ArcadeMultiplayer)
		{
			endGameType = endType;
			ShowEndGameScreen();
		}
		
		yield return null;
	}
	
#endregion
	
#region dialog
	
	public void ShowConnectDialog()
	{
		// Set before the alert opens so the button callback knows it is reading the connect
		// dialog.
		showingDialog = SystemDialog.ConnectWithFacebook;
		Prime31.EtceteraAndroid.showAlert("Connect with Facebook", "Post to the weekly high score leaderboards, save your progress online, and sync between devices.", "No Thanks", "Connect");
	}
	
	public void ShowReviewDialog()
	{
		showingDialog = SystemDialog.LeaveAReview;
		Prime31.EtceteraAndroid.showAlert("Leave A Review", "Rate us and let us know what you would like us to add to the game - we'd love to hear from you!", "No Thanks", "Review");
	}
	
	/// <summary>
	/// Same mapping as alertButtonClickedEvent: it compares the clicked button's title with the
	/// labels shown. Connect marks access as asked and granted and logs in; any other button clears
	/// the asked flag, so the level-4 prompt can appear again.
	/// </summary>
	public void AlertButtonClicked(string buttonName)
	{
		if (showingDialog == SystemDialog.ConnectWithFacebook)
		{
			if (buttonName == "Connect")
			{
				SingletonScript<ParseUserManager>.i.HasAskedUserForAccess = true;
				SingletonScript<ParseUserManager>.i.UserHasGivenAccess = true;
				SingletonScript<ParseUserManager>.i.LoginUser();
			}
			else
			{
				SingletonScript<ParseUserManager>.i.HasAskedUserForAccess = false;
			}
		}
		else if (showingDialog == SystemDialog.LeaveAReview)
		{
			// The Review button opens the app's store page; No Thanks just closes the dialog.
			if (buttonName == "Review")
			{
				Application.OpenURL("https://itunes.apple.com/us/app/baller-legends/idAPP_STORE_ID");
			}
		}
		
		showingDialog = SystemDialog.None;
	}
	
	private void alertButtonClickedEvent(string buttonName)
	{
		// Handles the native alert callback with the same rules as AlertButtonClicked.
		if (showingDialog == SystemDialog.ConnectWithFacebook)
		{
			if (buttonName == "Connect")
			{
				SingletonScript<ParseUserManager>.i.HasAskedUserForAccess = true;
				SingletonScript<ParseUserManager>.i.UserHasGivenAccess = true;
				SingletonScript<ParseUserManager>.i.LoginUser();
			}
			else
			{
				SingletonScript<ParseUserManager>.i.HasAskedUserForAccess = false;
			}
		}
		else if (showingDialog == SystemDialog.LeaveAReview)
		{
			if (buttonName == "Review")
			{
				Application.OpenURL("https://itunes.apple.com/us/app/baller-legends/idAPP_STORE_ID");
			}
		}
		
		showingDialog = SystemDialog.None;
	}
	
#endregion
	
	public void ShowEndGameScreen()
	{
		// Quit earns nothing. A completed challenge earns star coins, clamped to 0 through
		// maxCoinReward. Every other ending, including a failed challenge, earns coins from the
		// score.
		coinsEarned = 0;
		if (endGameType != EndGameType.Quit)
		{	
			if (gameType == GameType.Challenges && SingletonScript<LevelManager>.i.CompletedLevel)
			{
				Level level = SingletonScript<LevelManager>.i.LevelForNum(currentLevel);
				coinsEarned = SingletonScript<LevelManager>.i.CoinsForStars(SingletonScript<GameManager>.i.CurrentLevel, level.starsEarned, level.StarsForScore(SingletonScript<CourtManager>.i.OurScore()));
				coinsEarned = Mathf.Clamp(coinsEarned, 0, SingletonScript<LevelManager>.i.maxCoinReward);
			}
			else
			{
				coinsEarned = CoinsForScore(SingletonScript<CourtManager>.i.OurScore());
			}
		}
		
		// LevelManager finishes its own end-of-game step before listeners hear endGameEvent.
		SingletonScript<LevelManager>.i.EndGame();
		
		if (endGameEvent != null)
		{
			endGameEvent(endGameType, currentLevel);
		}
		
		if (endGameType != EndGameType.Quit)
		{
			if (ArcadeGame)
			{
				var characterInstance = SingletonScript<CharacterManager>.i;
				var analyticsDict = new System.Collections.Generic.Dictionary<string, string>();
				analyticsDict["Success"] = (SingletonScript<LevelManager>.i.CompletedLevel).ToString();
				analyticsDict["Score"] = (SingletonScript<CourtManager>.i.OurScore()).ToString();
				analyticsDict["ShotsInARow"] = (SingletonScript<PlayerManager>.i.MainPlayer.MostShotsInARow).ToString();
				analyticsDict["ScoredShots"] = (SingletonScript<PlayerManager>.i.MainPlayer.ShotsMade).ToString();
				// Missed shots are not stored and are worked out as attempted minus made.
				analyticsDict["MissedShots"] = (SingletonScript<PlayerManager>.i.MainPlayer.ShotsAttempted - SingletonScript<PlayerManager>.i.MainPlayer.ShotsMade).ToString();
				analyticsDict["CoinCount"] = SingletonScript<CurrencyManager>.i.Amount.ToString();
				analyticsDict["Basketball"] = SingletonScript<StoreManager>.i.BaseBallPoints().ToString();
				Analytics.TrackEvent("End Arcade", analyticsDict);
			}
			else if (ChallengeGame)
			{
				var characterInstance = SingletonScript<CharacterManager>.i;
				var analyticsDict = new System.Collections.Generic.Dictionary<string, string>();
				// Level and result are packed into one string; for example, completing level index
				// 2 gives "3,True", and the Stars entry holds level and score, such as "3,1200".
				analyticsDict["Success"] = (CurrentLevel + 1).ToString() + "," + (SingletonScript<LevelManager>.i.CompletedLevel).ToString();
				analyticsDict["Stars"] = (CurrentLevel + 1).ToString() + "," + (SingletonScript<CourtManager>.i.OurScore()).ToString();
				analyticsDict["Score"] = (SingletonScript<CourtManager>.i.OurScore()).ToString();
				analyticsDict["ShotsInARow"] = (SingletonScript<PlayerManager>.i.MainPlayer.MostShotsInARow).ToString();
				analyticsDict["ScoredShots"] = (SingletonScript<PlayerManager>.i.MainPlayer.ShotsMade).ToString();
				analyticsDict["MissedShots"] = (SingletonScript<PlayerManager>.i.MainPlayer.ShotsAttempted - SingletonScript<PlayerManager>.i.MainPlayer.ShotsMade).ToString();
				analyticsDict["CoinCount"] = SingletonScript<CurrencyManager>.i.Amount.ToString();
				analyticsDict["Basketball"] = SingletonScript<StoreManager>.i.BaseBallPoints().ToString();
				Analytics.TrackEvent("End Level", analyticsDict);
			}
		}
		
		StartCoroutine(ShowEndGameScreenHelper(coinsEarned));
	}
	
	private IEnumerator ShowEndGameScreenHelper(int coinsEarned)
	{
		// Reads the stored end type once; from here on every quit check uses this local.
		bool didQuit = endGameType == EndGameType.Quit;
		string[] leaderboardNames = {"ARCADE_THREE_BALL_EASY", "ARCADE_THREE_BALL_MEDIUM", "ARCADE_THREE_BALL_HARD"};
		string leaderboardName = leaderboardNames[(int)gameDifficulty];
		
		SingletonScript<GameUI>.i.HideAll(false);
		StartCoroutine(StartMusicHelper());
		
		// Arcade modes pose the player with a new ball at the court's end-arcade location and show
		// a trophy and the win crumbs for a positive local high score.
		if (ArcadeGame)
		{
			int ballType = SingletonScript<StoreManager>.i.BaseBallID();
			Ball newBall = SingletonScript<BallManager>.i.CreateBall(Vector3.zero, ballType);
			newBall.Follow(SingletonScript<PlayerManager>.i.MainPlayer);
			SingletonScript<PlayerManager>.i.MainPlayer.transform.position = Court.current.Location("End Arcade Game Transform").position;
			SingletonScript<PlayerManager>.i.MainPlayer.transform.rotation = Court.current.Location("End Arcade Game Transform").rotation;
			SingletonScript<PlayerManager>.i.MainPlayer.PlayHoldBallHipsAnimation();
			
			// if new high score
			if (SingletonScript<CourtManager>.i.OurScore() > 0 &&
				SingletonScript<LocalHighScoreManager>.i.ScoreIsHighScore(SingletonScript<CourtManager>.i.OurScore(), leaderboardName))
			{
				SingletonScript<FloatingTrophy>.i.transform.position = SingletonScript<PlayerManager>.i.MainPlayer.transform.FindTransform("trophy view").position;
				SingletonScript<FloatingTrophy>.i.Show(3, true);
				SingletonScript<PlayerManager>.i.MainPlayer.playerFace.BeHappy();
				endGameWinCrumbs.Play();
			}
			
			SingletonScript<ScoreUI>.i.Hide();
		}
		else if (gameType == GameType.Challenges)
		{
			// Challenges play win or lose crumbs unless quit, and show a trophy only when the
			// level is complete and its stored stars equal 3.
			Level level = SingletonScript<LevelManager>.i.LevelForNum(currentLevel);
			
			if (!didQuit)
			{
				if (SingletonScript<LevelManager>.i.CompletedLevel)
				{
					endGameWinCrumbs.Play();
				}
				else
				{
					endGameLoseCrumbs.Play();
				}
			}
			
			// if beat level
			if (!didQuit && SingletonScript<LevelManager>.i.CompletedLevel && level.starsEarned == 3)
			{
				SingletonScript<FloatingTrophy>.i.transform.position = SingletonScript<PlayerManager>.i.MainPlayer.transform.FindTransform("trophy view").position;
				SingletonScript<FloatingTrophy>.i.Show(level.starsEarned, true);
			}
			
			SingletonScript<PlayerManager>.i.MainPlayer.playerAnimator.animator.CrossFade("Idle", 0f, 0, 0f);
		}
		
		// pan camera out
		SingletonScript<GameCamera>.i.EndGame();
		// A visible trophy adds 1.5 s before the common 0.5 s wait, which gives it time on screen.
		if (SingletonScript<FloatingTrophy>.i.Visible)
		{
			yield return new WaitForSeconds(1.5f);
		}
		yield return new WaitForSeconds(0.5f);
		
		
		if (gameType == GameType.Arcade)
		{
			
		}
		else if (gameType == GameType.Challenges)
		{
			// In a challenge a completed level gets a win animation unless quit; any incomplete
			// level, quit or not, gets a lose animation, and the failed-level panel shows the end
			// type.
			bool didWin = SingletonScript<LevelManager>.i.CompletedLevel;
			bool didLose = !didWin;
			
			if (!didQuit && didWin)
			{
				SingletonScript<PlayerManager>.i.MainPlayer.PlayRandomWinAnimation();
				SingletonScript<PlayerManager>.i.MainPlayer.playerFace.BeHappy();
			}
			
			if (didLose)
			{
				SingletonScript<PlayerManager>.i.MainPlayer.PlayRandomLoseAnimation();
				SingletonScript<PlayerManager>.i.MainPlayer.playerFace.BeAngry();
			}
			
			// level failed
			if (!SingletonScript<LevelManager>.i.CompletedLevel && didLose)
			{
				SingletonScript<LevelFailedUI>.i.Show(endGameType);
			}
		}
		
		yield return new WaitForSeconds(3f);
		
		if (gameType == GameType.Challenges)
		{
			SingletonScript<ScoreUI>.i.Hide();

			foreach (ObjectiveUI objectiveUI in SingletonScript<GameUI>.i.objectiveUIs)
			{
				objectiveUI.Hide();
			}
		}
		
		// An interstitial is requested when nothing has been bought, or when DeviceManager reports
		// the device as jailbroken.
		if (!PackManager.HasBoughtSomething() || DeviceManager.i.IsJailbroken()) 
		{
			SingletonScript<AdManager>.i.ShowInterstitial();
		}
		
		// Fullscreen is turned off while the ad may show, and the loop waits for it to close
		// before turning fullscreen back on.
		Screen.fullScreen = false;
		yield return new WaitForSeconds(1f);
		
		while (SingletonScript<AdManager>.i.ShowingInterstitial()) 
		{
			yield return null;
		}
		
		Screen.fullScreen = true;
		yield return new WaitForSeconds(1f);
		
		// mystery box
		if (!didQuit && SingletonScript<LevelManager>.i.EarnedMysteryBox)
		{
			// A mystery box needs a locked item to give; with none left the box is skipped.
			StoreItem randomItem = SingletonScript<StoreManager>.i.RandomLockedItem();
			if (randomItem != null)
			{
				SingletonScript<MysteryBoxUI>.i.Show(randomItem);
				
				CoinUI.i.Show();
				while (SingletonScript<MysteryBoxUI>.i.Visible)
				{
					yield return null;
				}
			}
		}
		
		SingletonScript<MusicManager>.i.PlayMusic(MusicTrack.Title);
		
		if (gameType == GameType.Challenges)
		{
			Level level = SingletonScript<LevelManager>.i.LevelForNum(currentLevel);
			int previousStars = SingletonScript<LevelManager>.i.PreviousStarsTotal;
			// New unlocks are the store items that unlock between the star total before this game
			// and the total now.
			System.Collections.Generic.List<StoreItem> newStoreItems = 
				SingletonScript<StoreManager>.i.UnlockedStoreItems(previousStars, 
				                                                   SingletonScript<LevelManager>.i.StarsEarned());
			
			// new store items, show popup
			if (!didQuit && SingletonScript<LevelManager>.i.CompletedLevel && newStoreItems.Count > 0)
			{
				SingletonScript<NewStoreItemsUI>.i.Show(newStoreItems);
				
				while (SingletonScript<NewStoreItemsUI>.i.Visible)
				{
					yield return null;
				}
			}
			else if (!didQuit && !SingletonScript<LevelManager>.i.CompletedLevel &&
				SingletonScript<LevelManager>.i.CurrentLevel == currentLevel &&
				level.plays >= 5 && level.plays % 5 == 0)
			{
				// The hint shows when the player fails the level they have reached, on its 5th,
				// 10th, 15th and later plays.
				SingletonScript<HintUI>.i.Show();
				
				while (SingletonScript<HintUI>.i.Visible)
				{
					yield return null;
				}
			}
			
			if (!didQuit)
			{
				LevelScreen.i.EndGame(SingletonScript<LevelManager>.i.CompletedLevel, coinsEarned);
			}
			else
			{
				LevelScreen.i.EndGame(false, 0);
			}
			
			// ask user to connect w/ fb if has just beaten level 4
			if (SingletonScript<LevelManager>.i.CompletedLevel && !didQuit)
			{
				// Index 3 is the fourth level. The connect prompt takes priority over the review
				// prompt, which appears once from index 15 on and is then marked as asked.
				if (currentLevel == 3 && !SingletonScript<ParseUserManager>.i.HasAskedUserForAccess &&
				    !SingletonScript<ParseUserManager>.i.UserHasGivenAccess)
				{
					ShowConnectDialog();
				}
				else if (currentLevel >= 15 && !SingletonScript<SettingsManager>.i.AskedToLeaveAReview)
				{
					ShowReviewDialog();
					SingletonScript<SettingsManager>.i.AskedToLeaveAReview = true;
				}
				
				SingletonScript<AudioManager>.i.PlayClip(SingletonScript<UIManager>.i.newHighScoreClips[Random.Range(0, SingletonScript<UIManager>.i.newHighScoreClips.Length)]);
			}
		}
		else
		{
			// show unlocks
			if (!didQuit && SingletonScript<CourtManager>.i.OurScore() > 0)
			{
				// HighScore() still returns the stored best here, because ReportScore below runs
				// after this comparison.
				if (SingletonScript<CourtManager>.i.OurScore() > HighScore())
				{
					SingletonScript<AudioManager>.i.PlayClip(SingletonScript<UIManager>.i.newHighScoreClips[Random.Range(0, SingletonScript<UIManager>.i.newHighScoreClips.Length)]);
				}
				
				// The score is sent to the local board, the leaderboard service, and, when logged
				// in, the online arcade scores with the difficulty as an integer.
				SingletonScript<LocalHighScoreManager>.i.ReportScore(SingletonScript<LocalHighScoreManager>.i.defaultName, 
					SingletonScript<CourtManager>.i.OurScore(),
					string.Empty, leaderboardName);
				
				SingletonScript<LeaderboardManager>.i.ReportScore(SingletonScript<CourtManager>.i.OurScore(), leaderboardName);
				Debug.Log("logged in: " + SingletonScript<ParseUserManager>.i.LoggedIn);
				if (SingletonScript<ParseUserManager>.i.LoggedIn)
				{
					SingletonScript<ParseUserManager>.i.SaveArcadeScore(
						SingletonScript<ParseUserManager>.i.FacebookID, (int)gameDifficulty,
						SingletonScript<CourtManager>.i.OurScore());
				}
			}
			
			// A quit shows the arcade end screen with zero coins.
			if (!didQuit)
			{
				ArcadeEndScreen.i.EndGame(coinsEarned);
			}
			else
			{
				ArcadeEndScreen.i.EndGame(0);
			}
		}
	}
	
	private IEnumerator PlayDribbleAnimation()
	{
		SingletonScript<PlayerManager>.i.MainPlayer.PlayHoldBallHipsAnimation();
		yield return new WaitForSeconds(1f);
	}
	
	private IEnumerator StartMusicHelper()
	{
		SingletonScript<MusicManager>.i.StopMusic();
		yield return null;
	}
	
	private IEnumerator ClapHelper()
	{
		// Plays four random clap clips at this object's position, 0.4 s apart, starting after 1.92
		// s.
		yield return new WaitForSeconds(1.92f);
		for (int i = 0; i < 4; ++i)
		{
			SingletonScript<AudioManager>.i.PlayClipAtPosition(SingletonScript<PlayerManager>.i.clapClips[Random.Range(0, SingletonScript<PlayerManager>.i.clapClips.Length)], 
			                                                   transform.position, 1f, Random.Range(0.9f, 1f));
			yield return new WaitForSeconds(0.4f);
		}
	}
	
	public void Rematch()
	{
		
	}
	
	public void Quit()
	{
		// Restores pause state and normal time before anything else, so the exit swipe runs at
		// full speed.
		SingletonScript<PauseManager>.i.Reset();
		StopCoroutine("PauseHelper");
		Time.timeScale = 1f;
		
		SingletonScript<BallManager>.i.DespawnBalls();
		SingletonScript<GameUI>.i.HideAll(true);
		SingletonScript<ShootManager>.i.StopSwipeInput();
		StartCoroutine(QuitHelper());
	}
	
	private IEnumerator QuitHelper()
	{
		if (endGameEvent != null)
		{
			endGameEvent(EndGameType.Quit, currentLevel);
		}
		
		// endGameEvent with Quit is raised before the swipe starts; the title takes over once the
		// screen is black, and deactivating this object last ends the coroutine.
		yield return SingletonScript<Swiper>.i.SwipeToBlack();
		SingletonScript<Fader>.i.Show();
		
		GameObject titleManager = SingletonScript<GameManager>.i.titleManager;
		GameManager gameManager = SingletonScript<GameManager>.i;
		titleManager.SetActive(true);
		titleManager.GetComponent<TitleManager>().Launch(false);
		
		gameManager.gameObject.SetActive(false);
		
		yield return null;
	}
	
	public bool LastShot()
	{
		// A clock mode with under 2.5 s left (for example 2.4 s) or a limited-ball mode with
		// exactly 1 ball left counts as the last shot.
		if (SingletonScript<GameManager>.i.UsesClock() && SingletonScript<CourtManager>.i.GameClock < 2.5f)
		{
			return true;
		}
		else if (SingletonScript<GameManager>.i.UsesLimitedBalls() && ballsLeft == 1)
		{
			return true;
		}

		return false;
	}
	
	public void SwitchToLevelSelect()		
	{
		// Activates the title object on its level-select entry, then switches this object off.
		titleManager.SetActive(true);
		titleManager.GetComponent<TitleManager>().LaunchToLevelSelect();
		this.gameObject.SetActive(false);
	}
	
	public int CoinsForScore(int score)
	{
		// Coins scale linearly from 0 to 50 over a score range set by difficulty: 60000 on Easy,
		// 15000 on Hard, 25000 otherwise. InverseLerp clamps, so a score of 30000 on Easy gives 25
		// coins and anything at or above the top gives 50.
		if (gameDifficulty == GameDifficulty.Easy)
		{
			return (int)Mathf.Lerp(0f, 50f, Mathf.InverseLerp(0f, 60000f, score));
		}
		else if (gameDifficulty == GameDifficulty.Hard)
		{
			return (int)Mathf.Lerp(0f, 50f, Mathf.InverseLerp(0f, 15000f, score));
		}
		else
		{
			return (int)Mathf.Lerp(0f, 50f, Mathf.InverseLerp(0f, 25000f, score));
		}
	}
	
	public float LevelForScore(int score)
	{
		float maxLevelProg = 0.2f;
		return SingletonScript<CharacterManager>.i.levelingDifficultyCurve.Evaluate(Mathf.Clamp01((currentLevel / 20))) * maxLevelProg;
	}
	
	public int HighScore()
	{
		// Challenges read the level's stored high score; Arcade reads the local best for its
		// difficulty; every other type returns -1.
		if (gameType == GameType.Challenges)
		{
			return SingletonScript<LevelManager>.i.LevelForNum(SingletonScript<GameManager>.i.CurrentLevel).highScore;
		}
		else if (gameType == GameType.Arcade)
		{
			string[] leaderboardNames = {"ARCADE_THREE_BALL_EASY", "ARCADE_THREE_BALL_MEDIUM", "ARCADE_THREE_BALL_HARD"};
			string leaderboardName = leaderboardNames[(int)gameDifficulty];
			return SingletonScript<LocalHighScoreManager>.i.GetScore(leaderboardName);
		}
		
		return -1;
	}
	
	public bool UsesClock()
	{
		// Arcade modes never use the clock. Challenges defer to the level mode and
		// ArcadeMultiplayer always uses it.
		if (ArcadeGame)
		{
			return false;
		}
		
		if (gameType == GameType.Challenges)
		{
			return SingletonScript<LevelManager>.i.ModeUsesClock();
		}
		else if (gameType == GameType.ArcadeMultiplayer)
		{
			return true;
		}
		
		return false;
	}
	
	// limited balls arcade never ends
	public bool UsesLimitedBalls()
	{
		// Only Challenges can use limited balls, so ballsLeft has no effect in any other type.
		if (ArcadeGame)
		{
			return false;
		}
		
		if (gameType == GameType.Challenges)
		{
			return SingletonScript<LevelManager>.i.ModeUsesLimitedBalls();
		}
		
		return false;
	}
	
	public bool UsesMisses()
	{
		// Arcade modes always count misses and Challenges defer to the level mode; Tutorial and
		// multiplayer never count them.
		if (ArcadeGame)
		{
			return true;	
		}
		
		if (gameType == GameType.Challenges)
		{
			return SingletonScript<LevelManager>.i.ModeUsesMisses();
		}
		
		return false;
	}
	
	public bool UsesWind()
	{
		// Wind applies to challenge levels that use it and to Arcade on Hard; Defender on Hard has
		// no wind.
		if (SingletonScript<GameManager>.i.GameType == GameType.Challenges && SingletonScript<LevelManager>.i.LevelUsesWind()) return true;
		if (SingletonScript<GameManager>.i.GameType == GameType.Arcade && SingletonScript<GameManager>.i.GameDifficulty == GameDifficulty.Hard) return true;
		return false;
	}
}
