/*
 * Caches Google Play Games leaderboard scores for the local player and for other players, and
 * tells listeners once a batch of requests has been answered. UpdateScores resets a pending
 * counter and restarts a coroutine that waits for sign-in, then requests each leaderboard and
 * counts the request. The plugin's success and failure events both end in
 * loadScoresSucceededEvent, which files scores per leaderboard, decrements the counter and raises
 * scoresUpdated when it reaches zero. AllScorers and AllScorersAsGlobalScores read the cache
 * through SortedScores, which merges the local player's score into a ranked list that can be
 * capped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class PlayServicesHighScoreManager : SingletonScript<PlayServicesHighScoreManager>
{
	/// <summary>
	/// Raised from loadScoresSucceededEvent once the pending count drops to zero or below; it is
	/// not raised while nothing is subscribed.
	/// </summary>
	public static event Action scoresUpdated;
	
	/// <summary>
	/// Gets an empty list for each leaderboard seen in a reply; the lookup methods here read only
	/// the friendly and player dictionaries.
	/// </summary>
	private Dictionary<string, List<GPGScore>> globalLeaderboardsDict;
	/// <summary>
	/// Per leaderboard id, at most one score per other player, kept across UpdateScores calls.
	/// </summary>
	private Dictionary<string, List<GPGScore>> friendlyLeaderboardsDict;
	/// <summary>
	/// Per leaderboard id, the local player's latest score, matched by PlayerId().
	/// </summary>
	private Dictionary<string, GPGScore> playerScoreDict;
	/// <summary>
	/// Requests still unanswered: UpdateScores sets it to 0, each request adds one and each reply
	/// removes one.
	/// </summary>
	private int retrievingScoreboards = -1;
	
	void OnEnable()
	{
		GPGManager.loadScoresFailedEvent += loadScoresFailed;
		GPGManager.loadScoresSucceededEvent += loadScoresSucceededEvent;
	}
	
	void OnDisable()
	{
		// unsubscribe from events
		GPGManager.loadScoresFailedEvent -= loadScoresFailed;
		GPGManager.loadScoresSucceededEvent -= loadScoresSucceededEvent;
	}
	
	void Awake()
	{
		globalLeaderboardsDict = new Dictionary<string, List<GPGScore>>();
		friendlyLeaderboardsDict = new Dictionary<string, List<GPGScore>>();
		playerScoreDict = new Dictionary<string, GPGScore>();
	}
	
	public string Alias()
	{
		if(PlayGameServices.getLocalPlayerInfo() == null) return string.Empty;
		return PlayGameServices.getLocalPlayerInfo().name;
	}
	
	public string PlayerId()
	{
		if(PlayGameServices.getLocalPlayerInfo() == null) return string.Empty;
		return PlayGameServices.getLocalPlayerInfo().playerId;
	}
	
	public void UpdateScores (string[] leaderboardNames)
	{
		retrievingScoreboards = 0;
		// Stopping by name ends a helper from an earlier call that may still be waiting for
		// sign-in, so only the latest name list is requested.
		StopCoroutine("UpdateScoresHelper");
		StartCoroutine("UpdateScoresHelper", leaderboardNames);
	}
	
	IEnumerator UpdateScoresHelper(string[] leaderboardNames)
	{
		// Polls once per frame; nothing is requested until sign-in.
		while(!PlayGameServices.isSignedIn())
		{
			yield return null;
		}
		foreach(var leaderboardName in leaderboardNames)
		{
			PlayGameServices.loadScoresForLeaderboard(leaderboardName, GPGLeaderboardTimeScope.AllTime, true, false);
			// Counted right after each request, so with two names the counter reads 2 once both
			// are sent.
			retrievingScoreboards++;
		}
	}
		
	/// <summary>
	/// A friend's new score replaces the one an earlier UpdateScores loaded. An empty reply still
	/// counts as answered.
	/// </summary>
	private void loadScoresSucceededEvent(List<GPGScore> scores)
	{
		// Empty when there is no local player info; then no score matches the local player and all
		// go to the friendly list.
		var playerId = PlayerId();

		foreach(var score in scores)
		{
			var leaderboardName = score.leaderboardId;
			if(!globalLeaderboardsDict.ContainsKey(leaderboardName)) globalLeaderboardsDict[leaderboardName] = new List<GPGScore>();
			if(!friendlyLeaderboardsDict.ContainsKey(leaderboardName)) friendlyLeaderboardsDict[leaderboardName] = new List<GPGScore>();
			
			if(score.playerId == playerId) playerScoreDict[leaderboardName] = score;
			else
			{
				friendlyLeaderboardsDict[leaderboardName].RemoveAll(a => a.playerId == score.playerId);
				friendlyLeaderboardsDict[leaderboardName].Add(score);
			}
		}
		
		// Each reply decrements once, whatever it held. Example: two requests raise the counter to
		// 2; the first reply leaves 1, the second leaves 0 and fires the event.
		retrievingScoreboards--;
		if(scoresUpdated != null && retrievingScoreboards <= 0) 
		{
			scoresUpdated();
			// Reset so the next batch counts up from zero.
			retrievingScoreboards = 0;
		}
	}
	
	void loadScoresFailed(string error, string details)
	{
		Debug.Log("loadScoresFailed: " + error+" "+details);
		// A failed request is answered too, so the others' scores still reach the listeners.
		loadScoresSucceededEvent(new List<GPGScore>());
	}
	
	/// <summary>
	/// Ranked list for one leaderboard with the local player's score merged in; maxCount -1 means
	/// no cap. An unknown leaderboard gives an empty list.
	/// </summary>
	public List<GPGScore> AllScorers(string leaderboardName, int maxCount)
	{
		var scores = new List<GPGScore>();
		GPGScore playerScore = null;
		// SortedScores copies entries into a new list, so the cached list is neither reordered nor
		// trimmed.
		if(friendlyLeaderboardsDict.ContainsKey(leaderboardName)) scores = friendlyLeaderboardsDict[leaderboardName];
		if(playerScoreDict.ContainsKey(leaderboardName)) playerScore = playerScoreDict[leaderboardName];
		return SortedScores(scores, playerScore, true, maxCount);
	}
	
	public List<GlobalScore> AllScorersAsGlobalScores(string leaderboardName, int maxCount)
	{
		var scores = new List<GPGScore>();
		GPGScore playerScore = null;
		if(friendlyLeaderboardsDict.ContainsKey(leaderboardName)) scores = friendlyLeaderboardsDict[leaderboardName];
		if(playerScoreDict.ContainsKey(leaderboardName)) playerScore = playerScoreDict[leaderboardName];
		var allScores = SortedScores(scores, playerScore, true, maxCount);
		var newAllScores = new List<GlobalScore>();
		foreach(var score in allScores)
		{
			// Only name, id and value carry over; value is cast to int and the last argument is
			// always empty.
			newAllScores.Add(new GlobalScore(score.displayName, score.playerId, (int)score.value, string.Empty));
		}
		return newAllScores;
	}
	
	/// <summary>
	/// Merges others' scores with the local player's into one list, highest value first. Entries in
	/// friendScores with the local player's id are dropped and a repeated id keeps only its first
	/// entry, so playerScore is the player's only row. includePlayer only affects the swap below; a
	/// non-null playerScore is always added.
	/// </summary>
	public List<GPGScore> SortedScores(List<GPGScore> friendScores, GPGScore playerScore, bool includePlayer, int maxCount)
	{
		var playerId = PlayerId();
		var allScores = new List<GPGScore>();
		foreach(var score in friendScores)
		{
			if(score.playerId != playerId && allScores.Find(a => a.playerId == score.playerId) == null) allScores.Add(score);
		}
		
		if(playerScore != null) allScores.Add(playerScore);
		
		// sort all scores descending
		allScores.Sort (delegate(GPGScore a, GPGScore b) {
			return a.value.CompareTo(b.value);
		});
		// An ascending sort followed by Reverse gives descending order.
		allScores.Reverse();
		
		if(maxCount != -1)
		{
			// remove any scores beyond what we need
			if(allScores.Count > maxCount) allScores.RemoveRange(maxCount, allScores.Count-maxCount);
			
			// if our player's score is beyond the rest of the visible scores we have to swap it in
			if(playerScore != null && includePlayer && maxCount > 0 && !allScores.Contains(playerScore)) allScores[maxCount - 1] = playerScore;
		}
		return allScores;
	}
}
