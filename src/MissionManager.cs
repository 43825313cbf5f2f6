using UnityEngine;
using System.Collections;
using Parse;

/// <summary>
/// Singleton that holds the mission list and progress, counts points towards the current goal and
/// raises completedMissionEvent when a mission finishes.
/// </summary>
public class MissionManager : SingletonScript<MissionManager>
{
	
	// ********
	// Variables
	// ********
	
	// An array of all of the missions. The loaded mission numbers become index values in this array
	public Mission[] missions;
	
	// int representation of the current mission
	private int currentLevel;
	
	// The level that will actually display on the board (you always want to start at one)
	private int currentVisibleLevel;
	
	// int representation of the current sublevel
	private int currentSublevel;
	
	// Sublevel to start the board on
	private int currentVisibleSublevel;
	
	// The current level of processing on the mission
	private int currentProgress;
	
	// Flag for determining if should award points and post to bar
	private bool completedMission;
	
	// The current mission
	private Mission currentMission;
	
	// Debug variables
	public bool debugDisableMissions = false;
	public int debugForceMissionNum = -1; // For forcing the current mission on debug builds
	
	
	// Flag for turning on/off challenge mode
	private bool isChallengeGame = false;
	
	
	// ********
	// Events
	// ********
	
	// Event for when a mission gets completed
	public static event System.Action<Mission, bool> completedMissionEvent;
	
	// Currently visible level
	public int CurrentLevel { get { return currentVisibleLevel; }}
	
	// Currently visible sublevel
	public int CurrentSublevel { get { return currentVisibleSublevel; }}
	
	// Returns true if last mission was recently completed
	public bool CompletedMission { get { return completedMission; }}
	
	// Currently applied mission
	public Mission CurrentMission { get { return currentMission; }}
	
	// Returns flag
	public bool IsChallengeGame { get { return false; }}
	
	public int levelCount = 2;
	
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
		
	}
	
    void Awake()
    {
		currentVisibleLevel = currentLevel;
		currentVisibleSublevel = currentSublevel;
		currentMission = GetCurrentMission();
		completedMission = false;
	}
	
	// Meta is a string thats only used in 1 instance right now: If you helped your teammates make a shot
	public void LogEvent(MissionEvent missionEvent, string meta, int score)
	{
		// Events are ignored while no mission is set or while a completed mission waits for
		// UpdateUI.
		if(currentMission == null || completedMission)
		{
			return;
		}
		
		// *Before* was only checking events against the current mission, but we need to trigger from a score event to the mission,
		// so that means we watch all of the score events -- but only increments the current mission
		if(!IsChallengeGame)
		{
			return;
		}
		
		// This is how we associate score events with the current mission
		if(currentMission.targetEvent != missionEvent)
			return;
	
		UpdateMission(missionEvent, meta, score);
	}
	
	// This method is only called on a score to update visible elements in the progress bar
	void UpdateMission(MissionEvent missionEvent, string meta, int score)
	{
		if(currentMission == null)
		{
			return;
		}
		
    	// Progress accumulates until CompleteMission resets it to 0.
    	currentProgress += score;
	}
	
	public int GetPointsLeftForCurrentMission()
	{
		// A target of exactly 1 has no points to count down, so it reports -1 like a missing
		// mission.
		if(currentMission == null || currentMission.targetScore == 1)
		{
			return -1;
		}
		// Clamped so the bar never shows a negative count or more than 1000, e.g. target 50 with
		// 60 counted gives 0.
		return Mathf.Clamp(currentMission.targetScore - currentProgress, 0, 1000);
	}
	
	void CompleteMission()
	{
		if(completedMission)
		{
			return;
		}
		
		if(currentMission == null)
		{
			return;
		}
		
		Debug.Log("Completed mission: " + currentMission.id);
		currentSublevel++;
		
		currentProgress = 0;
		
		// Three sublevels per level: after the third completion the level goes up and the sublevel
		// wraps back to 1.
		if(currentSublevel >= 4)
		{
			currentLevel++;
			currentSublevel = 1;
		}

		// Blocks further logging and a second completion until UpdateUI clears it.
		completedMission = true;
		
		if(completedMissionEvent != null)
		{
			// The bool is true only when this completion also finished a level, since sublevel was
			// just reset to 1.
			completedMissionEvent(currentMission, currentSublevel == 1);
		}
	}
	
	// Manual update called in sync after the points are already counted as awarded
	public void UpdateUI()
	{
		// Copies the real progress to the visible fields only now, so the board does not move
		// before the points have been shown as awarded.
		currentVisibleLevel = currentLevel;
		currentVisibleSublevel = currentSublevel;
		currentMission = GetCurrentMission();
		completedMission = false;
	}
	
	// Very simple method that returns the mission in the Array with the provided id
	private Mission MissionForID(string id)
	{
		// Returns the first match, so a duplicate id hides later rows.
		foreach(Mission m in missions)
		{
			if(m.id == id)
			{
				return m;
			}
		}
		Debug.Log("Didn't find mission with id: " + id);
		return null;
	}
	
	private Mission GetCurrentMission()
	{
		return null;
	}
	
	// Nice short hand version for a reminder of what the array holds
	public string ModeStrForScope(MissionScope scope)
	{
		string[] modes = new string[]{"Practice", "Arcade", "Hotspots", "Shootout"};
		// Throws IndexOutOfRangeException for any scope value outside 0 to 3.
		return modes[(int)scope];
	}

	public void Save(){ }
	
	// The missions come from the CSV file parsed by this method
	public void SetDatabase(string data)
	{
		char[] enter = {'\r', '\n'};
		char[] comma = {','};
		
		ArrayList missionsTemp = new ArrayList();
		
		string[] lines = data.Split(enter);
	
		string[] words;
		
		int i = 0;
		foreach(string line in lines)
		{
			i++;
			
			// At most 6 fields, so commas inside the last column stay in words[5]; rows with fewer
			// than 6 fields throw when words[2] to words[5] are read.
			words = line.Split(comma, 6);
			
			// Skips blank rows, the header row starting with "ID" and section rows whose first
			// cell contains "Level".
			if(words.Length > 1 && words[0] != string.Empty && words[0] != "ID" && !words[0].Contains("Level"))
			{
				Mission m = new Mission();
				m.id = words[0];
				m.description = words[1];
				
				Debug.Log (words[0]);
				
				
				if(words[2].ToLower() == "score")
				{
					m.targetEvent = MissionEvent.Score;
				}
				else if(words[2].ToLower() == "dunk")
				{
					m.targetEvent = MissionEvent.Dunk;
				}
				else if(words[2].ToLower() == "chain")
				{
					m.targetEvent = MissionEvent.Chain;
				}
				else if(words[2].ToLower() == "round")
				{
					m.targetEvent = MissionEvent.Round;
				}
				else
				{
					// An unknown event name leaves targetEvent at its default value rather than
					// skipping the row.
					Debug.Log ("Error, didn't find mission event named: " + words[2]);
				}
				m.targetEventMetadata = words[3];

				m.targetScore = Utilityx.ParseInt(words[4]);
				
				if(words[5].ToLower() == "game")
				{
					m.scope = MissionScope.Game;
				}
				else if (words[5].ToLower() == "global")
				{
					m.scope = MissionScope.Global;
				}
				else
				{
					
					Debug.Log ("Error, didn't find mission scope named: " + words[5].ToLower());
				}
				
				missionsTemp.Add (m);
			}
		}
		
		// Replaces the whole mission array; an input with no valid rows gives an empty array.
		missions = missionsTemp.ToArray(typeof(Mission)) as Mission[];
	}
	
	void scoreEvent()
	{
	}	
}

[System.Serializable]
public class FacebookFriend
{
	public string id;
	public string name;
	public Texture2D icon;
	
	public FacebookFriend(){}
	public FacebookFriend(string i, string n)
	{
		id = i;
		name = n;
	}
	
	public int currentLevel = -1;
	
	public System.Collections.Generic.List<int> highScores = new System.Collections.Generic.List<int>();
}
