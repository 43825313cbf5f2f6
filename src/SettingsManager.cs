/*
 * Holds the tilt setting and whether a review was requested, loaded from PlayerPrefs in Awake and
 * written back as 1 or 0 on each change.
 */
using UnityEngine;

public class SettingsManager : SingletonScript<SettingsManager> {
	
	bool tilt;
	public bool Tilt{
		get{return tilt;}
	}
	
	bool askedToLeaveAReview;
	public bool AskedToLeaveAReview{
		get{return askedToLeaveAReview;}
		set{
			askedToLeaveAReview = value;
			PlayerPrefs.SetInt("AskedToLeaveAReview", value ? 1 : 0);			
		}
	}
	
	void Awake(){
		tilt = PlayerPrefs.GetInt("Tilt",0)==1;
		askedToLeaveAReview = PlayerPrefs.GetInt("AskedToLeaveAReview",0)==1;
	}

	public void ToggleTilt(){
		tilt = !tilt;
		PlayerPrefs.SetInt("Tilt",tilt ? 1 : 0);
	}
}
