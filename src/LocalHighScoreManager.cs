/*
 * Keeps up to six best local scores per named leaderboard, loading them from PlayerPrefs in Awake
 * and writing the list back after each change. ReportScore inserts a score into a list kept in
 * descending order unless an equal score is already there, and records whether it tops the board.
 * UpdateScoreName later finds that entry by its score to set the player's name, which also becomes
 * the default name. Keys follow "LocalScore-" + leaderboard + rank + field, with rank 0 as the
 * best.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One leaderboard entry; its name, score and metadata are saved under separate prefs keys.
/// </summary>
public class LocalScore{
	public string name;
	public int score;
	public string metadata;

	public LocalScore(){}

	public LocalScore(string n, int s, string md){
		name = n;
		score = s;
		metadata = md;
	}
}

public class LocalHighScoreManager : SingletonScript<LocalHighScoreManager> {

	#region Local Scores
	
	private Dictionary<string, List<LocalScore>> localScoresDict;
	public Dictionary<string, List<LocalScore>> LocalScoresDict{
		get{ return localScoresDict;}
	}
	
	/// <summary>
	/// Awake creates a list for each name here; ReportScore and UpdateScoreName index the
	/// dictionary directly, so any other name needs an entry first.
	/// </summary>
	public string[] leaderboardNames = new string[]{ "ARCADE_THREE_BALL" };

	public string defaultName = "Speed Junkie";
	
	private LocalScore mostRecentScore;
	public LocalScore MostRecentScore{
		get{ return mostRecentScore;}
	}
	private string mostRecentScoreLeaderboard;
	public string MostRecentScoreLeaderboard{
		get{ return mostRecentScoreLeaderboard;}
	}
	/// <summary>
	/// Set by ReportScore and read through LastScoreWasHighScore.
	/// </summary>
	private bool lastScoreWasHighScore;
	
	void Awake () {
		
		localScoresDict = new Dictionary<string, List<LocalScore>>();
		
		for(int i = 0; i < leaderboardNames.Length; i++){
			
			localScoresDict[leaderboardNames[i]] = new List<LocalScore>();
			
			// Reads ranks 0 to 5; a rank with no Name key is skipped, and Metadata is optional.
			for(int k = 0; k < 6; k++){
				
				if(PlayerPrefs.HasKey("LocalScore-" + leaderboardNames[i] + k + "Name")){
					
					LocalScore newScore = new LocalScore();
					
					newScore.name = PlayerPrefsx.GetString("LocalScore-" + leaderboardNames[i] +  k + "Name");
					newScore.score = PlayerPrefsx.GetInt("LocalScore-" + leaderboardNames[i] + k + "Score");
					if(PlayerPrefs.HasKey("LocalScore-" + leaderboardNames[i] + k + "Metadata")){
						newScore.metadata = PlayerPrefsx.GetString("LocalScore-" + leaderboardNames[i] + k + "Metadata");
					}
					localScoresDict[leaderboardNames[i]].Add(newScore);
				}
			}
		}
		
		if(PlayerPrefs.HasKey("DefaultName"))
			defaultName = PlayerPrefsx.GetString("DefaultName");
	}
	
	/// <summary>
	/// Writes every rank currently in the list; ranks past the list length keep whatever was saved
	/// before.
	/// </summary>
	void SaveScores(){
		
		for(int i = 0; i < leaderboardNames.Length; i++){
			
			string leaderboard = leaderboardNames[i];
			List<LocalScore> localScores = localScoresDict[leaderboard];
			
			for(int j = 0; j < localScores.Count; j++){
				PlayerPrefsx.SetString("LocalScore-" + leaderboard + j + "Name", localScores[j].name);
				PlayerPrefsx.SetInt("LocalScore-" + leaderboard + j + "Score", localScores[j].score);
				PlayerPrefsx.SetString("LocalScore-" + leaderboard + j + "Metadata", localScores[j].metadata);
			}
		}
	}

	/// <summary>
	/// Reads rank 0 from prefs rather than the dictionary, so it reflects the last SaveScores;
	/// returns 0 when nothing is stored.
	/// </summary>
	public int GetScore(string leaderboardName){
		if(!PlayerPrefs.HasKey("LocalScore-" + leaderboardName + "0Score"))
			return 0;
		return PlayerPrefsx.GetInt("LocalScore-" + leaderboardName + "0Score");
	}

	public string GetScoreName(string leaderboardName){
		if(!PlayerPrefs.HasKey("LocalScore-" + leaderboardName + "0Name"))
			return "NoName";
		return PlayerPrefsx.GetString("LocalScore-" + leaderboardName + "0Name");
	}

	//Only goes to high scores if in top 6 there
	public void ReportScore(string name, int score, string metadata, string leaderboardName){
		ReportScore(new LocalScore(name, score, metadata), leaderboardName);
	}

	public void ReportScore(LocalScore score, string leaderboardName){
		
		List<LocalScore> localScores = localScoresDict[leaderboardName];

		lastScoreWasHighScore = false;

		// A score equal to one already listed is ignored and cannot be flagged as a high score.
		if(localScores.Find(a => a.score == score.score) == null){
			// Example: a full list whose lowest score is 120 admits 120 or more, though a tie with
			// 120 itself is already stopped by the check above.
			if(localScores.Count != 6 || score.score >= localScores[localScores.Count-1].score) {
				
				localScores.Add(score);
				
				// Sorting ascending and then reversing puts the highest score first.
				localScores.Sort(delegate(LocalScore a, LocalScore b) {
					return a.score.CompareTo(b.score);
				});
				localScores.Reverse();
				
				if(localScores.Count > 6){
					localScores.RemoveRange(6, localScores.Count-6);
				}
				
				localScoresDict[leaderboardName] = localScores;

				SaveScores();
			}

			// Checked after insertion, so a new best sits at index 0 and qualifies.
			if(localScores.Count == 0 || score.score >= localScores[0].score){
				lastScoreWasHighScore = true;
			}
		}
		// Recorded even when the score was rejected.
		mostRecentScore = score;
		mostRecentScoreLeaderboard = leaderboardName;
	}

	public bool LastScoreWasHighScore(){
		return lastScoreWasHighScore;
	}

	public bool ScoreIsHighScore(int s, string leaderboard){
		return s >= GetScore(leaderboard);
	}

	//Update name of user, should be best score on individual device.
	public void UpdateScoreName(string name, int score, string leaderboardName){
		
		List<LocalScore> localScores = localScoresDict[leaderboardName];
		// Scores act as entry keys here, which relies on ReportScore rejecting duplicates.
		LocalScore localScore = localScores.Find(a => a.score == score);

		if(localScore == null){

			Debug.Log("Didn't find match for score: " + score + " " + leaderboardName);
			return;
		}
		
		// Only the first matching entry is renamed, and the new name is also saved as the default.
		foreach(LocalScore s in localScores){
			if(s.score == score){
				
				s.name = name;
				localScoresDict[leaderboardName] = localScores;
				defaultName = name;
				PlayerPrefsx.SetString("DefaultName", defaultName);
				SaveScores();
				
				return;
			}
		}
	}

	/// <summary>
	/// Clears the last reported score whenever a scene loads.
	/// </summary>
	public override void OnLevelWasLoaded ()
	{
		base.OnLevelWasLoaded ();

		//Remove most recent high score
		this.mostRecentScore = null;
		this.mostRecentScoreLeaderboard = string.Empty;
	}
	#endregion
}
