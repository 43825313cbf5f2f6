/*
 * A pressable button that starts hidden with its collider off. After Show, the HandleInput
 * coroutine raycasts against the button's own layer each frame. It applies the pressed look (index
 * 1) while the press stays on the button, and InputUp puts back the normal look. A completed click
 * sends messageName to target, plays buttonCrumb and broadcasts ClickedButton to this object and
 * its children. Show and Hide broadcast ShowButton and HideButton for helper components. Static
 * helpers find buttons by GameObject name.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Button class which handles highlighting and posting messages when pressed
public class UIButton:MonoBehaviour
{
	/// <summary>
	/// Index 0 is the normal look, 1 the pressed look and 2 the disabled look.
	/// </summary>
	public Texture2D[] textures;
	/// <summary>
	/// Same indices as textures: 0 normal, 1 pressed, 2 disabled. Each look is applied only when
	/// the array is long enough.
	/// </summary>
	public Color[] colors;
	public GameObject target;
	/// <summary>
	/// Sent to target with this button as the argument. RequireReceiver makes Unity report an error
	/// when nothing on target handles it.
	/// </summary>
	public string messageName;
	/// <summary>
	/// When set, InputUp puts back the child renderer colors captured at press time instead of
	/// applying colors[0].
	/// </summary>
	public bool saveColors;
	public AudioCrumb buttonCrumb;
	/// <summary>
	/// True from InputDown until InputUp. It keeps colors from being saved again while a press is
	/// held and decides whether a release counts as a click.
	/// </summary>
	protected bool clicking = false;
	protected Camera raycastCamera;
	protected bool visible = false;
	private List<Color> savedColors = new List<Color>();
	private bool acceptsInput = true;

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
	 
	/// <summary>
	/// While visible, true restarts HandleInput (it is stopped first so only one copy runs). False
	/// stops every coroutine on this component. While hidden, only the flag changes, and Show reads
	/// it later.
	/// </summary>
	public bool AcceptsInput
	{
		get
		{
			return acceptsInput;
		}
		set
		{
			acceptsInput = value;
			if (visible)
			{
				if (value)
				{
					StopCoroutine("HandleInput");
					StartCoroutine("HandleInput");
				}
				else if (!value)
				{
					StopAllCoroutines();
				}
			}
		}
	}
	
	public bool Visible
	{
		get
		{
			return visible;
		}
	}
	
	/// <summary>
	/// The button stays invisible and cannot be hit until Show is called.
	/// </summary>
	void Awake()
	{
		Screenx.SetVisibility(transform, false);
		Utilityx.SetCollider(transform, false);
		acceptsInput = true;
		visible = false;
	}
	
	/// <summary>
	/// If no camera has been assigned, layer 30 raycasts through the MainCamera-tagged camera and
	/// every other layer through the UICamera-tagged one.
	/// </summary>
	void Start()
	{
		if (raycastCamera == null)
		{
			if (gameObject.layer == 30)
			{
				raycastCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
			}
			else
			{
				raycastCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
			}
		}
	}
	
	/// <summary>
	/// A press counts only if its first frame hit this object. Each following frame it stays
	/// pressed while the ray still hits this object and the vertical drift from the start is under
	/// 35 input units. For example, pressing at y = 200 and dragging to y = 240 cancels it.
	/// Missing, moving onto another object or drifting releases it with InputUp(false). Releasing
	/// the input while still clicking gives InputUp(true).
	/// </summary>
	public virtual IEnumerator HandleInput()
	{
		GameObject startedOnButton = null;
		Vector3 startPos = Vector3.zero;
		while (true)
		{
			while (!Inputx.InputDown())
			{
				yield return null;
			}
			do
			{
				Ray touchRay = raycastCamera.ScreenPointToRay(Inputx.InputPosition());
				// The raycast mask holds only this object's layer. Layer 8, for example, gives
				// mask 256.
				LayerMask layerMask = 1 << gameObject.layer;
				RaycastHit hitDetails;
				if (Physics.Raycast(touchRay, out hitDetails, Mathf.Infinity, layerMask) == true)
				{
					if (Inputx.InputDownStart())
					{
						startedOnButton = hitDetails.transform.gameObject;
						startPos = Inputx.InputPosition();
					}
					if (startedOnButton != null)
					{
						if (hitDetails.transform.gameObject == gameObject && startedOnButton == gameObject)
						{
							if (Mathf.Abs(startPos.y-Inputx.InputPosition().y) < 35)
							{
								InputDown();
							}
							else
							{
								if (clicking)
								{
									InputUp(false);
								}
							}
						}
						else
						{
							if (clicking)
							{
								InputUp(false);
							}
						}
					}

				}
				else
				{
					if (clicking)
					{
						InputUp(false);
					}
				}
				yield return null;
			}
			while (Inputx.InputDown() && startedOnButton == gameObject && clicking);
			if (clicking)
			{
				InputUp(true);
			}
			startedOnButton = null;
		}		
	}
	
	/// <summary>
	/// Ignores the hit details and does the same as the plain overload.
	/// </summary>
	public virtual void InputDown(RaycastHit hitDetails)
	{
		InputDown();
	}
		
	/// <summary>
	/// Called every frame while a press holds. The !clicking check captures saved colors only on
	/// the first frame.
	/// </summary>
	public virtual void InputDown()
	{
		if (saveColors && !clicking)
		{
			
			Renderer[] allRenderers = GetComponentsInChildren<Renderer>();
			savedColors.Clear();
			for (int i = 0; i < allRenderers.Length; i++)
			{
				savedColors.Add(allRenderers[i].material.color);
			}
		}
		if (textures.Length >= 2 && GetComponent<Renderer>())
		{
			GetComponent<Renderer>().material.mainTexture = textures[1];
		}
		if (colors.Length >= 2)
		{
			Utilityx.SetColor(transform, colors[1]);
		}
		clicking = true;
	}
	
	/// <summary>
	/// Saved colors are restored only when the child renderer count still matches the count at
	/// press time; otherwise a message is logged and the colors stay as they are. ClickedButton is
	/// always broadcast with the finished flag, so listeners can tell a click from a cancel.
	/// </summary>
	public virtual void InputUp(bool finished)
	{
		if (textures.Length >= 1 && GetComponent<Renderer>())
		{
			GetComponent<Renderer>().material.mainTexture = textures[0];
		}
		if (colors.Length >= 1)
		{
			if (saveColors)
			{
				Renderer[] allRenderers = GetComponentsInChildren<Renderer>();
				if (allRenderers.Length == savedColors.Count)
				{
					for (int i = 0; i < allRenderers.Length; i++)
					{
						allRenderers[i].material.color = savedColors[i];
					}
				}
				else
				{
					Debug.Log("Saved colors don't match on button "+gameObject.name);
				}
			}
			else
			{
				Utilityx.SetColor(transform, colors[0]);
			}
		}
		clicking = false;
		if (finished)
		{
			if (target)
			{
				target.SendMessage(messageName, this, SendMessageOptions.RequireReceiver);
			}
			buttonCrumb.Play();
		}
		gameObject.BroadcastMessage("ClickedButton", finished, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Does what a completed click does, without the visual swaps and without checking visibility
	/// or AcceptsInput.
	/// </summary>
	public void ForceClick()
	{
		if (target)
		{
			target.SendMessage(messageName, this, SendMessageOptions.RequireReceiver);
		}
		buttonCrumb.Play();
		gameObject.BroadcastMessage("ClickedButton", true, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// The disabled look (index 2) is used only when at least three entries exist; enabling goes
	/// back to index 0.
	/// </summary>
	public virtual void SetAcceptsInput(bool accept)
	{
		if (textures.Length >= 3 && GetComponent<Renderer>())
		{
			if (!accept)
			{
				GetComponent<Renderer>().material.mainTexture = textures[2];
			}
			else
			{
				GetComponent<Renderer>().material.mainTexture = textures[0];
			}
		}
		if (colors.Length >= 3)
		{
			if (!accept)
			{
				Utilityx.SetColor(transform, colors[2]);
			}
			else
			{
				Utilityx.SetColor(transform, colors[0]);
			}
		}
		AcceptsInput = accept;
	}
	
	public virtual void Show()
	{
		if (acceptsInput)
		{
			StopCoroutine("HandleInput");
			StartCoroutine("HandleInput");
		}
		Screenx.SetVisibility(transform, true);
		Utilityx.SetCollider(transform, true);
		visible = true;
		gameObject.BroadcastMessage("ShowButton", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void Hide(bool immediately)
	{
		StopCoroutine("HandleInput");
		Screenx.SetVisibility(transform, false);
		Utilityx.SetCollider(transform, false);
		visible = false;
		gameObject.BroadcastMessage("HideButton", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void Hide()
	{
		Hide(false);
	}
	
	/// <summary>
	/// Returns null when no object has the name. When the object exists but has no UIButton,
	/// GetComponent gives null, so null is returned in both cases, with a log message.
	/// </summary>
	public static UIButton Show(string name)
	{
		GameObject buttonObject = GameObject.Find(name);
		if (buttonObject != null)
		{
			UIButton button = buttonObject.GetComponent<UIButton>();
			if (button)
			{
				button.Show();
			}
			else
			{
				Debug.Log("Couldn't find button component on: "+name);
			}
			return button;
		}
		else
		{
			Debug.Log("Couldn't find button named: "+name);
		}
		return null;
	}
	
	public static void Hide(string name)
	{
		GameObject buttonObject = GameObject.Find(name);
		if (buttonObject != null)
		{
			UIButton button = buttonObject.GetComponent<UIButton>();
			if (button)
			{
				button.Hide();
			}
			else
			{
				Debug.Log("Couldn't find button component on: "+name);
			}
		}
		else
		{
			Debug.Log("Couldn't find button named: "+name);
		}
	}
	
	public static UIButton Find(string name)
	{
		GameObject buttonObject = GameObject.Find(name);
		if (buttonObject != null)
		{
			return buttonObject.GetComponent<UIButton>();
		}
		return null;
	}
	
	/// <summary>
	/// Tests whether anything on layer 31 lies under the current input position. It does not check
	/// that what it hits is a UIButton.
	/// </summary>
	public static bool StartedOnButton(Camera raycastCamera)
	{
		Ray touchRay = raycastCamera.ScreenPointToRay(Inputx.InputPosition());
		RaycastHit hitDetails;
		LayerMask layerMask = 1 << 31;
		return Physics.Raycast(touchRay, out hitDetails, Mathf.Infinity, layerMask);
	}
}
