/*
 * Chooses between two quality levels at startup and keeps the player's choice in PlayerPrefs.
 * Awake picks a default from the device's shader level and memory, applies the saved or default
 * choice and turns anti-aliasing off. Setting HighQuality saves the choice and raises
 * qualityChangedEvent but does not call SetQualityLevel itself. On each loaded level, fog is
 * turned off when the quality level is 1 or lower.
 */
using UnityEngine;

public class QualityManager : SingletonScript<QualityManager> {
	public bool HighQuality {
		get {
			return highQuality;
		}
		set{
			highQuality= value;
			PlayerPrefs.SetInt("HighQuality", highQuality ? 1 : 0);
			
			if(qualityChangedEvent != null)
				qualityChangedEvent(highQuality);
		}
	}
	
	private bool highQuality;
	
	public static event System.Action<bool> qualityChangedEvent;

	void Awake () {
		int defaultHigh = 1;
		
		int defaultQuality = GetDefaultQuality ();
		
		// For example, shader level 30 with 2048 MB gives level 2 and high quality by default;
		// anything less gives level 1 and low quality.
		if (defaultQuality <= 1){
			defaultHigh = 0;
		}
		else{
			defaultHigh = 1;
		}
		
		highQuality = PlayerPrefs.GetInt("HighQuality", defaultHigh) == 1;
		
		if(highQuality)
			QualitySettings.SetQualityLevel(defaultQuality);
		else
			QualitySettings.SetQualityLevel(1);
		QualitySettings.antiAliasing = 0;
		
		Debug.Log (SystemInfo.graphicsDeviceName);
		Debug.Log ("Using quality level: " + QualitySettings.GetQualityLevel() + " high quality: " + this.highQuality);
	}
	
	public int GetDefaultQuality(){
		if(SystemInfo.graphicsShaderLevel >= 30 && SystemInfo.systemMemorySize >= 1800)
			return 2;
		return 1;
	}
	
	public int GetHighestQuality(){
		if(SystemInfo.graphicsShaderLevel >= 30 && SystemInfo.systemMemorySize >= 1800)
			return 2;
		return 1;
	}
	
	void OnLevelWasLoaded(){
		if(QualitySettings.GetQualityLevel() <= 1)
			RenderSettings.fog = false;
	}
}
