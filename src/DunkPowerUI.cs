/*
 * Drives the dunk meter from the main player's DunkPower and arms a dunk once the meter is full.
 * Update polls the power, animating rises through AnimateHelper and snapping other changes. A rise
 * ending at 0.99 or more locks the bar as full until Reset, which runs on each new game and after
 * each dunk shot. The hiding flag blocks Hide and cuts short the end of a running animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DunkPowerUI : SingletonScript<DunkPowerUI>
{
	public UIButton button;
	public Transform headerTransform;
	public CCText dunkText;
	public GameObject headerBar;
	public ParticleSystem particles;
	public AudioCrumb useCrumb;
	public AudioClip dunkPressedClip;


	/// <summary>
	/// SetVisibileBarSize passes the fill fraction through this range's Lerp to get the vertical
	/// _AlphaTex offset.
	/// </summary>
	private Rangef headerBarRange = new Rangef(.38f, -.4f);
	private float currentSize;
	public float CurrentSize
	{
		get{ return currentSize; }
	}

	private bool visible;
	public bool Visible
	{
		get{ return visible; }
	}

	private bool isFull;
	public bool IsFull
	{
		get{ return isFull; }
	}

	private Coroutine animationCoroutine;

	private bool animating;
	
	private bool hiding;



	void OnEnable()
	{
		GameManager.newGameEvent += newGameEvent;
		CourtManager.shootEvent += shootEvent;
	}

	void OnDisable()
	{
		GameManager.newGameEvent -= newGameEvent;
		CourtManager.shootEvent -= shootEvent;
	}
	
	private void newGameEvent(GameType gameType, bool firstGame)
	{
		Reset();
	}

	void Start()
	{
		currentSize = 0;
		SetVisibileBarSize(0);
		particles.Stop();
	}

	void Update()
	{
		if (PlayerManager.i.MainPlayer == null || !visible)
			return;
		
		float power = PlayerManager.i.MainPlayer.DunkPower;

		if (isFull)
		{
			return;
		}
		
		if (!animating)
		{
			if (currentSize < power)
			{
				animationCoroutine = StartCoroutine(AnimateHelper(currentSize, power, .5f));
				currentSize = power;
			}

			// Covers changes that are not rises: with currentSize 0.5 and power 0.3, no animation
			// starts and the bar snaps to 0.3.
			if (!animating && power > 0 && power < .99f)
			{
				currentSize = PlayerManager.i.MainPlayer.DunkPower;
				SetVisibileBarSize(currentSize);
			}
		}
	}
	
	private void shootEvent(Player player, Ball ball, ShotType shotType)
	{
		// If the ball wasn't dunked, don't change the UI
		if (shotType != ShotType.Dunk)
			return;

		Reset();
	}
	
	private IEnumerator AnimateHelper(float inOffset, float outOffset, float length)
	{
		float timer = 0;
		
		animating = true;
		
		while (timer < length)
		{
			float size = Mathfx.Hermite(inOffset, outOffset, timer / length);
			SetVisibileBarSize(size);			
			
			timer += Time.unscaledDeltaTime;
			
			yield return null;
		}
		
		animating = false;
		
		if (hiding)
			yield break;
		
		SetVisibileBarSize(outOffset);
		
		// Only a rise that leaves currentSize at 0.99 or more arms the dunk; Drain's downward run
		// never does.
		if (outOffset > inOffset && currentSize >= .99f)
		{
			particles.Play();
			isFull = true;
			dunkText.GetComponent<Renderer>().enabled = true;
			
			BerpIn b = BerpIn.BerpInTransform(dunkText.transform, .3f, .01f);
			b.scaleZ = false;
		}
	}
	
	private void SetVisibileBarSize(float alpha)
	{
		headerBar.GetComponent<Renderer>().material.SetTextureOffset("_AlphaTex", new Vector2(0, headerBarRange.Lerp(alpha)));
	}
	
	private void ButtonPressed(UIButton button)
	{
		AudioManager.i.PlayClip(dunkPressedClip);
		
		// The pressed clip plays on every press, but the dunk happens only while the bar is full.
		if (isFull)
			DunkManager.i.Dunk(PlayerManager.i.MainPlayer);
	}

	public void Reset()
	{
		if (animationCoroutine != null)
			StopCoroutine(animationCoroutine);
		animating = false;
		currentSize = 0;
		SetVisibileBarSize(0);
		isFull = false;
		particles.Stop();
		headerBar.GetComponent<Renderer>().material.SetColor("_MainColor", Color.white);
	}

	public void Drain()
	{
		// Eases from the current fill to empty over 0.4s, while currentSize is zeroed at once.
		animationCoroutine = StartCoroutine(AnimateHelper(currentSize, 0, .4f));
		currentSize = 0;
	}

	public void Show()
	{
		Utilityx.SetVisibility(headerTransform, true);
		visible = true;
		
		// Show button
		button.Show();


		dunkText.GetComponent<Renderer>().enabled = false;
	}
	
	public void FadeAndHide()
	{
		StartCoroutine("FadeAndHideHelper");
	}
	
	private IEnumerator FadeAndHideHelper()
	{
		hiding = true;
		particles.Stop();
		
		BerpOut.BerpOutTransform(headerTransform, 1, 1.4f);

		float timer = 0;
		float length = .68f;
		while (timer < length)
		{
			// The whole object fades to transparent over 0.68s while the header scales out. The
			// header's colour is set back to white before it is hidden, so the next Show starts
			// opaque.
			Utilityx.SetColor(transform, Color.Lerp(Color.white, Colorx.transparentWhite, timer/length));
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
			
		Utilityx.SetColor(headerTransform, Color.white);
		Utilityx.SetVisibility(headerTransform, false);
		visible = false;
		
		// Hide button
		button.Hide();
		
		hiding = false;
	}
	
	public void Hide(bool immediately=false)
	{
		// Skipped while FadeAndHideHelper or HideHelper is running, since those coroutines finish
		// the hide themselves.
		if (!visible || hiding)
			return;
		
		Utilityx.SetVisibility(headerTransform, false);
		visible = false;
		
		// Hide button
		button.Hide();
		
		if (animationCoroutine != null)
			StopCoroutine(animationCoroutine);
		// A rise cut short here runs again from empty on the next Show.
		if (animating)
			currentSize = 0;
		animating = false;
	}
	
	private IEnumerator HideHelper()
	{
		hiding = true;
		particles.Stop();
		
		SlideOut.SlideOutTransform(transform, .55f, Vector3.right * -.3f);
		
		yield return new WaitForSeconds(.45f);
		
		Utilityx.SetVisibility(headerTransform, false);
		visible = false;
		
		// Hide button
		button.Hide();
		
		hiding = false;
	}
}
