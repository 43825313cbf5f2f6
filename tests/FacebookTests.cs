/*
 * Exercises the Facebook login and the Parse cloud store through ParseUserManager: asking for
 * access, uploading or merging level progress, weekly arcade scores, and friends' progress on the
 * level map and score strip. FB.AnswerLogin and FB.AnswerAPI answer requests the game has already
 * made. Cloud reads back what Parse holds under a Facebook id. Played writes this device's
 * per-level PlayerPrefs, and Progress builds a cloud record in the column layout
 * LevelManager.GetLevelData uses. Together they set up the two sides a merge compares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Parse;
using UnityEngine;
using Xunit;

public class FacebookTests : GameTest {
	const string Me = "/me?fields=id,name,friends";
	/// <summary>
	/// Columns and Keys are parallel arrays. Index k names the same figure as a cloud column and as
	/// a PlayerPrefs key prefix that takes the level number, as in "HighScore1".
	/// </summary>
	static readonly string[] Columns = { "HighScores", "StarsEarned", "LevelPlays", "TotalShotsTaken", "TotalShotsMade", "LongestStreaks" };
	static readonly string[] Keys = { "HighScore", "StarsEarned", "LevelPlays", "TotalShotsTaken", "TotalShotsMade", "LongestStreak" };

	// Level progress as LevelManager.GetLevelData lists it; a missing column repeats the last one given.
	static Dictionary<string, List<int>> Progress(params int[][] columns) {
		// With fewer than six arrays, every column from the last given one onwards repeats it. For
		// example, Progress(new[] { 250 }) gives all six columns the list [250].
		return Enumerable.Range(0, 6).ToDictionary(i => Columns[i], i => columns[Math.Min(i, columns.Length - 1)].ToList());
	}

	static Dictionary<string, List<int>> Cloud(string id) {
		// SingleOrDefault gives null when no PlayerData row has this facebookId, and throws if
		// there are several.
		ParseObject data = ParseObject.GetQuery("PlayerData").WhereEqualTo("facebookId", id).FindAsync().Result.SingleOrDefault();
		return data == null ? null : data.Get<Dictionary<string, List<int>>>("levelData");
	}

	// This device's progress: the level reached and the six figures of each level below it.
	static void Played(int currentLevel, params int[][] levels) {
		PlayerPrefs.SetInt("CurrentLevel", currentLevel);
		for (int l = 0; l < levels.Length; l++)
			for (int k = 0; k < 6; k++) PlayerPrefs.SetInt(Keys[k] + l, levels[l][k]);
	}

	[Fact]
	public void FacebookButtonLogsInWhenThePlayerAgreesAndSavesProgressAndTheWeeksBest() {
		Scores.Ui();
		ParseUserManager parse = Make<ParseUserManager>("Parse User Manager");
		Played(2, new[] { 150, 1, 3, 20, 10, 4 }, new[] { 250, 2, 1, 9, 7, 5 });
		Scores.Levels(3);
		GameObject title = new GameObject("Title UI", typeof(TitleUIActionManager));
		UIButton facebook = Button(title.transform, "Facebook Button", title, "FacebookPressed");
		Engine.Run(0.1f);

		// The first click asks the player. A null login answer leaves them logged out, while the
		// manager still records that access was asked for and given.
		facebook.ForceClick();
		Engine.Run(1f);
		Assert.False(parse.LoggedIn);
		FB.AnswerLogin(null);
		Assert.False(parse.LoggedIn);
		Assert.True(parse.HasAskedUserForAccess && parse.UserHasGivenAccess);

		facebook.ForceClick();
		FB.AnswerLogin("1001");
		Engine.Run(0.1f);
		Assert.True(parse.LoggedIn);
		Assert.Equal("1001", parse.FacebookID);
		// Nothing in the cloud for this player yet: this device's progress goes up.
		Assert.Equal(new[] { 150, 250 }, Cloud("1001")["HighScores"]);
		Assert.Equal(new[] { 5 }, Cloud("1001")["LongestStreaks"].Skip(1));

		FB.AnswerAPI(Me, "{\"id\":\"1001\",\"name\":\"Pat\"}", null);
		// Two scores for one player and level leave only the better, 900, in the week's list,
		// under the name from the /me answer.
		parse.SaveArcadeScore(parse.FacebookID, 2, 900);
		parse.SaveArcadeScore(parse.FacebookID, 2, 500);
		Engine.Run(0.1f);
		parse.QueryTopWeeklyScores(2, true);
		Engine.Run(0.1f);
		Assert.Equal(new[] { "Pat 900" }, parse.TopWeeklyScorersDict[2].Select(s => s.name + " " + s.score));
	}

	[Fact]
	public void CloudProgressMergesByTheHigherFigureAndLetsTheTutorialBeSkipped() {
		PlayerPrefs.SetInt("FacebookAccess", 1);
		Played(1, new[] { 250, 2, 5, 40, 20, 6 });
		ParseUserManager parse = Make<ParseUserManager>("Parse User Manager");
		// The merge keeps the higher figure for each level. Level 0, device 250,2,5,40,20,6
		// against cloud 200,3,2,50,10,8, becomes 250,3,5,50,20,8. Level 1 exists only in the
		// cloud, so it comes over as 300,1,4,30,12,3 and the current level rises from 1 to 2.
		parse.SaveUserData("1001", Progress(new[] { 200, 300 }, new[] { 3, 1 }, new[] { 2, 4 }, new[] { 50, 30 }, new[] { 10, 12 }, new[] { 8, 3 }));
		LevelManager levels = Scores.Levels(3);
		Tutorial tutorial = Make<Tutorial>("Tutorial", t => {
			t.dialogTransforms = new Transform[0];
			t.tutorialHand = new GameObject("Hand", typeof(MeshRenderer)).transform;
		});
		// The tutorial starts uncompleted; the login's merge alone marks it done and saves
		// CompletedTutorial.
		Assert.False(tutorial.HasCompleted);

		FB.AnswerLogin("1001");
		Engine.Run(0.1f);

		Level[] l = levels.Levels;
		Assert.Equal(new[] { 250, 3, 5, 50, 20, 8 }, new[] { l[0].highScore, l[0].starsEarned, l[0].plays, l[0].totalShotsTaken, l[0].totalShotsMade, l[0].longestStreak });
		Assert.Equal(new[] { 300, 1, 4, 30, 12, 3 }, new[] { l[1].highScore, l[1].starsEarned, l[1].plays, l[1].totalShotsTaken, l[1].totalShotsMade, l[1].longestStreak });
		Assert.Equal(2, levels.CurrentLevel);
		Assert.Equal(new[] { 2, 300, 8 }, new[] { PlayerPrefs.GetInt("CurrentLevel"), PlayerPrefs.GetInt("HighScore1"), PlayerPrefs.GetInt("LongestStreak0") });
		Assert.True(tutorial.HasCompleted);
		Assert.Equal(1, PlayerPrefs.GetInt("CompletedTutorial"));
	}

	[Fact]
	public void FriendsWhoPlayShowOnTheLevelMapAndInALevelsScores() {
		Scores.Ui();
		Played(1, new[] { 250, 2, 5, 40, 20, 6 });
		ParseUserManager parse = Make<ParseUserManager>("Parse User Manager");
		// The friend rows differ in length: 2002 has two levels, 3003 has one and 4004 has no row.
		// GetFriendLevel later reads 2, 1 and -1 for them.
		parse.SaveUserData("1001", Progress(new[] { 250 }));
		parse.SaveUserData("2002", Progress(new[] { 300, 120 }));
		parse.SaveUserData("3003", Progress(new[] { 100 }));
		Scores.Levels(3);
		LevelSelectScreen map = Scores.LevelMap();
		LevelHighScoreUI strip = Scores.LevelScores();
		Engine.Run(0.1f);

		parse.LoginUser();
		FB.AnswerLogin("1001");
		Texture2D me = new Texture2D(1, 1), ann = new Texture2D(1, 1);
		// Only our picture and Ann's are answered; Bob's request is left open.
		FB.AnswerAPI("/me/picture?type=square", null, me);
		FB.AnswerAPI(Me, "{\"id\":\"1001\",\"name\":\"Pat\",\"friends\":{\"data\":[{\"id\":\"2002\",\"name\":\"Ann\"},{\"id\":\"3003\",\"name\":\"Bob\"},{\"id\":\"4004\",\"name\":\"Cy\"}]}}", null);
		FB.AnswerAPI("/2002/picture?type=square", null, ann);
		Engine.Run(0.1f);
		Assert.Equal(new[] { 2, 1, -1 }, new[] { "2002", "3003", "4004" }.Select(parse.GetFriendLevel));

		map.Show(-1, false, false);
		Engine.Run(1f);
		Vector3 offset = map.IconOffset;
		// Friend icons sit on the other side of a level button from ours, with the x of the
		// player's icon offset negated.
		Vector3 friendOffset = new Vector3(-offset.x, offset.y, offset.z);
		LevelSelectPlayerIcon[] friends = UnityEngine.Object.FindObjectsOfType<LevelSelectPlayerIcon>().Where(i => i != PlayerIconManager.i.playerIcon).ToArray();
		LevelSelectPlayerIcon[] shown = friends.Where(i => i.rend.enabled).ToArray();
		// One icon is made per friend, including Cy, who has no progress. Only Ann's, at level 2's
		// button, and Bob's, at level 1's, are shown.
		Assert.Equal(3, friends.Length);
		Assert.Equal(new[] { map.LevelButtonPosition(2) + friendOffset, map.LevelButtonPosition(1) + friendOffset }, shown.Select(i => i.transform.position).OrderBy(p => -p.y));
		Assert.Same(ann, shown.Single(i => i.transform.position == map.LevelButtonPosition(2) + friendOffset).rend.material.mainTexture);
		// Our own icon stands at level 1's button, matching CurrentLevel 1, and wears the /me
		// picture.
		Assert.Equal(map.LevelButtonPosition(1) + offset, PlayerIconManager.i.playerIcon.transform.position);
		Assert.Same(me, PlayerIconManager.i.playerIcon.rend.material.mainTexture);

		strip.Show(0);
		Transform[] slots = Enumerable.Range(0, 4).Select(i => strip.transform.Find("Player " + i)).ToArray();
		// Level 0's strip orders players by score, high to low: Ann 300, Pat 250, Bob 100. The
		// fourth slot is hidden. Friends' rows use facebookBackground and our own row the normal
		// one.
		Assert.Equal(new[] { "300", "250", "100" }, slots.Take(3).Select(s => s.Find("Score Text").GetComponent<CCText>().Text));
		Assert.False(slots[3].gameObject.activeSelf);
		Assert.Same(ann, slots[0].Find("Icon").GetComponent<Renderer>().material.mainTexture);
		Assert.Equal(new[] { strip.facebookBackground, strip.normalBackground, strip.facebookBackground }, slots.Take(3).Select(s => s.Find("background").GetComponent<Renderer>().material.mainTexture));
		// The strip scrolls the last score to where the first one stands.
		Assert.Equal(slots[0].localPosition.x - slots[2].localPosition.x - 0.1f, strip.scroller.scrollXRange.min, 4);
	}
}
