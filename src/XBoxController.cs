/*
 * Reads a controller's A and B buttons by mapping those names to Unity joystick key names, a map
 * that OnEnable builds. The enabled instance is exposed as main.
 */
using UnityEngine;

public class XBoxController : MonoBehaviour
{
	public static XBoxController main;
	
	private System.Collections.Generic.Dictionary<string, string> buttonDict;
	
	void OnEnable()
	{
		main = this;
		
		buttonDict = new System.Collections.Generic.Dictionary<string, string>();
		buttonDict["A"] = "joystick button 16";
		buttonDict["B"] = "joystick button 17";
	}
	
	void OnDisable()
	{
		main = null;	
	}
	
	/// <summary>
	/// Names other than A and B are logged and read as not pressed; GetButtonDown and GetButtonUp
	/// follow the same rule.
	/// </summary>
	public bool GetButton(string name)
	{
		if(buttonDict.ContainsKey(name))
		{
			return Input.GetKey(buttonDict[name]);
		} else
		{
			Debug.Log("Didn't find XBox Controller Button named: " + name);	
		}
		
		return false;
	}
	
	public bool GetButtonDown(string name)
	{
		if(buttonDict.ContainsKey(name))
		{
			return Input.GetKeyDown(buttonDict[name]);
		} else
		{
			Debug.Log("Didn't find XBox Controller Button named: " + name);	
		}
		
		return false;
	}
	
	public bool GetButtonUp(string name)
	{
		if(buttonDict.ContainsKey(name))
		{
			
			return Input.GetKeyUp(buttonDict[name]);
		} else
		{
			Debug.Log("Didn't find XBox Controller Button named: " + name);	
		}
		
		return false;
	}
	
	/// <summary>
	/// Axis names skip the button map and go straight to the Input Manager.
	/// </summary>
	public float GetAxis(string name)
	{
		return Input.GetAxis(name);	
	}
}
