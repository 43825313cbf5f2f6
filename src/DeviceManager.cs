/*
 * Sets device-wide input and frame-rate options in Awake. It exposes the active instance through
 * i, which OnEnable sets and OnDisable clears, so i is null while the component is disabled.
 */
using UnityEngine;

public class DeviceManager : MonoBehaviour
{
	public bool amazonAppStore;
	
	public bool simulateIPad = false;
	public bool debugMuteAudio = false;

	private static DeviceManager instance;
	public static DeviceManager i
	{
		get
		{
			return instance;	
		}
	}
	
	void OnEnable()
	{
		instance = this;	
	}
	
	void OnDisable()
	{
		instance = null;	
	}
	
	void Awake()
	{
		Input.multiTouchEnabled = true;
		Application.targetFrameRate = 60;
	}
	
	public bool IsiPad()
	{
		return false;
	}
	
	public bool IsJailbroken()
	{
        return false;
	}
	
	public string OSVersion()
	{
		Debug.Log(SystemInfo.operatingSystem);
			
		return SystemInfo.operatingSystem;
	}
	
}
