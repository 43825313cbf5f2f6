/*
 * Shows and hides a screen by switching every Renderer and UIButton under its object, then sends
 * ShowScreen or HideScreen to the same object so other scripts there can react. The visible field
 * records the last call. Static helpers look a screen up by GameObject name and log when either
 * the object or its component is missing.
 */
using UnityEngine;

public class UIScreen : MonoBehaviour 
{
	protected bool visible = false;
	public bool Visible { get { return visible; } }

	/// <summary>
	/// Every screen starts hidden, so it appears only after Show is called.
	/// </summary>
	public virtual void Awake()
	{
		Hide();
	}

	public virtual void Show()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		UIButton[] buttons = GetComponentsInChildren<UIButton>();

		foreach(Renderer rend in renderers)
		{
			rend.enabled = true;
		}

		foreach(UIButton button in buttons)
		{
			button.Show();
		}

		// DontRequireReceiver lets the message go out even when no script on the object handles
		// it.
		gameObject.SendMessage("ShowScreen", SendMessageOptions.DontRequireReceiver);

		visible = true;
	}

	public virtual void Hide()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		UIButton[] buttons = GetComponentsInChildren<UIButton>();

		foreach(Renderer rend in renderers)
		{
			rend.enabled = false;
		}

		foreach(UIButton button in buttons)
		{
			button.Hide();
		}

		gameObject.SendMessage("HideScreen", SendMessageOptions.DontRequireReceiver);

		visible = false;
	}

	public static UIScreen Show(string name)
	{
		GameObject screenObject = GameObject.Find(name);

		if (screenObject != null)
		{
			UIScreen screen = screenObject.GetComponent<UIScreen>();
			
			if(screen)
			{
				screen.Show();
			}
			else
			{
				Debug.Log("Couldn't find screen component on: " + name);
			}
			
			// Returns null when the object exists without a UIScreen, as well as when no object is
			// found below.
			return screen;			
		}

		Debug.Log("Couldn't find screen named: " + name);
		return null;
	}

	public static void Hide(string name)
	{
		GameObject screenObject = GameObject.Find(name);

		if (screenObject != null)
		{
			UIScreen screen = screenObject.GetComponent<UIScreen>();

			if (screen)
			{
				screen.Hide();
			}
			else
			{
				Debug.Log("Couldn't find screen component on: " + name);
			}			
		}
		else
		{
			Debug.Log("Couldn't find screen named: " + name);
		}
	}

	public static UIScreen Find(string name)
	{
		GameObject screenObject = GameObject.Find(name);

		if (screenObject != null)
		{
			return screenObject.GetComponent<UIScreen>();
		}
		
		Debug.Log("Couldn't find screen named: " + name);
		return null;
	}
}
