/*
 * Tests of the title flow that drive the game's own classes through a simulated engine. Each test
 * builds scene objects through the Title helpers or Make, advances simulated time with Engine.Run,
 * Engine.Frame or RunUntil, and presses buttons by their object path. It then checks PlayerPrefs,
 * singletons, the fader's black overlay and the loaded level name. The tests cover the intro logo
 * and its tap skip, the settings toggles, a hidden title-press toggle, and the two ways the title
 * starts depending on CompletedTutorial.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests : GameTest {
	[Fact]
	public void IntroShowsTheLogoWaitsOutItsAnimationThenFadesToMain() {
		Fader fader = Title.Fader();
		AudioClip logo = new AudioClip();
		// The logo clip is kept so the test can find the audio source that plays it.
		IntroManager intro = Make<IntroManager>("Intro Manager", m => { m.batteryTransform = Art("Battery"); m.logoClip = logo; });
		Renderer battery = intro.batteryTransform.GetComponent<Renderer>();

		// At 1 s the overlay is clear, the battery is hidden and the logo clip is playing.
		Engine.Run(1f);
		Assert.Equal(0f, fader.BlackOverlay);
		Assert.False(battery.enabled);
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip == logo && s.isPlaying);
		// At 3.9 s the battery is shown, but no level has loaded yet.
		Engine.Run(2.9f);
		Assert.True(battery.enabled);
		Assert.Equal("", Application.loadedLevelName);

		// Main must load within 1.8 s more, so the load lands at 5.4 to 5.6 s in total, which is
		// 1.5 to 1.7 s after the battery appears, behind a full black fade.
		Assert.True(RunUntil(() => Application.loadedLevelName == "Main", 1.8f));
		Assert.InRange(Time.time, 5.4f, 5.6f);
		Assert.Equal(1f, fader.BlackOverlay);
	}

	[Fact]
	public void ATapAfterTheIntroStartsSkipsTheRestOfItsWait() {
		Title.Fader();
		Make<IntroManager>("Intro Manager", m => m.batteryTransform = Art("Battery"));
		Engine.Run(0.5f);
		// A tap at 0.5 s brings Main in by 2.1 s, well before the 5.4 s of an untouched intro.
		Input.SetMouseButton(0, true);
		Assert.True(RunUntil(() => Application.loadedLevelName == "Main", 1.6f));
	}

	[Fact]
	public void SettingsFlipQualityMusicAndFacebookAndTheTutorialButtonRestartsIt() {
		PlayerPrefsx.SetInt("CompletedTutorial", 1);
		// A stored HighQuality of 0 starts at quality level 1 ("MED"). Each Graphics press toggles
		// between levels 1 and 2, saves the choice and raises qualityChangedEvent with the new
		// state.
		PlayerPrefs.SetInt("HighQuality", 0);
		Title.Managers();
		SettingsUI settings = Title.Settings();
		CCText graphics = GameObject.Find("Settings UI/Dialog/Graphics/Text").GetComponent<CCText>();
		// The value is nullable so an event that never fired is not mistaken for false.
		bool? quality = null;
		System.Action<bool> changed = q => quality = q;
		QualityManager.qualityChangedEvent += changed;
		Engine.Run(0.1f);
		settings.Show();
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal("GRAPHICS: MED", graphics.Text);

		Press("Settings UI/Dialog/Graphics");
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal(1, PlayerPrefs.GetInt("HighQuality"));
		Assert.True(quality);
		Assert.Equal("GRAPHICS: HIGH", graphics.Text);
		Press("Settings UI/Dialog/Graphics");
		// The handler is removed before the next assertion so it does not outlive the test on the
		// static event.
		QualityManager.qualityChangedEvent -= changed;
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.False(quality);

		AudioSource music = GameObject.Find("Audio/Music").GetComponent<AudioSource>();
		// Switching Music off stores 0 and clears MusicOn; switching it back on stores 1 and the
		// music source plays again.
		Press("Settings UI/Dialog/Music");
		Assert.False(SingletonScript<MusicManager>.i.MusicOn);
		Assert.Equal(0, PlayerPrefs.GetInt("Music"));
		Press("Settings UI/Dialog/Music");
		Assert.Equal(1, PlayerPrefs.GetInt("Music"));
		Assert.True(music.isPlaying);

		Press("Settings UI/Dialog/Facebook");
		Assert.True(SingletonScript<ParseUserManager>.i.UserHasGivenAccess);
		Assert.Equal("FACEBOOK: ON", GameObject.Find("Settings UI/Dialog/Facebook/Text").GetComponent<CCText>().Text);
		Press("Settings UI/Dialog/Facebook");
		Assert.False(SingletonScript<ParseUserManager>.i.UserHasGivenAccess);

		// The Tutorial button clears CompletedTutorial and reloads Main within 1 s behind a full
		// black fade.
		Press("Settings UI/Dialog/Tutorial");
		Assert.True(RunUntil(() => Application.loadedLevelName == "Main", 1f));
		Assert.Equal(0, PlayerPrefs.GetInt("CompletedTutorial"));
		Assert.Equal(1f, SingletonScript<Fader>.i.BlackOverlay);
	}

	[Fact]
	public void ThreeTitlePressesInQuickSuccessionFlipBigHeads() {
		Title.Managers();
		// The button sends "ButtonPressed" to its own object, where TitleButton receives it.
		UIButton title = Button(null, "Title Button", null, "ButtonPressed");
		title.target = title.gameObject;
		title.gameObject.AddComponent<TitleButton>();
		Engine.Run(1f);

		// The 0.6 s gap after the first click breaks the run, so only the clicks at 1.6, 2.0 and
		// 2.4 s count as three in quick succession. Three more immediate clicks turn big heads off
		// again.
		title.ForceClick();
		Engine.Run(0.6f);
		title.ForceClick();
		Engine.Run(0.4f);
		title.ForceClick();
		Assert.False(SingletonScript<PlayerManager>.i.bigHeads);
		Engine.Run(0.4f);
		title.ForceClick();
		Assert.True(SingletonScript<PlayerManager>.i.bigHeads);
		Assert.Equal(1, PlayerPrefs.GetInt("BigHeads"));
		for (int i = 0; i < 3; i++) title.ForceClick();
		Assert.Equal(0, PlayerPrefs.GetInt("BigHeads"));
	}

	[Fact]
	public void WithTheTutorialNotDoneTheTitleStartsTheFirstChallengeAndSwitchesItselfOff() {
		Title.Managers();
		bool courtLoaded = false;
		// The court scene is stubbed so that loading it only sets a flag.
		Engine.Scenes["Venice Beach"] = () => courtLoaded = true;
		TitleManager title = Title.Manager();
		// One frame is enough for the title to store the first challenge (difficulty 1, level
		// scene 4), switch itself off, fade to black and activate the GameManager.
		Engine.Frame();

		Assert.Equal((int)GameType.Challenges, PlayerPrefs.GetInt("GameType"));
		Assert.Equal(1, PlayerPrefs.GetInt("GameDifficulty"));
		Assert.Equal(4, PlayerPrefs.GetInt("LevelScene"));
		Assert.False(title.gameObject.activeSelf);
		Assert.Equal(1f, SingletonScript<Fader>.i.BlackOverlay);
		GameManager game = SingletonScript<GameManager>.i;
		Assert.True(game.gameObject.activeSelf);
		Assert.Equal(GameType.Challenges, game.GameType);
		Assert.Equal(GameDifficulty.Medium, game.GameDifficulty);
		Assert.True(RunUntil(() => courtLoaded, 0.1f));
	}

	[Fact]
	public void WithTheTutorialDoneTheTitleLoadsTheLockerRoomBuildsItsBotSweepsTheCameraAndShowsTheMainMenu() {
		PlayerPrefsx.SetInt("CompletedTutorial", 1);
		// These Force keys, along with ForceStore, must all read 0 once the title has launched.
		foreach (string key in new[] { "ForceMultiplayer", "ForceChallenge" }) PlayerPrefs.SetInt(key, 1);
		bool? initial = null;
		System.Action<bool> launched = i => initial = i;
		TitleManager.titleLaunchedEvent += launched;
		TitleManager title = Title.Scene();
		ArcadeScreen menu = SingletonScript<ArcadeScreen>.i;

		// At 0.6 s the screen is still black and titleLaunchedEvent has not fired. By 2.1 s the
		// menu is showing and the event has fired with true.
		Engine.Run(0.6f);
		Assert.Null(initial);
		Assert.Equal(1f, SingletonScript<Fader>.i.BlackOverlay);
		Assert.True(RunUntil(() => menu.settingsButton.Visible, 1.5f));
		TitleManager.titleLaunchedEvent -= launched;
		Assert.True(initial);
		Assert.Equal("Court (Locker Room)", Court.current.name);
		Player bot = title.TitlePlayer;
		Assert.Equal("Player(Clone) (Bot 1)", bot.name);
		Assert.Same(bot, SingletonScript<PlayerManager>.i.MainPlayer);
		Assert.NotNull(bot.GetComponent<TitlePlayer>());
		Assert.NotNull(bot.HoldingBall);
		Assert.Equal(0f, SingletonScript<Fader>.i.BlackOverlay);
		Assert.True(GameObject.Find("Audio/Music").GetComponent<AudioSource>().isPlaying);
		Assert.Equal(MenuState.Arcade, title.state);
		Assert.All(new[] { "ForceMultiplayer", "ForceStore", "ForceChallenge" }, key => Assert.Equal(0, PlayerPrefs.GetInt(key)));
		// While the sweep runs, the camera follows its transform. After the sweep stops and 2 s
		// more pass, the camera rests at the court's "Title View 1" position.
		Assert.True(SingletonScript<SweepTransform>.i.Running);
		Assert.Same(SingletonScript<SweepTransform>.i.transform, SingletonScript<GameCamera>.i.FollowTransform);
		Assert.True(RunUntil(() => !SingletonScript<SweepTransform>.i.Running, 6f));
		Engine.Run(2f);
		Assert.Equal(Court.current.CameraView("Title View 1").position, Camera.main.transform.position);
	}

	[Fact]
	public void MainMenuButtonsShowTheirScreensOpenTheStoreAndBackReturnsToTheMenu() {
		PlayerPrefsx.SetInt("CompletedTutorial", 1);
		TitleManager title = Title.Scene();
		UIButton settings = SingletonScript<ArcadeScreen>.i.settingsButton;
		Assert.True(RunUntil(() => settings.Visible, 2f));

		// Each game button shows its own screen, and Back hides that screen again.
		Press("Arcade Screen/1 Arcade");
		Assert.True(ArcadePlayScreen.i.Visible);
		Assert.False(settings.Visible);
		Assert.Equal("Selected Play", AnalyticsAgent.loggedEvents.Last().Key);
		Press("Arcade Games Menu/Back");
		Assert.False(ArcadePlayScreen.i.Visible);
		Assert.True(settings.Visible);

		Press("Arcade Screen/2 Tournament");
		Assert.True(LevelSelectScreen.i.Visible);
		Press("Arcade Games Menu/Back");
		Assert.False(LevelSelectScreen.i.Visible);

		Press("Arcade Screen/3 Multiplayer");
		Assert.True(MultiplayerStartScreen.i.Visible);
		Press("Arcade Games Menu/Back");
		Assert.False(MultiplayerStartScreen.i.Visible);

		Press("Arcade Screen/Settings");
		Assert.True(SettingsUI.i.Visible);
		Assert.False(settings.Visible);
		Press("Settings UI/Dialog/Done");
		Assert.False(SettingsUI.i.Visible);
		Assert.True(settings.Visible);

		// The Store screen appears after 0.2 s and sets the state to Store. Roster also enters the
		// store, so "Store Enter" is logged twice.
		Press("Arcade Screen/5 Store");
		Engine.Run(0.2f);
		Assert.True(StoreScreen.i.Visible);
		Assert.False(settings.Visible);
		Assert.Equal(MenuState.Store, title.state);
		Press("Store Screen/Back");
		Assert.False(StoreScreen.i.Visible);
		Assert.True(settings.Visible);
		Assert.Equal(MenuState.Arcade, title.state);
		Press("Arcade Screen/Roster");
		Engine.Run(0.2f);
		Assert.Equal(MenuState.Store, title.state);
		Assert.Equal(2, AnalyticsAgent.loggedEvents.Count(e => e.Key == "Store Enter"));
	}
}
