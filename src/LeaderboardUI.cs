/*
 * Draws leaderboard rows for one difficulty and switches between local scores and global weekly
 * scores. Show stores the difficulty and the weekly data, then UpdateType hides every row and
 * refills as many rows as the chosen list has. The page buttons flip the type and redraw. Handlers
 * subscribed in OnEnable refresh cached scores when Play Services or weekly data change, and
 * redraw only while Visible is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderboardUI : MonoBehaviour {
	
	[System.Serializable]
	public class Item {
		public Renderer icon;
		public Renderer number;
		public CCText name;
		public CCText score;
	}

	public Item[] scoreItems;
	public Color playerColor;
	
	public CCText connectToFacebookText;
	
	public UIButton previousButton;
	public UIButton nextButton;
	
	public CCText headerText;
	public CCText noScoresText;
	
	private LeaderboardType leaderboardType;
	
	//local and global leaderboards
	private string[] leaderboardNames = new string[] {"ARCADE_THREE_BALL_EASY", "ARCADE_THREE_BALL_MEDIUM", "ARCADE_THREE_BALL_HARD"};
	
	/// <summary>
	/// Keyed by leaderboard name; UpdateType copies each list reference from LocalHighScoreManager.
	/// </summary>
	private Dictionary< string, List< LocalScore > > topLocalScorersDict = new Dictionary< string, List< LocalScore > >();
	private Dictionary< string, List< GlobalScore > > topScorersDict = new Dictionary< string, List< GlobalScore > >();
	/// <summary>
	/// Keyed by difficulty index and replaced with the dictionary reference from ParseUserManager.
	/// </summary>
	private Dictionary< int, List<WeeklyScore> > topWeeklyScorersDict = new Dictionary< int, List<WeeklyScore> >();
	
	private bool visible = false;
	/// <summary>
	/// Indexes leaderboardNames, so only 0, 1 or 2 are valid.
	/// </summary>
	private int gameDifficulty;
	
	public bool Visible {
		get {
			return visible;
		}
	}
	
	/// <summary>
	/// Subscribing here and removing in OnDisable keeps the static events from calling this
	/// component while it is disabled.
	/// </summary>
	void OnEnable() {
		PlayServicesHighScoreManager.scoresUpdated += scoresUpdated;
		
		ParseUserManager.globalWeeklyScoresLoadedEvent += globalWeeklyScoresLoadedEvent;
	}
	
	void OnDisable() {
		PlayServicesHighScoreManager.scoresUpdated -= scoresUpdated;
		
		ParseUserManager.globalWeeklyScoresLoadedEvent -= globalWeeklyScoresLoadedEvent;
	}
	
	public void Show(int levelDifficulty) {
		gameDifficulty = levelDifficulty;
		
		topWeeklyScorersDict = ParseUserManager.i.TopWeeklyScorersDict;
		
		UpdateType();
		previousButton.Show();
		nextButton.Show();
		visible = true;
	}
	
	void UpdateType() {
		var leaderboardName = leaderboardNames[gameDifficulty];
		
		// Copies every difficulty's list, not only the shown one; a name missing from the source
		// keeps whatever entry it had before.
		foreach(string leaderboard in leaderboardNames) {
			if(LocalHighScoreManager.i.LocalScoresDict.ContainsKey(leaderboard)) {
				topLocalScorersDict[leaderboard] = LocalHighScoreManager.i.LocalScoresDict[leaderboard];
			}
		}

		for(var i = 0; i < scoreItems.Length; i++) {
 			scoreItems[i].score.GetComponent< Renderer >().enabled = false;
			scoreItems[i].name.GetComponent< Renderer >().enabled = false;
			scoreItems[i].icon.enabled = false;
			if(scoreItems[i].number) {
				scoreItems[i].number.enabled = false;
			}
		}
		
		// Shown by default and turned off as soon as any row is filled, so an empty list leaves
		// only this message.
		noScoresText.GetComponent< Renderer >().enabled = true;
		
		connectToFacebookText.GetComponent< Renderer >().enabled = false;
		
		if(leaderboardType == LeaderboardType.Local) {
			headerText.Text = "LOCAL SCORES";
			if(topLocalScorersDict != null && topLocalScorersDict.ContainsKey(leaderboardName)) {
				for(var i = 0; i < scoreItems.Length; i++) {
					// Fewer scores than rows stops the fill, e.g. 2 scores and 5 rows show rows 0
					// and 1 and leave rows 2 to 4 hidden.
					if(i >= topLocalScorersDict[leaderboardName].Count) {
						break;
					}
					
					var foundPlayer = topLocalScorersDict[leaderboardName][i];
					// Marks the row that matches the most recent score on both score and metadata;
					// other rows with the same pair are marked too.
					if(LocalHighScoreManager.i.MostRecentScore != null && foundPlayer.score == LocalHighScoreManager.i.MostRecentScore.score && foundPlayer.metadata == LocalHighScoreManager.i.MostRecentScore.metadata) {
						scoreItems[i].score.GetComponent< Renderer >().material.color = playerColor;
						scoreItems[i].name.GetComponent< Renderer >().material.color = playerColor;
					} else {
						scoreItems[i].score.GetComponent< Renderer >().material.color = Color.white;
						scoreItems[i].name.GetComponent< Renderer >().material.color = Color.white;
					}
					
					scoreItems[i].score.GetComponent< Renderer >().enabled = true;
					scoreItems[i].name.GetComponent< Renderer >().enabled = true;
					scoreItems[i].icon.enabled = true;
					if(scoreItems[i].number) {
						scoreItems[i].number.enabled = true;
					}
					
					scoreItems[i].name.Text = foundPlayer.name;
					// n0 adds group separators and drops decimals, e.g. 12345 gives 12,345 in an
					// English culture.
					scoreItems[i].score.Text = foundPlayer.score.ToString("n0");
					
					noScoresText.GetComponent< Renderer >().enabled = false;
				}
			}
		} else if(leaderboardType == LeaderboardType.Global) {
			var thisLevelDifficulty = gameDifficulty;
			
			headerText.Text = "TOP WEEKLY SCORES";
			
			// A new query goes out on each global redraw; when it finishes,
			// globalWeeklyScoresLoadedEvent takes the new data and redraws if visible. The rows
			// below use the data already held.
			ParseUserManager.i.QueryTopWeeklyScores(thisLevelDifficulty, false);
			
			if(topWeeklyScorersDict != null && topWeeklyScorersDict.ContainsKey(thisLevelDifficulty)) {
				for(var i = 0; i < scoreItems.Length; i++) {
					if(i >= topWeeklyScorersDict[thisLevelDifficulty].Count) {
						break;
					}
					
					var foundPlayer = topWeeklyScorersDict[thisLevelDifficulty][i];
					
					scoreItems[i].score.GetComponent< Renderer >().material.color = Color.white;
					scoreItems[i].name.GetComponent< Renderer >().material.color = Color.white;
					
					scoreItems[i].score.GetComponent< Renderer >().enabled = true;
					scoreItems[i].name.GetComponent< Renderer >().enabled = true;
					scoreItems[i].icon.enabled = true;
					if(scoreItems[i].number) {
						scoreItems[i].number.enabled = true;
					}
					
					scoreItems[i].name.Text = foundPlayer.name;
					scoreItems[i].score.Text = foundPlayer.score.ToString("n0");
					
					noScoresText.GetComponent< Renderer >().enabled = false;
					
					// The connect prompt appears only once a weekly row is shown and the user
					// either wasn't asked or didn't grant access.
					if(!ParseUserManager.i.HasAskedUserForAccess || !ParseUserManager.i.UserHasGivenAccess) {
						connectToFacebookText.GetComponent< Renderer >().enabled = true;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Only clears the flag and hides the page buttons; row renderers keep their state.
	/// </summary>
	public void Hide() {
		visible = false;
		previousButton.Hide();
		nextButton.Hide();
	}
	
	void PreviousScoresPressed() {
		UIManager.i.PlaySound(UISound.AltButton);
		
		// Steps the type by one and wraps it with Mathfx.Repeat over a length of 2;
		// NextScoresPressed steps the other way.
		leaderboardType = (LeaderboardType)Mathfx.Repeat((int)leaderboardType + 1, 2);

		UpdateType();
	}

	void NextScoresPressed() {
		UIManager.i.PlaySound(UISound.AltButton);
		
		leaderboardType = (LeaderboardType)Mathfx.Repeat((int)leaderboardType - 1, 2);
		
		UpdateType();
	}
	
	/// <summary>
	/// Rebuilds topScorersDict for each name from its leaderboard's androidID, then redraws if
	/// shown.
	/// </summary>
	void scoresUpdated() {
		Debug.Log("Scores updated");

		foreach(var leaderboardName in leaderboardNames) {
			var leaderboard = LeaderboardManager.i.GetLeaderboard(leaderboardName);
			topScorersDict[leaderboardName] = PlayServicesHighScoreManager.i.AllScorersAsGlobalScores(leaderboard.androidID, 3);
		}

		if(Visible) {
			UpdateType();
		}
	}
	
	void globalWeeklyScoresLoadedEvent() {
		topWeeklyScorersDict = ParseUserManager.i.TopWeeklyScorersDict;
		
		if(Visible) {
			UpdateType();
		}
	}
}
