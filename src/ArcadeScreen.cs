/*
 * Runs the arcade main menu: Awake records where each main button sits, Show places the buttons
 * and starts a staggered intro of logo and buttons, and Hide switches off every child renderer and
 * button and stops the intro. When the user has given access, the fourth button is hidden and the
 * three before it shift one slot later to fill its place. A login while the menu is visible
 * rebuilds it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArcadeScreen : SingletonScript<ArcadeScreen>
{	
	public    Transform      logoTransform;
	public    Transform[]    logoTextTransforms;
	
	public    Transform      backgroundBottomTransform;
	
	public    Transform      bagLogoTransform;
	public    Transform      bagLogoBlurTransform;
	
	public TextureFader challengesFader;
	
	public MiniCoinUI miniCoinUI;
	
	public    UIButton       titleButton;
	public    UIButton[]     mainButtons;
	
	public    UIButton       settingsButton;
			
	public    TracingPath    path;
	
	/// <summary>
	/// Filled in Awake in mainButtons order, so entry n is button n's scene position; Show reads it
	/// on every call.
	/// </summary>
	List<Vector3>            startButtonPos = new List<Vector3>();
	
	bool visible = false;
	
	void OnEnable()
	{
		// Subscribed only while enabled, so a disabled menu gets no login callbacks.
		ParseUserManager.loggedInEvent += loggedInEvent;
	}
	
	void OnDisable()
	{
		ParseUserManager.loggedInEvent -= loggedInEvent;
	}
	
	void Awake()
	{
		foreach(var uiButton in mainButtons)
		{
			startButtonPos.Add(uiButton.transform.position);
		}
		
		// The fader runs only while the current level is below 5.
		challengesFader.enabled = ( SingletonScript<LevelManager>.i.CurrentLevel < 5 );
		
		transform.SetVisibility(false);
	}

	public void Show()
	{		
		settingsButton.Show();
		
		logoTransform.SetVisibility(false);
		
		backgroundBottomTransform.GetComponent<Renderer>().enabled = true;
		
		StartCoroutine("ShowTitleButtonsHelper");
		
		if ( SingletonScript<ParseUserManager>.i.UserHasGivenAccess )
		{
			// Example: buttons 0, 1 and 2 move into slots 1, 2 and 3, filling the slot of the
			// hidden button 3 and leaving slot 0 empty; button 4 stays in slot 4.
			mainButtons[0].transform.position = startButtonPos[1];
			mainButtons[1].transform.position = startButtonPos[2];
			mainButtons[2].transform.position = startButtonPos[3];
			mainButtons[4].transform.position = startButtonPos[4];
			
			mainButtons[3].Hide();
		}
		else
		{
			// Without access, every button returns to its own slot; startButtonPos has one entry
			// per button.
			for(var i = 0; i < startButtonPos.Count; i++)
			{
				mainButtons[i].transform.position = startButtonPos[i];
			}
		}
		
		SingletonScript<UIManager>.i.showArcadeMenu.Play();
		
		visible = true;
	}

	IEnumerator ShowTitleButtonsHelper()
	{
		List<UIButton> buttons = new List<UIButton>(mainButtons);
		
		// Buttons appear in order of their transform names, not in array order.
		buttons.Sort(delegate(UIButton a, UIButton b) { 
		    return a.transform.name.CompareTo(b.transform.name); 
		});
	
		titleButton.Show();
		
		SlideIn.SlideInTransform(bagLogoTransform, 0.5f, Vector3.up * -0.4f);
		
		FadeColor.FadeTransform(backgroundBottomTransform, 0.4f, Colorx.transparentWhite, Color.white);
		
		logoTransform.SetVisibility(true);
		
		logoTextTransforms[0].SetVisibility(false);
		logoTextTransforms[1].SetVisibility(false);
		
		bagLogoBlurTransform.SetVisibility(true);
		
		BerpIn.BerpInTransform(logoTransform, 0.55f, 1.2f);

		StartCoroutine("ShowLogoText");
		
		for (int i = 0; i < buttons.Count; i++)
		{
			// The index skipped here counts in the name-sorted list, not in mainButtons.
			if ( SingletonScript<ParseUserManager>.i.UserHasGivenAccess && i == 3 )
			{
				continue;
			}
			
			buttons[i].Show();
			BerpIn.BerpInTransform(buttons[i].transform, 0.4f, 0.15f);
			FadeIn.FadeInTransform(buttons[i].transform, 0.22f, Colorx.transparentWhite, Color.white);
			
			// Each button starts 0.05 seconds after the one before it.
			yield return new WaitForSeconds(0.05f);
		}
	}
	
	void loggedInEvent()
	{
		if ( !visible ) return;
			
		
		// if login button is visble, reload
		if (mainButtons[3].Visible)
		{
			// Hide then Show reruns the layout and the intro with the current access state.
			Hide ();
			Show();
		}
	}
	
	IEnumerator ShowLogoText()
	{
		// The second logo text slides in at 0.6 seconds, and the first follows 0.2 seconds later
		// over a longer 0.7 seconds.
		yield return new WaitForSeconds(0.6f);
		
		logoTextTransforms[1].SetVisibility(true);
 		
		SlideIn.SlideInTransform(logoTextTransforms[1], 0.4f, new Vector3(-0.2f, 0.0f, 0.0f));
		FadeColor.FadeTransform(logoTextTransforms[1], 0.4f, Colorx.transparentWhite, Color.white);
		
		yield return new WaitForSeconds(0.2f);
		
		logoTextTransforms[0].SetVisibility(true);

		SlideIn.SlideInTransform(logoTextTransforms[0], 0.7f, new Vector3(-0.3f, 0.0f, 0.0f));
		FadeColor.FadeTransform(logoTextTransforms[0], 0.7f, Colorx.transparentWhite, Color.white);
	}
	
	public void Hide()
	{		
		// Collects every renderer and button under this object, so everything below it is switched
		// off, not only the named parts.
		Renderer[] rends = GetComponentsInChildren<Renderer>();
		UIButton[] ctrlButtons = GetComponentsInChildren<UIButton>();
		
		foreach(Renderer r in rends)
			r.enabled = false;
		
		foreach(UIButton b in ctrlButtons)
			b.Hide();
	
		logoTransform.SetVisibility(false);
		
		backgroundBottomTransform.GetComponent<Renderer>().enabled = false;
		
		visible = false;
		
		// Stopped by name because they were started by name; it only stops a coroutine when both
		// use the string form.
		StopCoroutine("ShowLogoText");
		StopCoroutine("ShowTitleButtonsHelper");
	}	

}
