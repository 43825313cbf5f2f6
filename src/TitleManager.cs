/*
 * Runs the title menu in the locker room scene and hands control to the game manager object for
 * play. Start either sends a player who has not finished the tutorial straight into the first
 * challenge or launches the title. Launch, LaunchToStore and LaunchToLevelSelect all run
 * LaunchHelper, which waits for the scene, resets court, players and balls, builds or reuses the
 * title character, places the camera and then opens the arcade menu, the store or level select.
 * LoadGameLevel goes the other way: it writes the chosen game into PlayerPrefs, activates the game
 * manager and deactivates this object.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Coordinates the title and main menus.
/// </summary>
public class TitleManager : SingletonScript<TitleManager>
{
	/// <summary>
	/// Raised in LaunchHelper once the scene has loaded, with true only for the launch started from
	/// Start.
	/// </summary>
	public static event System.Action<bool> titleLaunchedEvent; // initialLaunch 
	
	public MenuState state;

	/// <summary>
	/// The game manager object.
	/// </summary>
	public GameObject gameManager;
	
	Player titlePlayer;
	Player titleOpponentPlayer;
	
	/// <summary>
	/// The player currently on the title screen.
	/// </summary>
	/// <value>The title player.</value>
	public Player TitlePlayer { get { return titlePlayer; } }
	
	/// <summary>
	/// The player the title character is playing against.
	/// </summary>
	/// <value>The title opponent player.</value>
	public Player TitleOpponentPlayer { get { return titleOpponentPlayer; } }
	
	Spinnable titlePlayerSpinnable;
	
	/// <summary>
	/// The players Spinnable component.
	/// </summary>
	/// <value>The player's spinnable component .</value>
	public Spinnable TitlePlayerSpinnable { get { return titlePlayerSpinnable; } }

	/// <summary>
	/// Determines whether this instance is the first run of game this session.
	/// </summary>
	/// <returns><c>true</c> if this instance is the first run of game this session; otherwise, <c>false</c>.</returns>
	public bool FirstRunOfSession { get { return PlayerPrefs.GetInt("FirstRunOfSession") == 0; } }


	/// <summary>
	/// Camera pose for the arcade menu, placed by SetTitleCharacter at Title View 1 and aimed just
	/// beside the title player. It is created in Awake so it exists before any launch.
	/// </summary>
	Transform arcadeViewTransform;

	int titlePlayerShoes = -1;

	void Awake()
	{
		arcadeViewTransform = new GameObject("Arcade View Transform").transform;
	}

	IEnumerator Start()
	{
		Time.timeScale = 1.0f;

		// If the user hasn't completed the tutorial, load up a 1v1 game on normal difficulty.
		if (!Tutorial.i.HasCompleted)
		{
			// The first challenge level on normal difficulty is written to PlayerPrefs before the
			// game manager is launched, and this object then disables itself so the title never
			// starts.
			PlayerPrefs.SetInt("GameType", (int)GameType.Challenges);
			PlayerPrefs.SetInt("LevelNum", 0);
			PlayerPrefs.SetInt("GameDifficulty", (int)OpponentDifficulty.Normal);
			PlayerPrefs.SetInt("LevelScene", 4);
			
			Fader.i.Show();
			
			gameManager.SetActive(true);
			gameManager.GetComponent<GameManager>().Launch();
			
			gameObject.SetActive(false);
			
			yield break;
		}
		
		Fader.i.Show();
		Launch(true);
		yield return null;
	}
	
	/// <summary>
	/// Dialog button events are wired by method name on this object, so ConnectToFacebookEvent and
	/// CloseDialogEvent must keep their names. Both record that the user was asked, and only the
	/// connect path marks access as given and logs in.
	/// </summary>
	Dialog LoginToFacebook()
	{
		var dialog = DialogManager.i.ShowTwoButtonDialog("SAVE PROGRESS", "COMPETE WITH FRIENDS AND SAVE YOUR PROGRESS WITH FACEBOOK?", "CONNECT", "NO THANKS");
		
		dialog.SetEvent("Button 1", gameObject, "ConnectToFacebookEvent");
		dialog.SetEvent("Cancel Button", gameObject, "CloseDialogEvent");
		
		return dialog;
	}
	
	void ConnectToFacebookEvent(Dialog dialog)
	{
		UIManager.i.PlaySound(UISound.MainButton);
		
		ParseUserManager.i.HasAskedUserForAccess = true;
		ParseUserManager.i.UserHasGivenAccess = true;
		ParseUserManager.i.LoginUser();
		
		dialog.Close();
	}
	
	void CloseDialogEvent(Dialog dialog)
	{
		UIManager.i.PlaySound(UISound.MainButton);
		
		ParseUserManager.i.HasAskedUserForAccess = true;
		ParseUserManager.i.UserHasGivenAccess = false;
		
		dialog.Close();
	}
	
	/// <summary>
	/// A ForceStore value of 1 in PlayerPrefs opens the store instead of the arcade menu;
	/// LaunchHelper resets it to 0 at the end.
	/// </summary>
	public void Launch(bool initialLaunch = false)
	{
		bool loadStore = PlayerPrefs.GetInt("ForceStore", 0) == 1;
		
		StartCoroutine (LaunchHelper(initialLaunch, false, loadStore));
	}
	
	/// <summary>
	/// Launches to the store.
	/// </summary>
	public void LaunchToStore()
	{
		StartCoroutine (LaunchHelper(false, false, true));
	}
	
	/// <summary>
	/// Launches to the level select screen.
	/// </summary>
	public void LaunchToLevelSelect()
	{
		StartCoroutine (LaunchHelper(false, true, false));
	}

	/// <summary>
	/// Started by string name in LaunchHelper, which is what lets StopCoroutine("IntroPanHelper")
	/// in SetState and StopCameraPan stop it.
	/// </summary>
	IEnumerator IntroPanHelper()
	{
		yield return new WaitForSeconds(0.05f);

		// Random.Range with int bounds excludes the upper bound, so this picks one of two opening
		// sweeps with equal odds before the shared 5 to 6 sweep.
		if (Random.Range(0, 2) == 0)
		{
			SweepTransform.i.QueueTransform(Court.current.CameraView("Start Views Intro/1"), 0, true);
			SweepTransform.i.QueueTransform(Court.current.CameraView("Start Views Intro/2"), 2, false);
		}
		else
		{
			SweepTransform.i.QueueTransform(Court.current.CameraView("Start Views Intro/3"), 0, true);
			SweepTransform.i.QueueTransform(Court.current.CameraView("Start Views Intro/4"), 2, false);
		}
		
		SweepTransform.i.QueueTransform(Court.current.CameraView("Start Views Intro/5"), 0, true);
		SweepTransform.i.QueueTransform(Court.current.CameraView("Start Views Intro/6"), 3, false);

		GameCamera.i.FollowTransform = SweepTransform.i.transform;
		GameCamera.i.SetState(GameCamera.State.FollowTransform, true);
		// Very high smoothing while following the sweep transform; it is lowered back to 4 once
		// the sweep ends.
		GameCamera.i.smoothing = 1000f;

		SweepTransform.i.Play();

		while (SweepTransform.i.Running)
			yield return null;

		Vector3 startPos = Court.current.CameraView("Title View 4").position;
		Vector3 offset = Vector3.right * -0.8f + Vector3.up * 1.1f;
		
		GameCamera.i.SetState(GameCamera.State.Idle, true);
		GameCamera.i.smoothing = 4f;

		// Hermite move from Title View 4 to the arcade pose over 1.8 seconds, aimed at the
		// player's center shifted -0.8 on x and 1.1 on y. At timer 0.9 the parameter is 0.5, and
		// the loop stops once timer reaches 1.8, so the last frame written uses a parameter just
		// under 1.
		float timer = 0, length = 1.8f;
		while (timer < length)
		{
			GameCamera.i.transform.position = Vector3x.Hermite(startPos, arcadeViewTransform.position, timer / length);
			GameCamera.i.transform.LookAt(titlePlayer.CenterPosition() + offset);

			timer += Time.deltaTime;
			yield return null;
		}
	}
	
	/// <summary>
	/// Launch passes (initialLaunch, false, ForceStore), LaunchToStore passes (false, false, true)
	/// and LaunchToLevelSelect passes (false, true, false). The final branch opens the arcade menu
	/// when neither jump flag is set, the store when jumpToStore is set, and level select
	/// otherwise.
	/// </summary>
	IEnumerator LaunchHelper(bool initialLaunch, bool jumpToLevelSelect, bool jumpToStore)
	{
		CourtManager.i.LoadScene("Locker Room");

		// Stall for no game, but do it right away for the app screens and store.
		if (!jumpToLevelSelect && !jumpToStore)
			yield return new WaitForSeconds(0.7f);
		
		MusicManager.i.PlayMusic(MusicTrack.Title);
		
		// Nothing below runs until the scene has finished loading, since the reset and the title
		// character setup use Court.current.
		while (CourtManager.i.LoadingScene())
			yield return null;
		
		if (titleLaunchedEvent != null)
			titleLaunchedEvent(initialLaunch);
		
		CourtManager.i.Reset();
		
		PlayerManager.i.ClearPlayers();
		
		BallManager.i.DespawnBalls();
		
		Vignette.i.Hide();
		
		GameUI.i.HideAll(true);
		
		SetTitleCharacter();
		
		GameCamera.i.smoothing = 4f;
		GameCamera.i.SetState(GameCamera.State.Idle, true);
		Camera.main.fieldOfView = GameCamera.i.titleFOV;
		
		if (initialLaunch)
		{
			StartCoroutine("IntroPanHelper");
		}
		else
		{
			GameCamera.i.transform.position = arcadeViewTransform.position;
			GameCamera.i.transform.rotation = arcadeViewTransform.rotation;
		}
		
		// Level select keeps the fader shown and skips the swipe from black.
		if (!jumpToLevelSelect)
		{
			Fader.i.Hide();
			Swiper.i.SwipeFromBlack();
		}
		
		if (initialLaunch)
		{
			// On the first launch the menu waits an extra second while the intro pan plays.
			yield return new WaitForSeconds(1.0f);
		}
		
		if (!jumpToLevelSelect && !jumpToStore)
		{
			state = MenuState.Arcade;
	
			StartCoroutine(ShowTitleAfterDelay(0.1f));
			
			CoinUI.i.Hide();
		}
		else if (jumpToStore)
		{
			SetState(MenuState.Store);
		}
		else
		{
			LevelSelectScreen.i.Show(-1, false, true);
		}
		
		// All force flags are cleared after every launch so each one affects a single launch.
		PlayerPrefs.SetInt("ForceMultiplayer", 0);
		PlayerPrefs.SetInt("ForceStore", 0);
		PlayerPrefs.SetInt("ForceChallenge", 0);
	}

	/// <summary>
	/// The bot is created and configured once and reused on later launches, which only reactivate
	/// it, restart its title idle and rerun the character setup. A ball is spawned only if the bot
	/// is not holding one, and the arcade camera pose is recomputed every time.
	/// </summary>
	void SetTitleCharacter()
	{
		// Create the title character if this is the first time using the title.
		if (titlePlayer == null)
		{
			titlePlayer = PlayerManager.i.AddBot(Court.current.Location("Title Character Transform").position, 0, 1000);
			titlePlayer.name = titlePlayer.name + " (Bot 1)";
			titlePlayer.transform.rotation = Court.current.Location("Title Character Transform").rotation;

			TitleManager.i.TitlePlayer.GetComponentInChildren<MultipartCharacter>().Setup();

			titlePlayer.TargetBasket = CourtManager.i.RightBasket;
			titlePlayer.TeamNum = 0;
			
			PlayerManager.i.MainPlayer = titlePlayer;
			
			titlePlayer.playerAnimator.SetIdle(1);
			titlePlayer.playerAnimator.animator.CrossFade("Idle_HoldBallHips_Title", 0, 5, 0);
			titlePlayer.playerAnimator.animator.SetBool("Title Idle", true);
			
			titlePlayer.gameObject.AddComponent<TitlePlayer>();
			
			titlePlayerSpinnable = titlePlayer.transform.Find("Center").gameObject.GetComponent<Spinnable>();
			titlePlayerSpinnable.enabled = false;
		}
		else
		{
			titlePlayer.gameObject.SetActive(true);
				
			titlePlayer.playerAnimator.SetIdle(1);
			titlePlayer.playerAnimator.animator.CrossFade("Idle_HoldBallHips_Title", 0, 5, 0);
			titlePlayer.playerAnimator.animator.SetBool("Title Idle", true);

			TitleManager.i.TitlePlayer.GetComponentInChildren<MultipartCharacter>().Setup();
		}

		Debug.Log("doing faces");
		titlePlayer.playerFace.PlayAnimations();
		
		if (titlePlayer.HoldingBall == null)
		{
			Ball newBall;
			newBall = BallManager.i.CreateBall(Vector3.up * 5.0f, SingletonScript<StoreManager>.i.BaseBallID());
			newBall.Follow(titlePlayer);
		} 

		Vector3 offset = Vector3.right * -0.8f + Vector3.up * 1.1f;
			
		arcadeViewTransform.position = Court.current.CameraView("Title View 1").position;
		arcadeViewTransform.LookAt(titlePlayer.CenterPosition() + offset);
	}
	
	/// <summary>
	/// Creates the character the player is playing against.
	/// </summary>
	public void CreateOpponentCharacter()
	{
		// Needs the title player to exist, since its name and its Multiplayer Views/Opponent
		// Transform child name and place the opponent; appearance IDs come from
		// MultiplayerGameManager.
		titleOpponentPlayer = PlayerManager.i.AddBot(Court.current.Location("Title Character Transform").position, 0, 1000);
		titleOpponentPlayer.name = titlePlayer.name + " (Opponent)";

		titleOpponentPlayer.transform.position = titlePlayer.transform.Find("Multiplayer Views/Opponent Transform").position;
		titleOpponentPlayer.transform.rotation = titlePlayer.transform.Find("Multiplayer Views/Opponent Transform").rotation;


		titleOpponentPlayer.GetComponentInChildren<MultipartCharacter>().Setup(MultiplayerGameManager.i.opponentProfileID, MultiplayerGameManager.i.opponentBodyID, 
			MultiplayerGameManager.i.opponentJerseyID, MultiplayerGameManager.i.opponentShortsID, MultiplayerGameManager.i.opponentShoesID);

		titleOpponentPlayer.TeamNum = 1;
		titleOpponentPlayer.PlayerNum = 1;
		
		PlayerManager.i.OpponentPlayer = titleOpponentPlayer;
	}

	public void LoadGameLevel(GameType type, int levelNum = -1)
	{
		// Stops any running launch or intro pan coroutine so it cannot move the camera or change
		// menus while the level loads.
		StopAllCoroutines();
		StartCoroutine(LoadLevelHelper(type, levelNum));
	}

	IEnumerator LoadLevelHelper(GameType type, int levelNum)
	{
		UIManager.i.startGame.Play();
		yield return Swiper.i.SwipeToBlack();

		Fader.i.Show();
		titlePlayer.gameObject.SetActive(false);

		if (titleOpponentPlayer != null)
			titleOpponentPlayer.gameObject.SetActive(false);

		SweepTransform.i.Stop();
		
		PlayerPrefs.SetInt("LevelNum", levelNum);
		PlayerPrefs.SetInt("GameType", (int)type);
		// Setting this to 1 makes FirstRunOfSession false from then on, since that property tests
		// for 0 and GetInt returns 0 for a missing key.
		PlayerPrefs.SetInt("FirstRunOfSession", 1);
		
		MusicManager.i.StopMusic();
		gameManager.SetActive(true);
		gameManager.GetComponent<GameManager>().Launch();
		gameObject.SetActive(false);

		yield return null;
	}

	/// <summary>
	/// Sets the state of the main menu to the specified state.
	/// </summary>
	/// <param name="st">The menu state</param>
	public void SetState(MenuState st)
	{
		// Only Arcade and Store have switch cases; any other state still updates the coin display
		// and is stored in state.
		SweepTransform.i.Stop();
		switch (st)
		{
		case MenuState.Arcade:

			ArcadeScreen.i.Show();
			RevertCamera();
			break;
		case MenuState.Store:
			
			ArcadeScreen.i.Hide();
			ArcadePlayScreen.i.Hide();
			LevelSelectScreen.i.Hide();
			
			StartCoroutine (ShowStoreAfterHelper(0.1f));
			
			// Stopping by name works only because IntroPanHelper was started by name.
			StopCoroutine("IntroPanHelper");
			
			UIManager.i.panCamera.Play();
			break;
		}
		
		if (st == MenuState.Arcade)
		{
			CoinUI.i.Hide();
		}
		else
		{
			CoinUI.i.Show();
		}
		
		state = st;
	}
	
	/// <summary>
	/// Call to stop the camera panning - meant to be called when you exit the app normally.
	/// </summary>
	public void StopCameraPan()
	{
		StopCoroutine("IntroPanHelper");
		GameCamera.i.smoothing = 4f;
		// Leaves the camera following the arcade pose with normal smoothing, the same end state as
		// RevertCamera but without resetting the field of view.
		GameCamera.i.FollowTransform = arcadeViewTransform;
		GameCamera.i.SetState(GameCamera.State.FollowTransform, false);
	}
	
	/// <summary>
	/// Shows the store.
	/// </summary>
	public void ShowStore()
	{
		SetState(MenuState.Store);
	}
	
	/// <summary>
	/// Hides all screens.
	/// </summary>
	public void HideAllScreens()
	{
		ArcadeScreen.i.Hide();
		LevelSelectScreen.i.Hide();
		ArcadePlayScreen.i.Hide();
		MultiplayerStartScreen.i.Hide();
		MultiplayerPlayScreen.i.Hide();

		UIScreen.Hide("Arcade Games Menu");
	}
	
	/// <summary>
	/// Starts a multiplayer game.
	/// </summary>
	public void MultiplayerGameStart()
	{
		Debug.Log("Multiplayer game start");
		HideAllScreens();
		LoadGameLevel(GameType.ArcadeMultiplayer);
	}
	
	IEnumerator ShowTitleAfterDelay(float time)
	{
		yield return new WaitForSeconds(time);
		ArcadeScreen.i.Show();
	}
	
	IEnumerator ShowStoreAfterHelper(float time)
	{
		yield return new WaitForSeconds(time);
		StoreScreen.i.Show(false, GameType.Arcade, -1);
	}
	
	/// <summary>
	/// Return to the main menu from any menu.
	/// </summary>
	public void ShowMainMenu()
	{
		HideAllScreens();
		SetState(MenuState.Arcade);
	}
	
	/// <summary>
	/// Used to fix the camera after the store bug where it was raised too high.
	/// </summary>
	public void RevertCamera()
	{
		GameCamera.i.smoothing = 4f;
		GameCamera.i.FollowTransform = arcadeViewTransform;
		Camera.main.fieldOfView = GameCamera.i.titleFOV;
		GameCamera.i.SetState(GameCamera.State.FollowTransform, false);
	}
	
	void OnApplicationPause(bool pause)
	{
		// Pause events in the first second after a level load are ignored; after that, resuming
		// checks local notifications.
		if (Time.timeSinceLevelLoad < 1f)
		{
			return;
		}
		
		if (!pause)
		{
			PushRewardManager.i.CheckForLocalNotifications();
		}
	}
}
