using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Pausing a round, the pause dialog's keep playing, restart and end game, and the dialogs themselves. Buttons are
// tapped through the Input stand-in, as a finger would.
public class PauseTests : GameTest {
	// Waits for the pause button to have slid in, then taps it; returns the pause dialog.
	static Dialog TapPause() {
		// Visible can already be true while the button is still moving, so the extra second lets
		// it settle where Tap aims.
		Assert.True(RunUntil(() => PauseButton.i.Visible, 2f));
		Engine.Run(1f);
		Tap(PauseButton.i);
		// Unity names an Instantiate copy after its prefab plus "(Clone)", so this finds the pause
		// dialog the manager showed.
		return GameObject.Find("Three Button Dialog(Clone)").GetComponent<Dialog>();
	}

	static void TapButton(Dialog dialog, string button) {
		// Pause.Pressable gave each dialog button a collider and its own place, so a tap at the
		// child's position lands on that button only.
		Tap(dialog.transform.Find(button));
	}

	[Fact]
	public void TappingPauseMidShotFreezesTheRoundAndOpensTheDialogWithTheArcadeRules() {
		StartRound();
		List<bool> events = new List<bool>();
		System.Action<bool> listen = events.Add;
		PauseManager.pauseEvent += listen;
		Assert.True(RunUntil(() => PauseButton.i.Visible && PlayerManager.i.MainPlayer.CanShoot(), 10f));
		Ball ball = PlayerManager.i.MainPlayer.HoldingBall;
		Swipe(0f, PowerUI.i.TargetPos / 1.9f * Screen.height);
		// The pause must arrive while the ball is in flight, so that the frozen position below
		// proves time stopped.
		Assert.True(RunUntil(() => ball.IsShooting(), 2f));
		// A button that keeps its own colours: held down over a few frames, it gets them back on release.
		PauseButton.i.saveColors = true;
		PauseButton.i.colors = new[] { Color.white, Color.gray };
		Renderer icon = Art("Icon", PauseButton.i.transform).GetComponent<Renderer>();
		icon.material.color = Color.red;
		Tap(PauseButton.i);
		// The event is static, so the listener comes off before any assert can fail and leave it
		// attached.
		PauseManager.pauseEvent -= listen;
		Assert.Equal(Color.red, icon.material.color);

		Assert.True(PauseManager.i.Paused);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(new[] { true }, events);
		Vector3 at = ball.transform.position;
		Engine.Run(1f);
		// With timeScale 0, a full second of frames must not move the shot ball at all.
		Assert.Equal(at, ball.transform.position);
		Dialog dialog = GameObject.Find("Three Button Dialog(Clone)").GetComponent<Dialog>();
		Assert.True(dialog.Visible);
		Assert.Equal("LEAVE GAME", dialog.titleText.Text);
		Assert.Equal("SCORE AS MUCH AS YOU CAN BEFORE MISSING THREE SHOTS.", dialog.bodyText.Text);
		Assert.Equal(new[] { "KEEP PLAYING", "RESTART", "END GAME" }, dialog.buttonText.Select(t => t.Text));
	}

	// Effects that run when the pause is tapped go on in real time, as they do in slow motion: the misses counter's glow after a miss,
	// and a spinner of the HUD (as the clock's).
	[Fact]
	public void TheMissGlowAndAHudSpinnerGoOnInRealTimeWhileThePauseHolds() {
		Dunk.StartChallenge();
		// At 90 degrees a second, two real seconds turn it 180 degrees, so the facing before and
		// after points opposite ways and the dot is -1.
		Spinner spinner = Make<Spinner>("Clock Hand", s => s.speed = 90f);
		// Sideways by 300 px the shot misses, which starts the glow on the misses counter.
		Shoot(300f);
		Tap(PauseButton.i);
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(MissesUI.i.missTransform.GetComponent<GlowOut>());
		Vector3 facing = spinner.transform.forward;
		Engine.Run(2f);
		Assert.Equal(-1f, Vector3.Dot(facing, spinner.transform.forward), 2);
		Assert.Null(MissesUI.i.missTransform.GetComponent<GlowOut>());
	}

	[Fact]
	public void KeepPlayingClosesTheDialogAndTheChallengeClockThatThePauseStoppedRunsAgain() {
		Directory.CreateDirectory(dataPath);
		// A header row and a single level with a 60 s clock, whose hint "Shoot from the corner"
		// comes back upper-cased as the dialog body.
		File.WriteAllText(Path.Combine(dataPath, "Levels.csv"), "Level Number\n1,Brooklyn,60,-1,-1,Base Spots,-1,-1,-1,-1,0,100,200,300,regular:1,10,25,50,100,Shoot from the corner\n");
		BuildRound();
		PlayerPrefs.SetInt("GameType", (int)GameType.Challenges);
		PlayerPrefs.SetInt("LevelNum", 0);
		Assert.True(RunUntil(() => LevelManager.i.Levels != null, 1f));
		GameManager.i.Launch();
		Assert.True(RunUntil(() => CourtManager.i.GameOn && CourtManager.i.GameClockActive, 15f));
		Dialog dialog = TapPause();
		Assert.Equal("SHOOT FROM THE CORNER", dialog.bodyText.Text);
		float clock = CourtManager.i.GameClock;
		Engine.Run(2f);
		// Two seconds of frames while paused leave the challenge clock where it was.
		Assert.Equal(clock, CourtManager.i.GameClock);

		List<bool> events = new List<bool>();
		System.Action<bool> listen = events.Add;
		PauseManager.pauseEvent += listen;
		// "Button 1" carries the first text, KEEP PLAYING.
		TapButton(dialog, "Button 1");
		PauseManager.pauseEvent -= listen;
		Assert.Equal(new[] { false }, events);
		Assert.False(PauseManager.i.Paused);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(dialog.Visible);
		Assert.False(DialogManager.i.Visible);
		clock = CourtManager.i.GameClock;
		Engine.Run(1f);
		// One running second takes one second off the clock, checked to one decimal place.
		Assert.Equal(clock - 1f, CourtManager.i.GameClock, 1);
	}

	[Fact]
	public void RestartStartsANewRoundOnTheSameCourt() {
		StartRound();
		Court court = Court.current;
		Shoot(0f);
		Shoot(300f);
		Assert.Equal(150, CourtManager.i.OurScore());
		Dialog dialog = TapPause();

		// "Button 2" is RESTART. An arcade round has no level, so the analytics event logs
		// LevelNum as "-1".
		TapButton(dialog, "Button 2");
		Assert.Equal("Restart Pressed", AnalyticsAgent.loggedEvents.Last().Key);
		Assert.Equal("-1", AnalyticsAgent.loggedEvents.Last().Value["LevelNum"]);
		Assert.False(PauseManager.i.Paused);
		Assert.False(dialog.Visible);
		Assert.Equal(0, BallManager.i.ActiveBallCount());
		// Restart first ends the running round, and NextRoundStartsFresh then waits for the next
		// one on the same court.
		Assert.True(RunUntil(() => !CourtManager.i.GameOn, 2f));
		NextRoundStartsFresh(court);
	}

	[Fact]
	public void EndGameLeavesTheRoundForTheTitle() {
		Challenge.Arcade();
		Shoot(0f);
		List<EndGameType> ends = new List<EndGameType>();
		System.Action<EndGameType, int> listen = (type, level) => ends.Add(type);
		GameManager.endGameEvent += listen;
		Dialog dialog = TapPause();

		// "Cancel Button" carries END GAME, which ends the round as a Quit and brings the title
		// back on the locker room court.
		TapButton(dialog, "Cancel Button");
		GameManager.endGameEvent -= listen;
		Assert.Equal(new[] { EndGameType.Quit }, ends);
		Assert.Equal("Quit Pressed", AnalyticsAgent.loggedEvents.Last().Key);
		Assert.Equal("1", AnalyticsAgent.loggedEvents.Last().Value["DidQuit"]);
		Assert.False(PauseManager.i.Paused);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0, BallManager.i.ActiveBallCount());
		Assert.False(PauseButton.i.Visible);
		Assert.False(ScoreUI.i.Visible);
		GameObject title = GameManager.i.titleManager;
		Assert.True(RunUntil(() => ArcadeScreen.i.settingsButton.Visible, 5f));
		Assert.True(title.activeSelf);
		Assert.False(GameManager.i.gameObject.activeSelf);
		Assert.Equal("Court (Locker Room)", Court.current.name);
	}

	// The manager keeps one dialog of each kind: shown, it blocks the input behind it; hidden, it goes back under the manager.
	[Fact]
	public void ADialogsButtonRunsTheEventSetOnItAndTheBackKeyClosesTheDialog() {
		BuildRound();
		// One frame lets the built scene start before a dialog is shown on it.
		Engine.Frame();
		Dialog dialog = DialogManager.i.ShowOneButtonDialog("NO CONNECTION", "TRY AGAIN LATER.", "OKAY");
		Assert.Equal(new[] { "NO CONNECTION", "TRY AGAIN LATER.", "OKAY" }, new[] { dialog.titleText, dialog.bodyText, dialog.buttonText[0] }.Select(t => t.Text));
		Assert.True(DialogManager.i.Visible);
		Assert.True(GameCamera.i.inputBlocker.enabled);
		TapButton(dialog, "Button 1");
		Assert.True(dialog.Visible);
		// With no event set, a tap only logs and leaves the dialog open.
		Assert.Contains("No event setup for button: Button 1", Engine.Log);

		// The button now sends "Close" to the dialog's own object.
		dialog.SetEvent("Button 1", dialog.gameObject, "Close");
		TapButton(dialog, "Button 1");
		Assert.False(dialog.Visible);
		Assert.False(DialogManager.i.Visible);
		Assert.False(GameCamera.i.inputBlocker.enabled);
		Assert.False(dialog.gameObject.activeSelf);
		Assert.Same(DialogManager.i.transform, dialog.transform.parent);

		// The manager reuses the closed dialog rather than making a new one.
		Assert.Same(dialog, DialogManager.i.ShowOneButtonDialog("NO CONNECTION", "TRY AGAIN LATER.", "OKAY"));
		// The Escape key held for a frame acts as the back key.
		Input.SetKey(KeyCode.Escape, true);
		Engine.Frame();
		Assert.False(dialog.Visible);
		Assert.False(DialogManager.i.Visible);
	}
}
