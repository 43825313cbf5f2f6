using UnityEngine;
using Xunit;

// The first-run tutorial, its replay from the settings, the wind tutorial and the objective tips, through the game's own classes.
public class TutorialTests : GameTest {
	static bool Shows(TutorialScreen screen) {
		return Tutorial.i.Visible && Tutorial.i.TutorialScreen == screen && Tutorial.i.dialogTransforms[(int)screen].GetComponent<Renderer>().enabled;
	}

	// A player reads a screen's dialog, then makes the shots it asks for, each after longer than a change of screen takes (1.2 s):
	// the screen stays up until the last of them, whose dialog then slides out downwards while the tutorial itself stays put.
	static void ScoreShotsUntil(TutorialScreen screen, int shots, TutorialScreen next) {
		for (int i = 1; i <= shots; i++) {
			Engine.Run(1.5f);
			Assert.True(Shows(screen));
			Shoot(0f);
		}
		Transform dialog = Tutorial.i.dialogTransforms[(int)screen];
		Assert.True(RunUntil(() => dialog.localPosition.y < -0.5f, 0.3f));
		Assert.Equal(Vector3.zero, Tutorial.i.transform.localPosition);
		Assert.True(RunUntil(() => Shows(next), 1.5f));
	}

	// A finger down for a frame.
	static void Tap() {
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Input.SetMouseButton(0, false);
		Engine.Frame();
	}

	// A level started from its screen through the store, as Challenge.Play starts one, without waiting for the round.
	static void Open(int level) {
		LevelScreen.i.Show(level);
		Press(LevelScreen.i, "PlayPressed");
		StoreScreen.i.continueButton.GetComponent<UIButton>().ForceClick();
	}

	[Fact]
	public void AFirstRunWalksTheTutorialFromShootingThroughADunkToMainEndAndReturnsToTheTitle() {
		// A fresh install reads a missing key as 0 (BuildRound counts a missing key as done).
		PlayerPrefs.SetInt("CompletedTutorial", 0);
		Challenge.Scene();
		Assert.True(RunUntil(() => Shows(TutorialScreen.Shooting), 15f));
		Assert.Equal((GameType.Challenges, 0), (GameManager.i.GameType, GameManager.i.CurrentLevel));
		Assert.False(TitleManager.i.gameObject.activeSelf);

		// A hand shows the swipe; a swipe's start hides it, and a miss shows it again without moving the tutorial on.
		Renderer hand = Tutorial.i.tutorialHand.GetComponent<Renderer>();
		Assert.True(RunUntil(() => PlayerManager.i.MainPlayer.CanShoot(), 3f));
		Assert.True(hand.enabled);
		Swipe(300f, PowerUI.i.TargetPos / 1.9f * Screen.height);
		Assert.False(hand.enabled);
		Assert.True(RunUntil(() => PlayerManager.i.MainPlayer.ShotsMissed == 1, 5f));
		Assert.True(hand.enabled);
		ScoreShotsUntil(TutorialScreen.Shooting, 3, TutorialScreen.PowerBar);
		ScoreShotsUntil(TutorialScreen.PowerBar, 5, TutorialScreen.PowerUpsMultiplier);
		ScoreShotsUntil(TutorialScreen.PowerUpsMultiplier, 1, TutorialScreen.PowerUpsDunk);
		ScoreShotsUntil(TutorialScreen.PowerUpsDunk, 3, TutorialScreen.Dunk);
		Assert.True(RunUntil(() => DunkPowerUI.i.IsFull, 1f));
		DunkPowerUI.i.button.ForceClick();
		Assert.True(RunUntil(() => Shows(TutorialScreen.DunkCircle), 3f));

		// The first circle waits, time all but stopped, for a tap at its perfect size; the next two are tapped as the dunk tests tap them.
		Assert.True(RunUntil(() => Time.timeScale < 0.01f, 5f));
		Engine.Run(1f);
		Tap();
		Assert.Equal("PERFECT X2", Dunk.Tap(1, 1f));
		Assert.Equal("PERFECT X3", Dunk.Tap(2, 1f));
		Assert.True(RunUntil(() => Shows(TutorialScreen.DunkEnd), 10f));
		Assert.Equal("YYY", DunkManager.i.AnalyticsDunkResults);
		Assert.True(RunUntil(() => Shows(TutorialScreen.MainEnd), 15f));
		Assert.True(RunUntil(() => !Tutorial.i.Visible, 6f));
		Assert.Equal(1, PlayerPrefsx.GetInt("CompletedTutorial"));
		Assert.Contains(AnalyticsAgent.loggedEvents, e => e.Key == "Completed Tutorial");
		Assert.True(RunUntil(() => ArcadeScreen.i.settingsButton.Visible, 15f));
		Assert.Equal(0, PlayerPrefs.GetInt("LevelScene"));
		Assert.False(GameManager.i.gameObject.activeSelf);
	}

	[Fact]
	public void TheSettingsTutorialButtonReloadsTheMainSceneAndItsTitleStartsTheTutorialOnTheFirstLevelAgain() {
		// The tutorial is done and the last level played was the fourth.
		PlayerPrefs.SetInt("LevelNum", 3);
		Challenge.Scene();
		Engine.Scenes["Main"] = Challenge.Scene;
		Press("Arcade Screen/Settings");
		Press("Settings UI/Dialog/Tutorial");
		Assert.True(RunUntil(() => Application.loadedLevelName == "Main", 2f));
		Assert.Equal(0, PlayerPrefsx.GetInt("CompletedTutorial"));
		Assert.True(RunUntil(() => Shows(TutorialScreen.Shooting), 15f));
		Assert.Equal((GameType.Challenges, 0), (GameManager.i.GameType, GameManager.i.CurrentLevel));
	}

	[Fact]
	public void TheFirstWindyLevelStartsWithTheWindTutorialThatATapHidesOnceThreeSecondsHavePassed() {
		PlayerPrefs.SetInt("CurrentLevel", 5);
		PlayerPrefs.SetInt("CompletedWindTutorial", 0);
		Challenge.Scene();
		Open(5);
		Assert.True(RunUntil(() => Shows(TutorialScreen.Wind), 20f));
		Engine.Run(2.5f);
		Tap();
		Assert.True(Shows(TutorialScreen.Wind));
		Engine.Run(0.5f);
		Tap();
		Assert.False(Tutorial.i.Visible);
		Assert.Equal(1, PlayerPrefsx.GetInt("CompletedWindTutorial"));
		Assert.True(RunUntil(() => CourtManager.i.GameOn, 5f));
	}

	// Level 9 asks for a streak and perfect shots: each start shows the tip of the first objective not yet seen, before the countdown.
	[Fact]
	public void EachStartOfALevelShowsTheTipOfItsNextUnseenObjectiveAndRecordsIt() {
		PlayerPrefs.SetInt("CurrentLevel", 8);
		Challenge.Scene();
		ObjectiveUI[] objectives = GameUI.i.objectiveUIs;
		string tip = null;
		System.Func<bool> on = () => {
			foreach (ObjectiveUI o in objectives) if (o.infoPopupTransform.GetComponent<Renderer>().enabled) tip = o.infoPopupHeaderText.Text;
			return CourtManager.i.GameOn;
		};
		Open(8);
		Assert.True(RunUntil(on, 30f));
		Assert.Equal("SHOTS IN A ROW", tip);
		Assert.Equal((1, 0), (PlayerPrefs.GetInt("ShotsInARowTut"), PlayerPrefs.GetInt("PerfectShotsTut")));
		foreach (string next in new[] { "PERFECT SHOTS", null }) {
			tip = null;
			GameManager.i.Replay();
			Assert.True(RunUntil(() => !CourtManager.i.GameOn, 2f));
			Assert.True(RunUntil(on, 30f));
			Assert.Equal(next, tip);
		}
		Assert.Equal((1, 1), (PlayerPrefs.GetInt("ShotsInARowTut"), PlayerPrefs.GetInt("PerfectShotsTut")));
	}
}
