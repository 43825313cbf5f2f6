using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Facebook.Unity;
using Parse;

/// <summary>
/// Facebook login and the online copy of the player's progress. A "PlayerData" object per Facebook id
/// holds the six level lists of LevelManager.GetLevelData; a "WeeklyScore" object per player,
/// difficulty and week holds the best arcade score of that week. Friends are the Facebook friends who
/// play, with the progress they saved.
/// </summary>
public class ParseUserManager : SingletonScript<ParseUserManager> {
	public static event Action loggedInEvent;
	public static event Action<string, int, Dictionary<string, List<int>>> loadedPlayerDataEvent;
	public static event Action noLevelDataFoundEvent;
	public static event Action globalWeeklyScoresLoadedEvent;

	public int weeklyScoreCount = 10;
	// Weekly scores are asked for again only once this old, unless forced or after a save.
	public float weeklyScoresRefreshTime = 60f;

	private bool loggedIn;
	public bool LoggedIn
	{
		get { return loggedIn; }
	}
	private string facebookID = string.Empty;
	public string FacebookID
	{
		get { return facebookID; }
	}
	private string facebookName = string.Empty;
	private Texture2D facebookIcon;
	public Texture2D FacebookIcon
	{
		get { return facebookIcon; }
	}
	private Dictionary<string, FacebookFriend> facebookFriendsDict = new Dictionary<string, FacebookFriend>();
	public Dictionary<string, FacebookFriend> FacebookFriendsDict
	{
		get { return facebookFriendsDict; }
	}
	private Dictionary<int, List<WeeklyScore>> topWeeklyScorersDict = new Dictionary<int, List<WeeklyScore>>();
	public Dictionary<int, List<WeeklyScore>> TopWeeklyScorersDict
	{
		get { return topWeeklyScorersDict; }
	}
	private Dictionary<int, float> weeklyScoresQueryTime = new Dictionary<int, float>();

	/// <summary>
	/// Saved under "FacebookAccess". Giving access logs in; taking it back logs out.
	/// </summary>
	public bool UserHasGivenAccess
	{
		get { return PlayerPrefsx.GetInt("FacebookAccess", 0) == 1; }
		set
		{
			PlayerPrefsx.SetInt("FacebookAccess", value ? 1 : 0);
			if (value) LoginUser();
			else LogOut();
		}
	}

	public bool HasAskedUserForAccess
	{
		get { return PlayerPrefsx.GetInt("AskedFacebookAccess", 0) == 1; }
		set { PlayerPrefsx.SetInt("AskedFacebookAccess", value ? 1 : 0); }
	}

	void Start()
	{
		if (UserHasGivenAccess) LoginUser();
	}

	public void LoginUser()
	{
		if (loggedIn) return;
		FB.LogInWithReadPermissions(new List<string>() { "public_profile", "user_friends" }, loginResult);
	}

	void LogOut()
	{
		FB.LogOut();
		loggedIn = false;
		facebookID = string.Empty;
		facebookName = string.Empty;
		facebookIcon = null;
		facebookFriendsDict.Clear();
	}

	void loginResult(ILoginResult result)
	{
		// No token: the player cancelled.
		if (result.AccessToken == null) return;

		facebookID = result.AccessToken.UserId;
		loggedIn = true;
		FB.API("/me?fields=id,name,friends", HttpMethod.GET, meResult);
		FB.API("/me/picture?type=square", HttpMethod.GET, delegate(IGraphResult r) { facebookIcon = r.Texture; });

		if (loggedInEvent != null) loggedInEvent();
		StartCoroutine(LoadPlayerData());
	}

	/// <summary>
	/// The friends edge lists only the friends who play.
	/// </summary>
	void meResult(IGraphResult result)
	{
		if (!loggedIn || result.ResultDictionary == null) return;

		object name, friends;
		if (result.ResultDictionary.TryGetValue("name", out name)) facebookName = (string)name;
		if (!result.ResultDictionary.TryGetValue("friends", out friends)) return;

		foreach (Dictionary<string, object> f in (List<object>)((Dictionary<string, object>)friends)["data"])
		{
			FacebookFriend friend = new FacebookFriend((string)f["id"], (string)f["name"]);
			facebookFriendsDict[friend.id] = friend;
			FB.API("/" + friend.id + "/picture?type=square", HttpMethod.GET, delegate(IGraphResult r) { friend.icon = r.Texture; });
		}
		StartCoroutine(LoadFriendsData());
	}

	IEnumerator LoadPlayerData()
	{
		Task<IEnumerable<ParseObject>> find = ParseObject.GetQuery("PlayerData").WhereEqualTo("facebookId", facebookID).FindAsync();
		while (!find.IsCompleted) yield return null;

		ParseObject playerData = find.Result.FirstOrDefault();
		if (playerData == null)
		{
			if (noLevelDataFoundEvent != null) noLevelDataFoundEvent();
		}
		else
		{
			Dictionary<string, List<int>> levelData = playerData.Get<Dictionary<string, List<int>>>("levelData");
			if (loadedPlayerDataEvent != null) loadedPlayerDataEvent(facebookID, levelData["HighScores"].Count, levelData);
		}
	}

	IEnumerator LoadFriendsData()
	{
		Task<IEnumerable<ParseObject>> find = ParseObject.GetQuery("PlayerData").WhereContainedIn("facebookId", facebookFriendsDict.Keys.ToList()).FindAsync();
		while (!find.IsCompleted) yield return null;

		foreach (ParseObject playerData in find.Result)
		{
			FacebookFriend friend;
			if (!facebookFriendsDict.TryGetValue(playerData.Get<string>("facebookId"), out friend)) continue;
			friend.highScores = playerData.Get<Dictionary<string, List<int>>>("levelData")["HighScores"];
			// Only the levels below the current one are saved, so their count is the friend's level.
			friend.currentLevel = friend.highScores.Count;
		}
	}

	/// <summary>
	/// -1 for a friend with no saved progress or an unknown id.
	/// </summary>
	public int GetFriendLevel(string id)
	{
		FacebookFriend friend;
		return facebookFriendsDict.TryGetValue(id, out friend) ? friend.currentLevel : -1;
	}

	public void SaveUserData(string id, Dictionary<string, List<int>> levelData)
	{
		StartCoroutine(SaveUserDataHelper(id, levelData));
	}

	IEnumerator SaveUserDataHelper(string id, Dictionary<string, List<int>> levelData)
	{
		Task<IEnumerable<ParseObject>> find = ParseObject.GetQuery("PlayerData").WhereEqualTo("facebookId", id).FindAsync();
		while (!find.IsCompleted) yield return null;

		ParseObject playerData = find.Result.FirstOrDefault() ?? new ParseObject("PlayerData");
		playerData["facebookId"] = id;
		playerData["levelData"] = levelData;
		playerData.SaveAsync();
	}

	/// <summary>
	/// Keeps the week's best: a lower score than the one saved this week is dropped.
	/// </summary>
	public void SaveArcadeScore(string id, int difficulty, int score)
	{
		StartCoroutine(SaveArcadeScoreHelper(id, difficulty, score));
	}

	IEnumerator SaveArcadeScoreHelper(string id, int difficulty, int score)
	{
		Task<IEnumerable<ParseObject>> find = ParseObject.GetQuery("WeeklyScore").WhereEqualTo("facebookId", id)
			.WhereEqualTo("difficulty", difficulty).WhereEqualTo("week", ThisWeek()).FindAsync();
		while (!find.IsCompleted) yield return null;

		ParseObject weeklyScore = find.Result.FirstOrDefault();
		if (weeklyScore != null && weeklyScore.Get<int>("score") >= score) yield break;
		if (weeklyScore == null)
		{
			weeklyScore = new ParseObject("WeeklyScore");
			weeklyScore["facebookId"] = id;
			weeklyScore["difficulty"] = difficulty;
			weeklyScore["week"] = ThisWeek();
		}
		weeklyScore["name"] = facebookName;
		weeklyScore["score"] = score;
		weeklyScore.SaveAsync();
		weeklyScoresQueryTime.Remove(difficulty);
	}

	/// <summary>
	/// Everyone's best scores of this week at that difficulty, highest first, into
	/// TopWeeklyScorersDict; globalWeeklyScoresLoadedEvent fires when they arrive.
	/// </summary>
	public void QueryTopWeeklyScores(int difficulty, bool forceRefresh)
	{
		float queryTime;
		if (!forceRefresh && weeklyScoresQueryTime.TryGetValue(difficulty, out queryTime) && Time.realtimeSinceStartup - queryTime < weeklyScoresRefreshTime) return;
		weeklyScoresQueryTime[difficulty] = Time.realtimeSinceStartup;
		StartCoroutine(QueryTopWeeklyScoresHelper(difficulty));
	}

	IEnumerator QueryTopWeeklyScoresHelper(int difficulty)
	{
		Task<IEnumerable<ParseObject>> find = ParseObject.GetQuery("WeeklyScore").WhereEqualTo("difficulty", difficulty)
			.WhereEqualTo("week", ThisWeek()).OrderByDescending("score").Limit(weeklyScoreCount).FindAsync();
		while (!find.IsCompleted) yield return null;

		List<WeeklyScore> scores = new List<WeeklyScore>();
		foreach (ParseObject o in find.Result)
		{
			WeeklyScore weeklyScore = new WeeklyScore();
			weeklyScore.name = o.Get<string>("name");
			weeklyScore.score = o.Get<int>("score");
			scores.Add(weeklyScore);
		}
		topWeeklyScorersDict[difficulty] = scores;

		if (globalWeeklyScoresLoadedEvent != null) globalWeeklyScoresLoadedEvent();
	}

	// Year and ISO week, e.g. 202503: scores from another week are not this week's.
	int ThisWeek()
	{
		DateTime now = DateTime.UtcNow;
		return ISOWeek.GetYear(now) * 100 + ISOWeek.GetWeekOfYear(now);
	}
}
