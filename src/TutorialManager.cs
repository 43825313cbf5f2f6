/*
 * Tracks which objective tutorials the player has seen, using one PlayerPrefs flag per objective.
 * Each method checks the current level's requirements in the same order (shots in a row, perfect
 * shots, dunks, perfect dunks) and acts on the first requirement whose flag is still 0. Because
 * the order is shared, calling ShownTutorialForObjective after ShowTutorialForObjective returns
 * true marks the objective that triggered it.
 */
using UnityEngine;

public class TutorialManager : SingletonScript<TutorialManager>
{
	/// <summary>
	/// Returns true of the user hasn't seen the tutorial advising the player how to obtain points for the current objective.
	/// </summary>
	/// <returns><c>true</c>, if tutorial for objective was showned, <c>false</c> otherwise.</returns>
	public bool ShowTutorialForObjective()
	{
		// Only challenge games get these tutorials; other game types report none.
		if (GameManager.i.GameType != GameType.Challenges) // only applies to 1v1 games
			return false;
		
		bool shotsInARowTut = PlayerPrefs.GetInt("ShotsInARowTut", 0) == 1;
		bool perfectShotsTut = PlayerPrefs.GetInt("PerfectShotsTut", 0) == 1;
		bool dunksTut = PlayerPrefs.GetInt("DunksTut", 0) == 1;
		bool perfectDunksTut = PlayerPrefs.GetInt("PerfectDunksTut", 0) == 1;
		
		if (LevelManager.i.LevelRequiresShotsInARow() && !shotsInARowTut)
			return true;
		
		if (LevelManager.i.LevelRequiresPerfectShots() && !perfectShotsTut)
			return true;
		
		if (LevelManager.i.LevelRequiresDunks() && !dunksTut)
			return true;
		
		if (LevelManager.i.LevelRequiresPerfectDunks() && !perfectDunksTut)
			return true;
		
		return false;
	}
	
	public void ShownTutorialForObjective()
	{
		if (GameManager.i.GameType != GameType.Challenges) // only applies to 1v1 games
			return;
		
		bool shotsInARowTut = PlayerPrefs.GetInt("ShotsInARowTut", 0) == 1;
		bool perfectShotsTut = PlayerPrefs.GetInt("PerfectShotsTut", 0) == 1;
		bool dunksTut = PlayerPrefs.GetInt("DunksTut", 0) == 1;
		bool perfectDunksTut = PlayerPrefs.GetInt("PerfectDunksTut", 0) == 1;
		
		// Sets just one flag per call, so a level with several unseen objectives needs one call
		// per objective.
		if (LevelManager.i.LevelRequiresShotsInARow() && !shotsInARowTut)
		{
			PlayerPrefs.SetInt("ShotsInARowTut", 1);
			return;
		}
		
		if (LevelManager.i.LevelRequiresPerfectShots() && !perfectShotsTut)
		{
			PlayerPrefs.SetInt("PerfectShotsTut", 1);
			return;
		}
		
		if (LevelManager.i.LevelRequiresDunks() && !dunksTut)
		{
			PlayerPrefs.SetInt("DunksTut", 1);
			return;
		}
		
		if (LevelManager.i.LevelRequiresPerfectDunks() && !perfectDunksTut)
		{
			PlayerPrefs.SetInt("PerfectDunksTut", 1);
			return;
		}
	}
	
	/// <summary>
	/// Returns the type of the first unseen requirement and has no game type check; when none
	/// applies it logs and returns ShotsInARow.
	/// </summary>
	public AltObjectiveType ShowTutorialForObjectiveType()
	{
		bool shotsInARowTut = PlayerPrefs.GetInt("ShotsInARowTut", 0) == 1;
		bool perfectShotsTut = PlayerPrefs.GetInt("PerfectShotsTut", 0) == 1;
		bool dunksTut = PlayerPrefs.GetInt("DunksTut", 0) == 1;
		bool perfectDunksTut = PlayerPrefs.GetInt("PerfectDunksTut", 0) == 1;
		
		if (LevelManager.i.LevelRequiresShotsInARow() && !shotsInARowTut)
			return AltObjectiveType.ShotsInARow;
		
		if (LevelManager.i.LevelRequiresPerfectShots() && !perfectShotsTut)
		{
			PlayerPrefs.SetInt("PerfectShotsTut", 1);
			return AltObjectiveType.PerfectShots;
		}
		
		if (LevelManager.i.LevelRequiresDunks() && !dunksTut)
		{
			PlayerPrefs.SetInt("DunksTut", 1);
			return AltObjectiveType.Dunks;
		}
	
		if (LevelManager.i.LevelRequiresPerfectDunks() && !perfectDunksTut)
		{
			PlayerPrefs.SetInt("PerfectDunksTut", 1);
			return AltObjectiveType.PerfectDunks;
		}
	
		Debug.Log("Didn't find obj type!");
		return AltObjectiveType.ShotsInARow;
	}

}
