using UnityEngine;
using System;

[Serializable]
public class Achievement
{
	public string name;
	
	public string androidID;
	public string macName;

	[HideInInspector]
	public bool completed;
	
	public Achievement(string n, string a, string m)
	{
		name = n;
		androidID = a;
		macName = m;
	}
}

public class AchievementManager : SingletonScript<AchievementManager>
{
	public Achievement[] achievements;
	
	void Awake()
	{
		foreach(Achievement a in achievements)
		{
			a.completed = PlayerPrefs.GetInt(a.name, 0) == 1;
		}
	}
	
	public static void ReportAchievement(string name, float completion)
	{
		Achievement a = i.GetAchievement(name);
		if(a == null)
		{
			Debug.Log("Can't find achievement with name: " + name);
			return;
		}
		
		if(a.completed)
		{
			return;
		}
		
		
		if(completion >= 100.0f)
		{
#if UNITY_ANDROID && !NOGPS
			Prime31.PlayGameServices.unlockAchievement(a.androidID, true);
#endif
		}
		
		PlayerPrefsx.SetString("Achievement-" + name, completion.ToString("n0"));
		
		if(completion >= 100.0f)
		{
			PlayerPrefs.SetInt(name, 1);
			a.completed = true;
		}
	}
	
	public Achievement GetAchievement(string name)
	{
		foreach(Achievement a in achievements)
		{
			if(a.name == name)
			{
				return a;
			}
		}
		
		Debug.Log("Achievement not found: " + name);
		
		return null;
	}
}
