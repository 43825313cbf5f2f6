/*
 * Makes a CCText editable by tapping it. A tap on the object opens the touch-screen keyboard with
 * the current text. While the keyboard is open, what has been typed is copied into the text every
 * 0.05 s, cut to 15 characters. When the keyboard closes, the final text is sent to target as
 * messageName. HandleInput must be started by Show or by setting Editable to true.
 */
using System.Collections;
using UnityEngine;

public class UIEditableText:MonoBehaviour
{
	public GameObject target;
	public string messageName;
	private bool editable = true;
	private bool inputtingText = false;
	private CCText textMesh;
	private Camera raycastCamera;
	
	public bool Editable
	{
		get
		{
			return editable;
		}
		set
		{
			// Setting false stops all coroutines, including an open keyboard's copying loop, so
			// target gets no message for that edit. inputtingText is reset so the next tap can
			// open the keyboard again.
			editable = value;
			if (editable)
			{
				StartCoroutine("HandleInput");
				GetComponent<Collider>().enabled = true;
			}
			else
			{
				StopAllCoroutines();
				inputtingText = false;
				GetComponent<Collider>().enabled = false;
			}
		}
	}
	
	public Camera RaycastCamera
	{
		get
		{
			return raycastCamera;
		}
		set
		{
			raycastCamera = value;
		}
	}
	
	void Awake()
	{
		raycastCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
		textMesh = GetComponent<CCText>();
	}
	
	/// <summary>
	/// Waits 0.3 s before it first listens. After each press it waits for release, so one held
	/// press opens the keyboard at most once.
	/// </summary>
	IEnumerator HandleInput()
	{
		yield return new WaitForSeconds(0.3f);
		while(true)
		{
			while (!Inputx.InputDown() || !editable)
			{
				yield return null;
			}
			if (Inputx.InputDown())
			{
				Ray touchRay = raycastCamera.ScreenPointToRay(Inputx.InputPosition());
				// Only this object's layer is raycast, and only a hit on this very object opens
				// the keyboard.
				LayerMask layerMask = 1 << gameObject.layer;
				RaycastHit hitDetails;
				if (Physics.Raycast(touchRay, out hitDetails, Mathf.Infinity, layerMask) == true)
				{
					if (hitDetails.transform.gameObject == gameObject)
					{
						InputUp(true);	
					}
				}
				yield return null;
			}
			while (Inputx.InputDown())
			{
				yield return null;
			}
		}
	}
	
	public virtual void Show()
	{
		StartCoroutine("HandleInput");
		Screenx.SetVisibility(transform, true);
		GetComponent<Collider>().enabled = true;
	}
	
	public virtual void Hide()
	{
		StopCoroutine("HandleInput");
		Screenx.SetVisibility(transform, false);
		GetComponent<Collider>().enabled = false;
	}
	
	/// <summary>
	/// The finished argument is ignored. A new keyboard opens only when none is already in use.
	/// </summary>
	void InputUp(bool finished)
	{
		if (!inputtingText)
		{
			StartCoroutine(InputTextHelper());
		}
	}
	
	IEnumerator InputTextHelper()
	{
		TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open(textMesh.Text, TouchScreenKeyboardType.ASCIICapable);
		inputtingText = true;
		while (keyboard.active)
		{
			// For example, 20 typed characters show as the first 15.
			if (keyboard.text.Length <= 15)
			{
				textMesh.Text = keyboard.text;
			}
			else
			{
				textMesh.Text = keyboard.text.Substring(0, 15);
			}
			yield return new WaitForSeconds(0.05f);
		}
		// Runs once keyboard.active turns false, with the last text mirrored into the CCText.
		if (target != null)
		{
			target.SendMessage(messageName, textMesh.Text, SendMessageOptions.RequireReceiver);
		}
		inputtingText = false;
	}
}
