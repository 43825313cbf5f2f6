/*
 * Shows the coin and star totals and glows the coin or star icon when coins are given or spent or
 * stars are earned. OnEnable registers the shared instance and subscribes to CurrencyManager's
 * give and spend events, and OnDisable undoes both. While the screen is visible, LateUpdate polls
 * the managers cached in Start and rewrites a text only when its value changes.
 */
using UnityEngine;

public class CoinUI : UIScreen
{
	public CCText currencyMesh;
	public CCText timeUntilNextHeartText;
	public CCText starsMesh;
	public Transform brokenHeartTransform;
	public Transform rechargeTransform;
	public Transform livesGroupTransform;
	public Transform moneyGroupTransform;
	public Transform coinTransform;
	public Transform starTransform;
	public Transform heartTransform;
	private float startYPos;
	private Vector3 brokenHeartStartPos;
	private Quaternion brokenHeartStartRot;
	private int visibleCoins;
	private float visibleStars;

	private CurrencyManager currencyMan;
	private LevelManager levelMan;

	private static CoinUI s_Instance = null;
	/// <summary>
	/// Finds the scene's CoinUI on first use and caches it; when there is none it logs an error and
	/// returns null, so callers must allow for that.
	/// </summary>
	public static CoinUI i
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(CoinUI)) as CoinUI;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one CoinUI in the scene.");
			}
			
			return s_Instance;
		}
	}



	void OnEnable()
	{
		// Save so we can use for other functions (mainly happens when scene changes up since this object is deactivated but keeps its reference)
		s_Instance = this;

		CurrencyManager.giveCoinsEvent += giveCoinsEvent;
		CurrencyManager.spendCoinsEvent += spendCoinsEvent;
	}

	void OnDisable()
	{
		// Get rid of reference
		s_Instance = null;

		
		CurrencyManager.giveCoinsEvent -= giveCoinsEvent;
		CurrencyManager.spendCoinsEvent -= spendCoinsEvent;
	}

	public override void Awake()
	{
		brokenHeartStartPos = brokenHeartTransform.position;
		brokenHeartStartRot = brokenHeartTransform.rotation;
		// -1 marks the cached totals as never shown, so the first visible LateUpdate writes both
		// texts.
		visibleCoins = -1;
		visibleStars = -1;
	}

	void Start()
	{
		currencyMan = CurrencyManager.i;
		levelMan = LevelManager.i;
		
		currencyMesh.Text = CurrencyManager.i.VisibleAmount.ToString("n0");
		visibleCoins = CurrencyManager.i.VisibleAmount;
	}

	public override void Show()
	{
		// Returning early when already shown stops repeated Show calls from running base.Show and
		// hiding the icons again.
		if (visible)
			return;

		base.Show();

		Utilityx.SetVisibility(brokenHeartTransform, false);
		Utilityx.SetVisibility(rechargeTransform, false);
	}

	public override void Hide()
	{
		base.Hide();
	}

	void LateUpdate()
	{
		if (!Visible)
			return;
			
		int stars = levelMan.StarsEarned();
			
		// A text is rewritten only when the polled value differs from the cached one; "n0" adds
		// group separators, so 12345 shows as 12,345 under an English culture.
		if (visibleCoins != currencyMan.VisibleAmount)
		{
			currencyMesh.Text = currencyMan.VisibleAmount.ToString("n0");
			visibleCoins = currencyMan.VisibleAmount;
		}

		if (visibleStars != stars)
		{
			visibleStars = stars;
			starsMesh.Text = visibleStars.ToString("n0");
		}

		// Disable always
		Utilityx.SetVisibility(rechargeTransform, false);
	}

	/// <summary>
	/// Gives and spends produce the same coin glow, and neither glows while the screen is hidden.
	/// </summary>
	private void giveCoinsEvent(int amount)
	{
		if (!visible)
			return;
			
		GlowOut.GlowOutTransform(coinTransform, .6f, 2.5f);
	}

	private void spendCoinsEvent(int amount)
	{
		if (!visible)
			return;
			
		GlowOut.GlowOutTransform(coinTransform, .6f, 2.5f);
	}

	public void EarnStars()
	{
		if (!visible)
			return;

		GlowOut.GlowOutTransform(starTransform, .6f, 2.5f);
	}

	private void ButtonPressed()
	{
		if (!RewardScreen.i.Visible)
		{
			// If we aren't at the title, go to the store
			if (FindObjectOfType(typeof(TitleManager)) == null)
			{
				// The flag is stored before QuitButtonPressed is sent, so it is already set when
				// the game manager handles the message.
				PlayerPrefs.SetInt("ForceStore", 1);
				GameManager.i.gameObject.SendMessage("QuitButtonPressed");
			}
		}

		UIManager.i.PlaySound(UISound.MainButton);
	}
}
