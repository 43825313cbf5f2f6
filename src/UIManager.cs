/*
 * Plays interface sounds chosen by UISound, and Awake prepares a persistent looping AudioSource
 * for coin counting. NewGame hides the coin display and the vignette, and EndGame gives callers a
 * one-second coroutine to wait on.
 */
using UnityEngine;
using System.Collections;

public enum UISound
{
	MainButton,
	BackButton,
	AltButton,
	Swipe,
	SwipeAlt,
	Switch
}

public class UIManager : SingletonScript<UIManager>
{
	public AudioCrumb mainButtonCrumb;
	public AudioCrumb altButtonCrumb;
	public AudioCrumb backButtonCrumb;
	public AudioCrumb swipeCrumb;
	public AudioCrumb swipeAltCrumb;
	public AudioCrumb selectButton;
	public AudioCrumb buyCrumb;
	public AudioCrumb startGame;
	public AudioCrumb panCamera;
	public AudioCrumb showDialog;
	public AudioCrumb showArcadeMenu;
	public AudioCrumb storeBuyCoins;
	public AudioClip scrollerBounceBackClip;
	public AudioCrumb powerupShow;
	public AudioCrumb bigPowerupShow;
	public AudioCrumb basketScore;
	public AudioCrumb powerupScore;
	public AudioCrumb bigPowerupScore;
	
	public AudioClip countCoinsClip;
	
	public AnimationCurve slideInCurve;
	
	public AudioClip[] cheerClips;
	public AudioClip[] newHighScoreClips;
	
	public Color buttonDownColor;
	
	[HideInInspector]
	public AudioSource countCoinsSource;
	
	/// <summary>
	/// DontDestroyOnLoad keeps the coin counter object alive across scene loads, and its source
	/// only has the clip set to loop; nothing here starts it.
	/// </summary>
	void Awake()
	{
		//create coin counter source
		GameObject coinCounter = new GameObject("Coin Counter");
		DontDestroyOnLoad(coinCounter);
		
		countCoinsSource = coinCounter.AddComponent<AudioSource>();
		countCoinsSource.clip = countCoinsClip;
		countCoinsSource.loop = true;
	}
	
	/// <summary>
	/// Switch shares the main button sound, and any UISound value without a case plays nothing.
	/// </summary>
	public void PlaySound(UISound s)
	{
		switch(s)
		{
			case UISound.MainButton:
			case UISound.Switch:
				mainButtonCrumb.Play();
				break;
				
			case UISound.AltButton:
				altButtonCrumb.Play();
				break;
			
			case UISound.BackButton:
				backButtonCrumb.Play();
				break;
				
			case UISound.Swipe:
				swipeCrumb.Play();
				break;
				
			case UISound.SwipeAlt:
				swipeAltCrumb.Play();
				break;
		}
	}
	
	public void NewGame(bool firstGame)
	{
		//hide coins
		CoinUI.i.Hide();
		
		SingletonScript<Vignette>.i.Hide();
	}
	
	/// <summary>
	/// Returns the Coroutine so that a caller can yield on it; it finishes after one second of
	/// scaled time.
	/// </summary>
	public Coroutine EndGame()
	{
		return StartCoroutine(EndGameHelper());	
	}
	
	private IEnumerator EndGameHelper()
	{
		yield return new WaitForSeconds(1f);
	}
}
