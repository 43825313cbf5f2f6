/*
 * Drives whole arcade rounds through the game's own screens and managers and checks their visible
 * results: the court and difficulty picker, the camera's intro pan, shot flight, scoring with
 * power-ups, wind, and the end screen with the ways out of it. Each test builds its scene with the
 * shared helpers, such as StartRound, Challenge or BuildRound, and then moves time only through
 * Engine frames or RunUntil. Input is given as presses, swipes and taps. The small helpers Fly,
 * Holding and MissOut chain these steps so that a test can read as a sequence of shots.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// An arcade round, from picking the court to the end screen, through the game's own classes.
public class ArcadeTests : GameTest {
	[Fact]
	public void PickACourtAndDifficultyThenStartTheRound() {
		// Starting from saved level 10, a single Previous shows level image 3 as locked, and two
		// Next presses then reach a level that can be played.
		PlayerPrefs.SetInt("CurrentLevel", 10);
		Challenge.Scene();
		ArcadePlayScreen screen = ArcadePlayScreen.i;
		// The play button's normal, pressed and locked looks.
		Texture2D[] looks = { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
		screen.playLevelButton.textures = looks;
		Renderer play = screen.playLevelButton.gameObject.AddComponent<MeshRenderer>();
		Press("Arcade Screen/1 Arcade");

		// The locked look is the third texture (looks[2]), and a playable level shows the normal
		// look (looks[0]); the button's MeshRenderer is added so these can be read back.
		Press(screen, "PreviousLevelPressed");
		Assert.Same(LevelManager.i.levelImages[3], screen.levelIconRenderer.material.mainTexture);
		Assert.True(screen.lockIconRenderer.enabled);
		Assert.False(screen.playLevelButton.AcceptsInput);
		Assert.Same(looks[2], play.material.mainTexture);
		Press(screen, "NextLevelPressed");
		Press(screen, "NextLevelPressed");
		Assert.False(screen.lockIconRenderer.enabled);
		Assert.True(screen.playLevelButton.AcceptsInput);
		Assert.Same(looks[0], play.material.mainTexture);
		// Difficulty wraps around: two Next presses from the start land on EASY, and one Previous
		// press from there gives HARD, which is saved as 2.
		Press(screen, "NextDifficultyPressed");
		Press(screen, "NextDifficultyPressed");
		Assert.Equal("EASY", screen.levelDifficultyText.Text);
		Press(screen, "PreviousDifficultyPressed");
		Assert.Equal("HARD", screen.levelDifficultyText.Text);
		// Play opens the store on its way to the game; the store's Continue hands the round to the title.
		screen.playLevelButton.ForceClick();
		Assert.Equal(1, PlayerPrefs.GetInt("LevelScene"));
		Assert.Equal(2, PlayerPrefs.GetInt("GameDifficulty"));
		Assert.False(screen.Visible);
		Assert.True(StoreScreen.i.Visible);
		Assert.Equal("PLAY", StoreScreen.i.continueButtonText.Text);
		StoreScreen.i.continueButton.GetComponent<UIButton>().ForceClick();

		// The round then loads on the court for LevelScene 1 at Hard difficulty, with the clock at
		// 30 and three misses allowed.
		Assert.True(RunUntil(() => CourtManager.i.GameOn, 15f));
		Assert.Equal("Court (Brooklyn Night)", Court.current.name);
		Assert.Equal(GameDifficulty.Hard, GameManager.i.GameDifficulty);
		Player player = PlayerManager.i.MainPlayer;
		Assert.NotNull(player.HoldingBall);
		Assert.Equal(20f, player.transform.position.x);
		Assert.Equal(30f, CourtManager.i.GameClock);
		Assert.True(CourtManager.i.GameClockActive);
		Assert.Equal(3, GameManager.i.MissesLeft);
	}

	// A tap during the camera's intro pan skips it, and the camera no longer counts as panning.
	[Fact]
	public void ATapSkipsTheIntroPan() {
		BuildRound();
		PlayerPrefs.SetInt("GameType", (int)GameType.Arcade);
		GameManager.i.Launch();
		Assert.True(RunUntil(() => GameCamera.i.panningForNewGame, 5f));
		// One second into the pan, the button is held for one frame only; a press counts as down
		// just in the frame after it is made, so the release makes a single tap.
		Engine.Run(1f);
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Input.SetMouseButton(0, false);

		Assert.True(RunUntil(() => CourtManager.i.GameOn, 5f));
		Assert.False(GameCamera.i.panningForNewGame || GameCamera.panning);
	}

	// Swipes a shot (dx pixels sideways) and follows the ball: its closest pass to the basket's target and its height when the
	// shot is decided.
	static (float closest, float decidedAt) Fly(float dx) {
		Player player = PlayerManager.i.MainPlayer;
		Assert.True(RunUntil(() => player.CanShoot(), 10f));
		Ball ball = player.HoldingBall;
		// The vertical swipe distance is PowerUI's TargetPos taken as a fraction (divided by 1.9)
		// of the screen height; with the default 720-pixel screen, a TargetPos of 1 means about
		// 379 pixels.
		Swipe(dx, PowerUI.i.TargetPos / 1.9f * Screen.height);
		Assert.Equal(PlayerAnimator.State.Shooting, player.State);
		float closest = float.MaxValue;
		// The loop keeps stepping until both the player and the ball stop shooting, so that
		// closest holds the smallest distance to the target seen in any frame.
		while (player.IsShootingBall() || ball.IsShooting()) {
			Engine.Frame();
			closest = Mathf.Min(closest, Vector3.Distance(ball.transform.position, BasketTarget));
		}
		return (closest, ball.transform.position.y);
	}

	[Fact]
	public void AnUpwardSwipeShootsThroughTheRimAndASidewaysOneMisses() {
		StartRound();
		Player player = PlayerManager.i.MainPlayer;

		var made = Fly(0f);
		Assert.True(made.closest < 0.5f);
		Assert.Equal(150, CourtManager.i.OurScore());
		Assert.Equal(1, player.ShotsMade);

		var missed = Fly(300f);
		Assert.True(missed.closest > 2f);
		// A miss is decided between 2 and 2.5 units below the target's height.
		Assert.InRange(missed.decidedAt, BasketTarget.y - 2.5f, BasketTarget.y - 2f);
		Assert.Equal(150, CourtManager.i.OurScore());
		Assert.Equal(1, player.ShotsMissed);
		Assert.Equal(2, GameManager.i.MissesLeft);
	}

	// Lets any offer drawn after the last score show, then sets what the power-up UI holds for the next shot.
	static void Holding(params PowerUpType[] powerups) {
		Engine.Run(1.2f);
		PowerupUI.i.CurrentPowerups.Clear();
		PowerupUI.i.CurrentPowerups.AddRange(powerups);
	}

	[Fact]
	public void ShotsScoreTheEquippedBallTimesThePowerupsPlusCleanAndStreakBonuses() {
		PlayerPrefs.SetInt("SelectedBallID", 1501);
		StartRound();
		Player player = PlayerManager.i.MainPlayer;

		Shoot(0f);
		// Ball 1501 is worth 250, and a made shot adds a bonus of 50 on top.
		Assert.Equal(250 + 50, CourtManager.i.OurScore());
		Assert.Equal(0.15f * 1.5f, player.DunkPower, 4);
		Holding(PowerUpType.Multiplier2X, PowerUpType.Multiplier4X);
		Shoot(0f);
		// Holding 2X and 4X multiplies the ball's 250 by 8: the score goes from 300 to 300 + 2000
		// + 50 = 2350.
		Assert.Equal(300 + 250 * 8 + 50, CourtManager.i.OurScore());
		Holding(PowerUpType.DunkPower);
		Shoot(0f);
		// The first two shots add 0.225 each (0.15 * 1.5), and the DunkPower power-up adds 0.45
		// more.
		Assert.Equal(0.225f * 2 + 0.45f, player.DunkPower, 4);
		Holding(PowerUpType.ExtraTime);
		Shoot(0f);
		Assert.Equal(35f, CourtManager.i.GameClock);
		// ExtraTime adds 5 seconds to the 30-second clock, while the shot still scores its plain
		// 300 (from 2350 to 2650, then to 2950).
		Assert.Equal(2650 + 300, CourtManager.i.OurScore());
		Holding();
		Shoot(0f);
		Assert.Equal(5, player.ShotsInARow);
		// The fifth shot in a row doubles its 300, so the score goes from 2950 to 3550; the missed
		// shot that follows adds nothing and resets the streak.
		Assert.Equal(2950 + (250 + 50) * 2, CourtManager.i.OurScore());
		Holding();
		Shoot(300f);
		Assert.Equal(0, player.ShotsInARow);
		Assert.Equal(3550, CourtManager.i.OurScore());
	}

	[Fact]
	public void AScoreOffersAPowerupFromTheArcadeTableThatAMissHidesAndTheNextShotUses() {
		StartRound();
		// Replacing the arcade table with a single entry makes the offered power-up certain.
		PowerupManager.i.arcadePowerups = new[] { new PowerUp(PowerUpType.Multiplier4X, 100) }.ToList();
		PowerupUI offer = PowerupUI.i;
		Renderer icon = offer.mainTransform.GetComponent<Renderer>();

		Shoot(0f);
		Assert.True(RunUntil(() => icon.enabled, 2f));
		Assert.Equal(new[] { PowerUpType.Multiplier4X }, offer.CurrentPowerups);
		Shoot(300f);
		Engine.Run(1f);
		Assert.Empty(offer.CurrentPowerups);
		Assert.False(icon.enabled);
		Shoot(0f);
		Assert.True(RunUntil(() => icon.enabled, 2f));
		Shoot(0f);
		// The score is the first shot's 150, then the miss adds 0, then 150 for the shot that
		// brings the offer back, then 100 * 4 + 50 for the shot that uses the 4X.
		Assert.Equal(150 + 150 + 100 * 4 + 50, CourtManager.i.OurScore());
	}

	[Fact]
	public void HardArcadeBlowsASidewaysWindThatTheUIShowsAndThatPushesTheShot() {
		StartRound(GameDifficulty.Hard);
		Player player = PlayerManager.i.MainPlayer;
		Vector3 wind = WindForce.i.ForceVec;
		Vector3 toRim = (player.TargetBasket.RimCenterPosition() - player.transform.position).NoY().normalized;

		// The wind's strength is at most 10 display units of 0.058 each, and the UI prints the
		// strength in those units to two decimals.
		Assert.InRange(wind.magnitude, 0.01f, 10f * 0.058f);
		// The wind blows across the line to the rim, never along it.
		Assert.Equal(0f, Vector3.Dot(wind, toRim), 4);
		Assert.Equal((wind.magnitude / 0.058f).ToString("0.00"), WindUI.i.textMesh.Text);
		Ball ball = player.HoldingBall;
		Swipe(0f, PowerUI.i.TargetPos / 1.9f * Screen.height);
		Assert.True(RunUntil(() => ball.IsShooting(), 1f));
		float sideways = Vector3.Dot(ball.GetComponent<Rigidbody>().velocity, wind.normalized);
		Engine.Run(1f);
		// Over one second of flight, the ball's velocity along the wind grows by the wind's
		// magnitude, so the force works as a constant acceleration.
		Assert.Equal(wind.magnitude, Vector3.Dot(ball.GetComponent<Rigidbody>().velocity, wind.normalized) - sideways, 2);
	}

	// Misses until the round is over and the end screen shows.
	static void MissOut() {
		while (GameManager.i.MissesLeft > 0) Shoot(300f);
		Assert.True(RunUntil(() => ArcadeEndScreen.i.Visible, 20f));
	}

	[Fact]
	public void ThreeMissesEndTheRoundWithCoinsAndHighScoresOnTheEndScreenWhoseReplayStartsAnother() {
		PlayerPrefs.SetInt("SelectedBallID", 1501);
		PlayerPrefs.SetInt("FacebookAccess", 1);
		// An earlier score of 200 sits in slot 0 of the hard table; the round's 300 takes slot 0
		// and pushes the 200 down to slot 1.
		PlayerPrefs.SetInt("LocalScore-ARCADE_THREE_BALL_HARD0Score", 200);
		PlayerPrefs.SetString("LocalScore-ARCADE_THREE_BALL_HARD0Name", "Earlier");
		StartRound(GameDifficulty.Hard);
		// Answering the pending Facebook login with a user id lets the weekly score be saved when
		// the round ends.
		Facebook.Unity.FB.AnswerLogin("fb-1");
		Court court = Court.current;

		Shoot(0f);
		Assert.Equal(300, CourtManager.i.OurScore());
		MissOut();
		ArcadeEndScreen end = ArcadeEndScreen.i;
		// The arcade clock is set but never counted: three misses end the round.
		Assert.Equal(30f, CourtManager.i.GameClock);
		Assert.Equal("300", end.scoreGroupText.Text);
		Assert.Equal("300", end.highScoreGroupText.Text);
		Assert.Equal("ROOKIE", end.ratingText.Text);
		Assert.Equal("1", end.coinsEarnedText.Text);
		Assert.Equal(501, PlayerPrefs.GetInt("Currency"));
		Assert.Equal(300, PlayerPrefs.GetInt("LocalScore-ARCADE_THREE_BALL_HARD0Score"));
		Assert.Equal(200, PlayerPrefs.GetInt("LocalScore-ARCADE_THREE_BALL_HARD1Score"));
		// Exactly one WeeklyScore is saved, holding the score and difficulty 2.
		Parse.ParseObject weekly = Parse.ParseObject.GetQuery("WeeklyScore").FindAsync().Result.Single();
		Assert.Equal(300, weekly.Get<int>("score"));
		Assert.Equal(2, weekly.Get<int>("difficulty"));

		Press(end, "ReplayPressed");
		Assert.False(end.Visible);
		NextRoundStartsFresh(court);
	}

	// Back and Store switch the title manager on and the game off; the title launches in the locker room and shows its main menu
	// (Back) or opens the store (Store).
	[Theory]
	[InlineData("BackPressed")]
	[InlineData("StorePressed")]
	public void TheEndScreenHandsTheSceneBackToTheTitle(string button) {
		Challenge.Arcade();
		MissOut();
		GameObject title = GameManager.i.titleManager;

		Press(ArcadeEndScreen.i, button);
		bool store = button == "StorePressed";
		// The store path waits for the store to show, and the Back path waits for the arcade
		// menu's settings button.
		Assert.True(RunUntil(() => store ? StoreScreen.i.Visible : ArcadeScreen.i.settingsButton.Visible, 5f));
		Assert.True(title.activeSelf);
		Assert.False(GameManager.i.gameObject.activeSelf);
		Assert.False(ArcadeEndScreen.i.Visible);
		Assert.Equal("Court (Locker Room)", Court.current.name);
		Assert.Equal(store ? MenuState.Store : MenuState.Arcade, TitleManager.i.state);
	}

	// The coins counter beside the end screen leaves the round for the store: the title comes back in its Store state.
	[Fact]
	public void TheCoinsCounterAfterARoundQuitsToTheTitlesStore() {
		Challenge.Arcade();
		MissOut();
		Tap(CoinUI.i.transform.Find("Counter"));

		Assert.True(RunUntil(() => StoreScreen.i.Visible, 5f));
		Assert.Equal(MenuState.Store, TitleManager.i.state);
		Assert.False(GameManager.i.gameObject.activeSelf);
		// The store request is cleared once it has been used, so a later launch of the title
		// returns to its Arcade state.
		Assert.Equal(0, PlayerPrefs.GetInt("ForceStore"));
		TitleManager.i.Launch();
		Assert.True(RunUntil(() => ArcadeScreen.i.settingsButton.Visible, 5f));
		Assert.Equal(MenuState.Arcade, TitleManager.i.state);
	}
}
