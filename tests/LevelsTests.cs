/*
 * Covers challenge levels with the game's own classes. LevelManager reads the stock Levels.csv or
 * a cached copy, and the level map and level screen show the result. Scrollers are driven by drag
 * and fling, and whole levels are played with Shoot and Swipe up to their end screens. Progress
 * lives in PlayerPrefs under a figure's name followed by the level index, so tests seed those keys
 * before building the scene and read them back afterwards. Challenge.Scene builds the menus and
 * Challenge.Play starts a given level. Time advances through Engine.Run, Engine.Frame and RunUntil
 * with a limit.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Challenge levels, from the level table to the end of a level, through the game's own classes.
public class LevelsTests : GameTest {
	static string Shown(LevelButton b) {
		// Empty header or limit texts still add their separating spaces, which is why a header
		// reads "Level Header 0:   ".
		return b.name + ": " + b.headerText.Text + " " + b.limitText.Text + " " + b.scoreText.Text;
	}

	[Fact]
	public void TheStockTableLoadsWithTheSavedProgressACachedTableReplacesItAndACachedTableWithNoLevelLoadsNone() {
		// A saved CurrentLevel of 12 lies past the ten stock levels. It reads back as 10 with the
		// stock table and as 1 with a one-row table. With no levels at all it stays at 12.
		PlayerPrefs.SetInt("CurrentLevel", 12);
		PlayerPrefs.SetInt("StarsEarned1", 1);
		LevelManager levels = Make<LevelManager>("Level Manager");
		Engine.Run(0.1f);
		// Each entry is LimitsMiniDisplay then MiniDisplay. Extra objectives follow " / ", and
		// thousands take a comma, as in "1,500".
		Assert.Equal(new[] { "10 shots 300 pts", "5 shots 450 pts", "20s 300 pts / 3 streak", "45s 600 pts / 3 p shots", "3 misses 600 pts / 1 dunk",
			"40s 600 pts", "8 shots 900 pts / 1 p dunk", "2 misses 900 pts / 4 streak", "60s 1,500 pts / 5 streak / 2 p shots", "4 shots 300 pts" },
			levels.Levels.Select(l => l.LimitsMiniDisplay() + " " + l.MiniDisplay()));
		Level windy = levels.Levels[7];
		Assert.Equal(new[] { "Venice Beach", "Brooklyn" }, levels.Levels.Select(l => l.levelScene).Distinct());
		// Only levels 5 (0.5) and 7 (1.0) have wind; level 7 is the one inspected in detail.
		Assert.Equal(new[] { 0f, 0f, 0f, 0f, 0f, 0.5f, 0f, 1f, 0f, 0f }, levels.Levels.Select(l => l.windStrength));
		Assert.Equal(new[] { "None 60", "Multiplier4X 20", "Multiplier6X 20" }, windy.powerUps.Select(p => p.powerUp + " " + p.percent));
		Assert.Equal("Base Spots (Harder)", windy.shootingSpotsName);
		Assert.Equal(new[] { 10, 20, 35, 2 }, new[] { windy.oneStarCoins, windy.twoStarCoins, windy.threeStarCoins, windy.playOnAmount });
		Assert.Equal("KEEP YOUR STREAK GOING", levels.Levels[2].hint);
		Assert.Equal(10, levels.CurrentLevel);
		Assert.Equal(1, levels.StarsEarned());
		// No network exists here, so the remote table fails with a logged error and the stock file
		// is what loads.
		Assert.Contains("Remote level loading error: Couldn't resolve host name (no network here)", Engine.Log);
		Assert.False(levels.LoadedLevelsRemotely);

		string header = File.ReadLines(Path.Combine(Application.streamingAssetsPath, "Levels.csv")).First() + "\n";
		// The cache keeps the stock header and adds one row. Its court "Stadium" and its
		// "extratime:5" entry, parsed to PowerUpType.ExtraTime, show that the cached copy replaced
		// the stock one.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "Levels.csv"), header + "1,Stadium,-1,-1,3,Base Spots,-1,-1,-1,-1,0,100,200,300,extratime:5,1,2,3,1,HINT\n");
		Restart();
		levels = Make<LevelManager>("Level Manager");
		Engine.Run(0.1f);
		Assert.Equal("Stadium", levels.Levels.Single().levelScene);
		Assert.Equal(PowerUpType.ExtraTime, levels.Levels[0].powerUps.Single().powerUp);
		Assert.Equal(1, levels.CurrentLevel);

		// A header-only cache gives zero levels, which is logged; StarsEarned then reports -1.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "Levels.csv"), header);
		Restart();
		levels = Make<LevelManager>("Level Manager");
		Engine.Run(0.1f);
		Assert.Empty(levels.Levels);
		Assert.Contains("Parsed zero levels, cache file isn't loading!", Engine.Log);
		Assert.Equal(-1, levels.StarsEarned());
		Assert.Equal(12, levels.CurrentLevel);
	}

	[Fact]
	public void TheLevelMapListsTheLevelsUnderTheirCourtsLockedAfterTheCurrentOneAndALevelOpensItsScreen() {
		PlayerPrefs.SetInt("CurrentLevel", 2);
		// Level 0 has 3 stars and 950 points, level 1 has 1 star and 320 points, and level 2 has 4
		// plays with 7 of 10 shots made and a best streak of 2. CurrentLevel 2 leaves level 3 and
		// later locked.
		foreach (var (key, value) in new[] { ("StarsEarned0", 3), ("HighScore0", 950), ("StarsEarned1", 1), ("HighScore1", 320),
			("LevelPlays2", 4), ("TotalShotsTaken2", 10), ("TotalShotsMade2", 7), ("LongestStreak2", 2) }) PlayerPrefs.SetInt(key, value);
		Challenge.Scene();

		Press("Arcade Screen/2 Tournament");
		LevelSelectScreen map = LevelSelectScreen.i;
		Assert.True(map.Visible);
		LevelButton[] buttons = map.screenTransform.GetComponentsInChildren<LevelButton>();
		// The 13 children run header 0, levels 0–4, header 1, levels 5–9 and then More Levels, so
		// indexes 6, 7, 11 and 12 are the second header, the first and last of its levels, and the
		// last button.
		Assert.Equal(13, buttons.Length);
		// Level 0 shows its 950 in place of its 300 target, while level 1's 320 leaves its 450
		// target showing. Level 3, past CurrentLevel, shows "locked".
		Assert.Equal(new[] { "Level Header 0:   ", "Level 0: CHALLENGE 1 10 shots 950 pts", "Level 1: CHALLENGE 2 5 shots 450 pts",
			"Level 2: CHALLENGE 3 20s 300 pts / 3 streak", "Level 3: CHALLENGE 4 45s locked" }, buttons.Take(5).Select(Shown));
		Assert.Equal(new[] { "Level Header 1", "Level 5", "Level 9", "More Levels" }, new[] { 6, 7, 11, 12 }.Select(i => buttons[i].name));
		Assert.Same(LevelManager.i.levelImages[2], buttons[0].backgroundRenderer.material.mainTexture);
		Assert.Same(LevelManager.i.levelImages[0], buttons[6].backgroundRenderer.material.mainTexture);
		// The header and the locked level 3 take no input; levels 0–2 do.
		Assert.Equal(new[] { false, true, true, true, false }, buttons.Take(5).Select(b => b.button.AcceptsInput));
		Assert.Equal(new[] { map.starDoneTex, map.starNotDoneTex, map.starNotDoneTex }, buttons[2].starTransforms.Select(t => t.GetComponent<Renderer>().material.mainTexture));
		Assert.All(buttons[1].starTransforms, t => Assert.Same(map.starDoneTex, t.GetComponent<Renderer>().material.mainTexture));

		// Level 2's screen shows the 300-point target with a 3-shot streak, and limits of 20 s and
		// 2 misses. Its stats read 4 plays, 7/10 made, 7 ÷ 10 = 70% and a best streak of 2.
		map.LevelButton(2).button.ForceClick();
		LevelScreen screen = LevelScreen.i;
		Assert.False(map.Visible);
		Assert.True(screen.Visible);
		Assert.Equal("CHALLENGE 3", screen.levelNumText.Text);
		Assert.Equal("300pts", screen.objectiveStyles.objectiveText11.Text);
		Assert.Equal(("3", screen.shotsInARowMaterial), (screen.objectiveStyles.objectiveText22.Text, screen.objectiveStyles.renderer22.sharedMaterial));
		Assert.Equal(("20s", screen.timeMaterial), (screen.limitStyles.objectiveText11.Text, screen.limitStyles.renderer11.sharedMaterial));
		Assert.Equal(("2", screen.missesMaterial), (screen.limitStyles.objectiveText22.Text, screen.limitStyles.renderer22.sharedMaterial));
		Assert.Equal(new[] { "4", "7/10", "70%", "2 SHOTS" }, Enumerable.Range(1, 4).Select(i =>
			screen.scroller.transform.Find("Moveable Text/Screen 2/Item " + i + " Text").GetComponent<CCText>().Text));
		Assert.All(screen.starTransforms, t => Assert.Same(screen.starNotDoneTex, t.GetComponent<Renderer>().material.mainTexture));
		// The play button appears within half a second of the screen opening.
		Assert.True(RunUntil(() => screen.playLevelButton.Visible, 0.5f));
	}

	// A finger's drag through Input: the list follows it down, and the fling after the release stops at the end of the list's range.
	[Fact]
	public void AFingerDragsTheLevelMapWhichFollowsItAndFlingsNoFurtherThanItsRange() {
		Challenge.Scene();
		Press("Arcade Screen/2 Tournament");
		Transform list = LevelSelectScreen.i.screenTransform;
		Vector3 start = list.localPosition;
		// OnScreen turns the list's world position into screen pixels, so the press lands on the
		// list.
		Input.mousePosition = OnScreen(list.position);
		Input.SetMouseButton(0, true);
		Engine.Frame();
		for (int i = 0; i < 5; i++) {
			// Five 20-pixel steps move the finger 100 px down; the list is checked to stay under
			// it to the pixel.
			Input.mousePosition -= new Vector3(0f, 20f, 0f);
			Engine.Frame();
		}
		Assert.Equal(Input.mousePosition.y, OnScreen(list.position).y, 0);

		Input.SetMouseButton(0, false);
		// After release the fling runs for 2 s and stops exactly at scrollYRange.min below the
		// starting position.
		Engine.Run(2f);
		Assert.Equal(start + new Vector3(0f, LevelSelectScreen.i.uiScroller.scrollYRange.min, 0f), list.localPosition);
	}

	// A panel that rests off its scroller's origin, flung against the end of its range, bounces back off it.
	[Fact]
	public void AFlungPanelRestingOffTheOriginBouncesOffTheEndOfItsRange() {
		BuildRound();
		UIScroller scroller = Make<UIScroller>("Scroller", s => {
			// The panel rests one unit above the scroller origin, with a range of -1 to 0. Flung
			// down at 15, it is moving upwards again a second later, between 0.1 and 0.3.
			s.mainObject = Child(s.transform, "Panel", typeof(BoxCollider));
			s.mainObject.transform.localPosition = Vector3.up;
			s.scrollYRange = new Rangef(-1f, 0f);
			s.springBackVelocity = 2f;
		});
		scroller.Show();
		scroller.SetVelocity(0f, -15f);
		Engine.Run(1f);
		Assert.True(scroller.Velocity.y > 0f);
		Assert.InRange(scroller.mainObject.transform.localPosition.y, 0.1f, 0.3f);
	}

	[Fact]
	public void ALevelPlayedFromItsScreenCountsDownItsShotsAndMeetingItsTargetCompletesItWithStarsCoinsAndTheNextLevelAndCourt() {
		// Level 9 is the last stock level, "4 shots 300 pts", played in Brooklyn. Court 1 stays
		// locked until it is completed.
		PlayerPrefs.SetInt("CurrentLevel", 9);
		Challenge.Scene();
		Assert.False(LevelManager.i.CourtUnlocked(1));

		Challenge.Play(9);
		Assert.Equal(GameType.Challenges, GameManager.i.GameType);
		Assert.Equal("Court (Brooklyn)", Court.current.name);
		Assert.Equal(("Shots", "4"), (LimitsUI.i.backgroundRenderer.sharedMaterial.name, LimitsUI.i.amountTextMesh.Text));
		Assert.Equal("4", ShotUI.i.textMesh.Text);
		// Each make scores 150. Three makes reach 450, above the 300 target, so the level is
		// already complete with one shot left; the fourth shot uses the last ball.
		for (int i = 0; i < 3; i++) Shoot(0f);
		Assert.Equal("1", LimitsUI.i.amountTextMesh.Text);
		Assert.True(LevelManager.i.CompletedLevel);
		Shoot(0f);
		Assert.Equal("0", LimitsUI.i.amountTextMesh.Text);

		Assert.True(RunUntil(() => LevelScreen.i.Visible, 30f));
		LevelScreen screen = LevelScreen.i;
		Assert.Contains("Game Over OutOfBalls", Engine.Log);
		// Four makes give 4 × 150 = 600, twice the target. The save records three stars, 4 of 4
		// shots, a streak of 4 and CurrentLevel 10, and court 1 unlocks.
		Assert.Equal(600, CourtManager.i.OurScore());
		Assert.Equal(new[] { 10, 600, 3, 1, 4, 4, 4 }, new[] { "CurrentLevel", "HighScore9", "StarsEarned9", "LevelPlays9", "TotalShotsTaken9", "TotalShotsMade9", "LongestStreak9" }
			.Select(k => PlayerPrefs.GetInt(k)));
		Assert.True(LevelManager.i.CourtUnlocked(1));
		// The 40 coins earned raise the balance from 500, the balance the failed-level test keeps,
		// to 540.
		Assert.Equal(("COINS EARNED", "40"), (screen.limitsHeaderText.Text, screen.coinsEarnedText.Text));
		Assert.Equal(540, PlayerPrefs.GetInt("Currency"));
		Assert.True(FloatingTrophy.i.Visible);
		Assert.Same(FloatingTrophy.i.trophyTextures[2], FloatingTrophy.i.trophyRenderer.material.mainTexture);
		Assert.True(screen.endGameWinTransform.GetComponent<Renderer>().enabled);
		Assert.Equal("600pts", screen.objectiveStyles.objectiveText11.Text);
		Assert.True(RunUntil(() => screen.starTransforms.All(t => t.GetComponent<Renderer>().material.mainTexture == screen.starDoneTex), 2f));
	}

	[Fact]
	public void AFailedLevelSavesOnlyItsPlayNamesTheObjectiveMissedAndEveryFifthFailureShowsTheHint() {
		// With four earlier plays this is the fifth, so failing it brings up the hint.
		PlayerPrefs.SetInt("CurrentLevel", 2);
		PlayerPrefs.SetInt("LevelPlays2", 4);
		Challenge.Scene();

		Challenge.Play(2);
		ObjectiveUI streak = GameUI.i.objectiveUIs[0];
		Assert.Equal((AltObjectiveType.ShotsInARow, "/ 3"), (streak.Type, streak.targetText.Text));
		Assert.Equal("2", MissesUI.i.textMesh.Text);
		// A make starts the streak at 1. A miss (a swipe offset of 300) uses one of the two
		// misses, and the streak display falls back to 0. The next make brings the score to 2 ×
		// 150 = 300, still without a 3-shot streak.
		Shoot(0f);
		Assert.Equal("1", streak.textMesh.Text);
		Shoot(300f);
		Assert.Equal("1", MissesUI.i.textMesh.Text);
		Assert.True(RunUntil(() => streak.textMesh.Text == "0", 0.1f));
		Shoot(0f);
		Assert.Equal(300, CourtManager.i.OurScore());
		Assert.Equal("Time", LimitsUI.i.backgroundRenderer.sharedMaterial.name);
		// The pattern accepts 0s to 19s, so the 20 s clock has started counting down.
		Assert.Matches("^1?[0-9]s$", LimitsUI.i.amountTextMesh.Text);

		Assert.True(RunUntil(() => HintUI.i.Visible, 30f));
		Assert.Contains("Game Over GameClockExpired", Engine.Log);
		Assert.Equal("NOT ENOUGH SHOTS IN A ROW", LevelFailedUI.i.bodyText.Text);
		Assert.Equal("KEEP YOUR STREAK GOING", HintUI.i.tipText.Text);
		Assert.False(LevelScreen.i.Visible);
		Press(HintUI.i, "ContinuePressed");
		Assert.True(RunUntil(() => LevelScreen.i.Visible, 1f));
		Assert.True(LevelScreen.i.endGameLoseTransform.GetComponent<Renderer>().enabled);
		Assert.Equal("LIMITS", LevelScreen.i.limitsHeaderText.Text);
		// Only the play is saved: plays go from 4 to 5, with 3 shots taken, 2 made and a streak of
		// 1. CurrentLevel stays at 2 and no high score or stars are written.
		Assert.Equal(new[] { 2, 5, 3, 2, 1 }, new[] { "CurrentLevel", "LevelPlays2", "TotalShotsTaken2", "TotalShotsMade2", "LongestStreak2" }.Select(k => PlayerPrefs.GetInt(k)));
		Assert.False(PlayerPrefs.HasKey("HighScore2") || PlayerPrefs.HasKey("StarsEarned2"));
		// No coins are paid, so the balance stays at 500.
		Assert.Equal(500, CurrencyManager.i.Amount);
		Assert.False(FloatingTrophy.i.Visible);
	}

	// A bonus of shots picked up while shots are left adds to them, in the game and on the limits display.
	[Fact]
	public void ABonusMidLevelAddsToTheShotsLeft() {
		Dunk.StartChallenge("-1,2,1");
		CourtManager.i.AddShots(2);
		// The two added shots show at once in both GameManager.BallsLeft and the limits text.
		Assert.Equal((4, "4"), (GameManager.i.BallsLeft, LimitsUI.i.amountTextMesh.Text));
	}

	// A bonus of shots or misses (CourtManager.AddShots, AddMisses) that lands after the level's end has begun (the last ball
	// released, or the last miss made) gives the player another ball after a countdown; the level ends when that ball is out too.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ABonusAfterTheLastShotExtendsTheLevel(bool misses) {
		Dunk.StartChallenge("-1,2,1");
		Player player = PlayerManager.i.MainPlayer;
		// The first make is followed by a wait until the player can shoot again. The second swipe,
		// at the power bar's target scaled to screen height, is the last ball, or the last miss
		// when offset by 300.
		Shoot(0f);
		Assert.True(RunUntil(() => player.CanShoot(), 10f));
		Swipe(misses ? 300f : 0f, PowerUI.i.TargetPos / 1.9f * Screen.height);
		// The end has begun when the misses run out, or when the camera follows the last ball;
		// either way GameOn is already false.
		Assert.True(RunUntil(() => misses ? GameManager.i.MissesLeft == 0 : GameCamera.i.CameraState == GameCamera.State.FollowingBall, 10f));
		Assert.False(CourtManager.i.GameOn);
		// The bonus restores exactly one ball or miss. After the countdown GameOn returns, and the
		// level ends only when that ball is out.
		if (misses) CourtManager.i.AddMisses(1); else CourtManager.i.AddShots(1);
		Assert.Equal(1, misses ? GameManager.i.MissesLeft : GameManager.i.BallsLeft);

		Assert.True(RunUntil(() => CourtManager.i.GameOn, 10f));
		Shoot(0f);
		Assert.True(RunUntil(() => LevelScreen.i.Visible, 30f));
		Assert.Contains("Game Over OutOfBalls", Engine.Log);
	}
}
