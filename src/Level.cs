/*
 * Serializable settings and saved stats for one level. The star thresholds drive NextTarget and
 * StarsForScore, and the time, shots and misses limits choose the wording of the display strings.
 * A value of -1 marks a limit or goal as unused.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Level {
	public string levelScene = "Rucker Park";
	public int levelNum;
	
	public int oneStarScore = 100;
	public int twoStarScore = 200;
	public int threeStarScore = 300;
	
	public int oneStarCoins = 5;
	public int twoStarCoins = 5;
	public int threeStarCoins = 5;

	//time for game
	public int time = -1;
	public int shots = -1;
	public int misses = -1;
	
	public float windStrength;
	public string shootingSpotsName = "Arcade";
	
	//stats
	public int starsEarned;
	public int plays;
	public int totalShotsTaken;
	public int totalShotsMade;
	public int shotsInARow = -1;
	public int longestStreak;
	public int perfectShots = -1;
	public int dunks = -1;
	public int perfectDunks = -1;
	
	//how many time user has to play on to play on this level
	public int playOnAmount = 5;
	
	/// <summary>
	/// -1 means no score is saved yet, which LevelHighScoreUI checks.
	/// </summary>
	public int highScore = -1;
	
	public string hint;
	
	public List< PowerUp > powerUps = new List< PowerUp >();
	
	/// <summary>
	/// Returns the threshold for the next star, e.g. starsEarned 1 gives twoStarScore, 200 by
	/// default; at 3 it returns highScore, which can be -1.
	/// </summary>
	public int NextTarget () {
		if(starsEarned == 0) {
			return oneStarScore;
		} else if(starsEarned == 1) {
			return twoStarScore;
		} else if(starsEarned == 2) {
			return threeStarScore;
		} else {
			return highScore;
		}
	}
	
	/// <summary>
	/// Checks the highest threshold first, so a score of 250 with the defaults gives 2 stars.
	/// </summary>
	public int StarsForScore(int s) {
		if(s >= threeStarScore) {
			return 3;
		} else if(s >= twoStarScore) {
			return 2;
		} else if(s >= oneStarScore) {
			return 1;
		} else {
			return 0;
		}
	}
	
	public string TargetDisplay () {
		return NextTarget().ToString("n0");
	}
	
	public string MiniDisplay() {
		// Goals at 0 or -1 are left out, e.g. target 200 and shotsInARow 4 with the rest at -1
		// give "200 pts / 4 streak".
		var shotsInARowDisplay = shotsInARow > 0 ? " / " + shotsInARow.ToString("n0") + " streak" : string.Empty;
		var perfectShotsDisplay = perfectShots > 0 ? " / " + perfectShots.ToString("n0") + " p shot" + perfectShots.Plural().ToLower() : string.Empty;
		var dunksDisplay = dunks > 0 ? " / " + dunks.ToString("n0") + " dunk" + dunks.Plural().ToLower() : string.Empty;
		var perfectDunksDisplay = perfectDunks > 0 ? " / " + perfectDunks.ToString("n0") + " p dunk" + perfectDunks.Plural().ToLower() : string.Empty;
		return NextTarget().ToString("n0") + " pts" + shotsInARowDisplay + perfectShotsDisplay + dunksDisplay + perfectDunksDisplay;
	}
	
	public string LimitsMiniDisplay() {
		if(time != -1) {
			return time + "s";
		} else if(shots != -1) {
			return shots + " shots";
		} else if(misses != -1) {
			return misses + " misses";
		} else {
			return string.Empty;
		}
	}
	
	public bool IsCompleted() {
		return starsEarned == 3;
	}
	
	/// <summary>
	/// Only time and shots are checked, so a misses-only level gets the setup warning.
	/// </summary>
	public string TargetDescription() {
		var target = NextTarget();
		if(time != -1) {
			return "SCORE " + target.ToString("n0") + " POINTS IN ONLY " + time + " SECONDS!";
		} else if(shots != -1) {
			return "SCORE " + target.ToString("n0") + " POINTS WITH ONLY " + shots + " SHOTS!";
		} else {
			return "THIS LEVEL ISN'T SETUP RIGHT!";
		}
	}
	
	public string PurchaseString() {
		var amount = playOnAmount.ToString();
		var type = string.Empty;
		// Later checks overwrite earlier ones, so misses wins over shots and shots over time, e.g.
		// playOnAmount 5 with shots 10 gives "5 SHOTS"; LimitsMiniDisplay prefers time instead.
		if(time != -1) {
			type = " SECONDS";
		}
		if(shots != -1) {
			type = " SHOTS";
		}
		if(misses != -1) {
			type = " MISSES";
		}
		return amount + type;
	}
}
