/*
 * Maps leaderboard names set in the inspector to Android leaderboard IDs, and passes score
 * submission and leaderboard display on to Play Game Services. Every lookup goes through
 * GetLeaderboard, a linear search by name that logs the name and returns null when nothing
 * matches.
 */
using UnityEngine;
using Prime31;

[System.Serializable]
public class Leaderboard {
	public string name;
	
	public string androidID;
	public string macName;
	
	public Leaderboard(string n, string a, string m){
		name = n;
		androidID = a;
		macName = m;
	}
}

public class LeaderboardManager : SingletonScript<LeaderboardManager> {	
	public Leaderboard[] leaderboards;
	
	public void ReportScore(long score, string leaderboardName){
		ReportScore (score, 0, leaderboardName);
	}
	
	public void ReportScore(long score, ulong context, string leaderboardName){
		Leaderboard l = GetLeaderboard (leaderboardName);
		
		// The long score is narrowed to int before it is submitted, and the context argument is
		// not passed on.
		PlayGameServices.submitScore (l.androidID, (int)score, string.Empty);
	}
	
	public void ShowLeaderboard(string name){
		Leaderboard l = GetLeaderboard (name);
		
		PlayGameServices.showLeaderboard (l.androidID);
	}
	
	public Leaderboard GetLeaderboard(string name){
		foreach (Leaderboard board in leaderboards){
			if(board.name == name)
				return board;
		}
		
		Debug.Log ("Leaderboard not found: " + name);
		return null;
	}
}
