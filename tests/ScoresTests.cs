/*
 * Tests the score features: the local high-score table kept in PlayerPrefs, the leaderboard panel
 * that switches between local and this week's cloud scores, and Play Games reporting of scores,
 * achievements and friends' scores. Each test builds its managers through the Scores helpers,
 * feeds in scores or fake service callbacks, and runs frames with Engine.Run or Engine.Frame
 * before asserting. Board and Rows turn a board or the panel's visible rows into "name score"
 * strings, so a whole table is checked in one assertion. Weekly writes cloud rows directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Parse;
using Prime31;
using UnityEngine;
using Xunit;

public class ScoresTests : GameTest {
	const string Easy = "ARCADE_THREE_BALL_EASY", Medium = "ARCADE_THREE_BALL_MEDIUM";

	/// <summary>
	/// Reads through the singleton i, so after Restart it sees the board of the newly started
	/// manager.
	/// </summary>
	static string[] Board(string board) {
		return LocalHighScoreManager.i.LocalScoresDict[board].Select(s => s.name + " " + s.score).ToArray();
	}

	[Fact]
	public void LocalScoresKeepTheTopSixPerBoardAndComeBackOnTheNextStart() {
		LocalHighScoreManager local = Scores.Local();
		// Six scores fill the board, and 600, the last one, is also the best so far, so it counts
		// as a high score.
		foreach (int score in new[] { 300, 100, 500, 200, 400, 600 }) local.ReportScore("Pat", score, "", Easy);
		Assert.True(local.LastScoreWasHighScore());
		local.ReportScore("Low", 50, "", Easy);
		Assert.False(local.LastScoreWasHighScore());
		// 700 enters at the top and pushes out 100, the sixth row, as the restored board later
		// shows.
		local.ReportScore("Top", 700, "", Easy);
		Assert.True(local.LastScoreWasHighScore());
		// A 400 that ties an existing row is not a high score and adds no second 400 row.
		local.ReportScore("Tie", 400, "", Easy);
		Assert.False(local.LastScoreWasHighScore());

		Assert.Equal(700, local.GetScore(Easy));
		// 700 equals the best on the board and counts while 699 does not, so ScoreIsHighScore
		// compares against the top row, not the sixth.
		Assert.True(local.ScoreIsHighScore(700, Easy));
		Assert.False(local.ScoreIsHighScore(699, Easy));
		Assert.Equal(0, local.GetScore(Medium));
		// Rows persist under keys built from the board name, the slot index and Name or Score:
		// slot 0 holds the best and slot 5 the lowest kept, 200.
		Assert.Equal("Top", PlayerPrefs.GetString("LocalScore-" + Easy + "0Name"));
		Assert.Equal(200, PlayerPrefs.GetInt("LocalScore-" + Easy + "5Score"));
		// The rename must persist too: after the restart both the 700 row and the default name
		// read Ace.
		local.UpdateScoreName("Ace", 700, Easy);

		Restart();
		Scores.Local();
		Assert.Equal(new[] { "Ace 700", "Pat 600", "Pat 500", "Pat 400", "Pat 300", "Pat 200" }, Board(Easy));
		Assert.Empty(Board(Medium));
		Assert.Equal("Ace", LocalHighScoreManager.i.defaultName);
		Assert.Equal("Ace", LocalHighScoreManager.i.GetScoreName(Easy));
	}

	// A player's best of a week at a difficulty, as the cloud holds it (weeks as ParseUserManager counts them).
	static void Weekly(string name, int difficulty, int score, int weeksAgo) {
		// Each week back subtracts seven days, so the row falls in an earlier ISO week.
		DateTime day = DateTime.UtcNow.AddDays(-7 * weeksAgo);
		ParseObject o = new ParseObject("WeeklyScore");
		o["facebookId"] = name; o["name"] = name; o["difficulty"] = difficulty; o["score"] = score;
		// The key is the ISO year times 100 plus the ISO week, so week 5 of year Y gives Y*100+5
		// and keys sort by time.
		o["week"] = ISOWeek.GetYear(day) * 100 + ISOWeek.GetWeekOfYear(day);
		o.SaveAsync();
	}

	static string[] Rows(LeaderboardUI panel) {
		return panel.scoreItems.Where(r => r.name.GetComponent<Renderer>().enabled).Select(r => r.name.Text + " " + r.score.Text).ToArray();
	}

	[Fact]
	public void PanelShowsLocalScoresAndSwitchesToThisWeeksScoresAndBack() {
		Scores.Ui();
		LocalHighScoreManager local = Scores.Local();
		Scores.PlayGames();
		Make<ParseUserManager>("Parse User Manager");
		LeaderboardUI panel = Scores.Panel();
		local.ReportScore("Ann", 900, "a", Medium);
		local.ReportScore("Bob", 400, "b", Medium);
		// Show(1) asks for difficulty 1, so Eve at difficulty 0 and Old from last week must stay
		// out of the weekly view.
		Weekly("Cat", 1, 800, 0); Weekly("Dan", 1, 600, 0); Weekly("Eve", 0, 990, 0); Weekly("Old", 1, 999, 1);
		Engine.Run(0.1f);

		panel.Show(1);
		Assert.Equal("LOCAL SCORES", panel.headerText.Text);
		Assert.Equal(new[] { "Ann 900", "Bob 400" }, Rows(panel));
		// Bob, the name reported last, gets playerColor, while Ann's row stays white.
		Assert.Equal(panel.playerColor, panel.scoreItems[1].name.GetComponent<Renderer>().material.color);
		Assert.Equal(Color.white, panel.scoreItems[0].name.GetComponent<Renderer>().material.color);
		Assert.False(panel.noScoresText.GetComponent<Renderer>().enabled);

		panel.previousButton.ForceClick();
		Engine.Run(0.1f);
		Assert.Equal("TOP WEEKLY SCORES", panel.headerText.Text);
		Assert.Equal(new[] { "Cat 800", "Dan 600" }, Rows(panel));
		Assert.True(panel.connectToFacebookText.GetComponent<Renderer>().enabled);

		// Going back to local needs no frames: header and rows match right after the click.
		panel.nextButton.ForceClick();
		Assert.Equal("LOCAL SCORES", panel.headerText.Text);
		Assert.Equal(new[] { "Ann 900", "Bob 400" }, Rows(panel));
	}

	[Fact]
	public void SignedInToPlayGamesTheScoreAndEachCompletedAchievementAreSentOnce() {
		Scores.PlayGames();
		PlayGameServices.signedInPlayer = new GPGPlayerInfo { name = "Pat", playerId = "p1" };

		LeaderboardManager.i.ReportScore(700, Easy);
		// Partial progress is only stored locally, as the string 50, and unlocks nothing.
		AchievementManager.ReportAchievement("UNLOCK_BROOKLYN_COURT", 50f);
		Assert.Empty(PlayGameServices.unlockedAchievements);
		Assert.Equal("50", PlayerPrefs.GetString("Achievement-UNLOCK_BROOKLYN_COURT"));
		AchievementManager.ReportAchievement("UNLOCK_BROOKLYN_COURT", 100f);
		// A repeated 100 must not unlock again, so the expected list holds this achievement once.
		AchievementManager.ReportAchievement("UNLOCK_BROOKLYN_COURT", 100f);
		AchievementManager.ReportAchievement("BUY_HOODIE", 100f);

		Assert.Equal(new[] { new KeyValuePair<string, long>("id-" + Easy, 700) }, PlayGameServices.submittedScores);
		Assert.Equal(new[] { "id-UNLOCK_BROOKLYN_COURT", "id-BUY_HOODIE" }, PlayGameServices.unlockedAchievements);
		Assert.True(AchievementManager.i.GetAchievement("UNLOCK_BROOKLYN_COURT").completed);
		Assert.Equal(1, PlayerPrefs.GetInt("UNLOCK_BROOKLYN_COURT"));
	}

	static GPGScore Friend(string playerId, long value) {
		return new GPGScore { leaderboardId = "id-" + Easy, playerId = playerId, displayName = playerId, value = value };
	}

	// Each round of loads is told once every board has answered, with scores, with none, or with an error.
	[Fact]
	public void PlayGamesFriendScoresArriveOnceEachBoardAnswersAndThePlayerKeepsTheLastRow() {
		Scores.PlayGames();
		PlayGameServices.signedInPlayer = new GPGPlayerInfo { name = "Pat", playerId = "p1" };
		PlayServicesHighScoreManager scores = PlayServicesHighScoreManager.i;
		int updates = 0;
		Action updated = () => updates++;
		PlayServicesHighScoreManager.scoresUpdated += updated;
		string[] boards = { "id-" + Easy, "id-" + Medium };

		// Each round asks for both boards, and scoresUpdated is raised only after the second
		// answer, the empty list, arrives.
		scores.UpdateScores(boards);
		Engine.Frame();
		GPGManager.loadScoresSucceededEvent(new List<GPGScore> { Friend("Ann", 500), Friend("Bob", 400), Friend("p1", 100) });
		GPGManager.loadScoresSucceededEvent(new List<GPGScore>());
		Assert.Equal(1, updates);
		// With two rows asked for, the top score fills the first and the signed-in p1 takes the
		// last, so Bob at 400 is dropped although he outranks p1.
		Assert.Equal(new[] { "Ann 500", "p1 100" }, scores.AllScorersAsGlobalScores("id-" + Easy, 2).Select(s => s.alias + " " + s.score));

		// Bob has since beaten Ann; the other board fails to load.
		scores.UpdateScores(boards);
		Engine.Frame();
		GPGManager.loadScoresSucceededEvent(new List<GPGScore> { Friend("Ann", 500), Friend("Bob", 900), Friend("p1", 100) });
		// A failed load still counts as that board's answer, so the second round completes.
		GPGManager.loadScoresFailedEvent("timeout", "");
		PlayServicesHighScoreManager.scoresUpdated -= updated;
		Assert.Equal(2, updates);
		// The new round replaces the old rows and sorts them, putting Bob's 900 first.
		Assert.Equal(new[] { "Bob 900", "Ann 500", "p1 100" }, scores.AllScorersAsGlobalScores("id-" + Easy, 3).Select(s => s.alias + " " + s.score));
	}
}
