/*
 * Screen for a completed mission level. It is reached through a lazily found static instance that
 * OnEnable sets and OnDisable clears, and the getter returns null with a log message if none
 * exists.
 */
using UnityEngine;

public class MissionLevelCompletedUI : UIScreen {
	static MissionLevelCompletedUI s_Instance = null;
	public static MissionLevelCompletedUI i
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(MissionLevelCompletedUI)) as MissionLevelCompletedUI;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one MissionLevelCompletedUI in the scene.");
			}
			  
			return s_Instance;
		}
	}
	
	private void OnDisable()
	{
		s_Instance = null;
	}
	
	private void OnEnable()
	{ 
		s_Instance = this;
	}
	
	/// <summary>
	/// The ForceChallenge flag is saved to PlayerPrefs before GameManager.i.Quit is called, so it
	/// is already stored when the quit begins.
	/// </summary>
	private void DonePressed()
	{
		Hide();
		
		MissionManager.i.UpdateUI();
		
		PlayerPrefs.SetInt("ForceChallenge", 1);
		
		GameManager.i.Quit();
	}
	
}
