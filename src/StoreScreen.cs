/*
 * Runs the in-game store screen, in which the player browses items by category on a scroller,
 * previews each one on the player character and then buys, equips or leaves. Show chooses the
 * player and the store manager, then calls SetCategory, which fills the scroller and lock badges
 * and hands the equipped item to ShowItem. ShowItem dresses the character or swaps the held ball,
 * then UpdateItem sets the cost, stars and buy-button state. The goingToGame and goingToLevel
 * fields, set in Show, decide where ContinuePressed and BackPressed send the player. Hide,
 * HideImmediately and FadeStoreCamera undo what Show set on the camera and UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoreScreen : SingletonScript<StoreScreen> {
	public CCText headerText;
	public StoreInventory storeInventory;
	public Transform costGroup, starsGroup, purchasableGroup;
	
	public CCText priceText, starsText, purchasableText;
		
	public UIButton buyButton;
	public CCText buyButtonText;
	public GameObject purchasableGroupBGRegular, purchasableGroupBGBig;
	
	public Renderer buyButtonRenderer;
	public Material buyButtonMat, equipButtonMat, inUseMat, lockedButtonMat, lockMat, softLockMat;
	
	public Renderer glowRenderer;
	
	/// <summary>
	/// Id of the item last passed to ShowItem. BuyPressed and UpdateItem look it up, and the
	/// item-step buttons step from it. It stays -1 until the first ShowItem.
	/// </summary>
	public int visibleItemID = -1;
	StoreItemType currentCat;
	
	/// <summary>
	/// Filled in Start. Awake runs before Start, so the HideImmediately call in Awake walks an
	/// empty list and only hides the transform and the scroller.
	/// </summary>
	List<UIButton> buttons = new List<UIButton>();
	
	public StoreItemType CurrentCat {
		get { return currentCat; }
	}
	
	public Transform backButton;
	public Transform continueButton;
	public CCText continueButtonText;
	
	public CCText ballPointsText, powerUpText;
	public UIProgressBar ballSpeedProgressBar, ballAccuracyProgressBar;
	public Transform ballInfoScreenTransform;
	
	protected bool visible = false;
	
	Vector3 buttonStartScale;
	
	MultipartCharacter playerMultipart;
	public bool Visible {
		get {
			return visible;
		}
	}
	
	Vector3 continueButtonStartPos;
	Vector3 centerIconStartPos;
	
	/// <summary>
	/// Stays -1 when the store was opened from the main menu. BackPressed checks for -1 to choose
	/// between the main menu and the level screen.
	/// </summary>
	int goingToLevel = -1;
	
	Player player;
	
	StoreManager storeManagerInstance;
	
	public AudioClip selectBallClip;
	public AudioClip selectCharacterClip;
	public AudioClip selectJerseyClip;
	public AudioClip selectTattooClip;
	public AudioClip selectBodyClip;
	
	/// <summary>
	/// The start position is captured before anything moves the continue button, because later code
	/// either centres it (x = 0) or puts it back at this position.
	/// </summary>
	private void Awake() {
		continueButtonStartPos = continueButton.transform.localPosition;
		
		HideImmediately();
		
		storeInventory.uiScroller.Hide();
	}
	
	void Start () {
		buttons = new List<UIButton>(GetComponentsInChildren<UIButton>());
	}
	
	Vector3 iconTargetPos, iconTargetPos2, iconStartScale;
	
	GameType goingToGameType;
	
	bool goingToGame;
	
	/// <summary>
	/// toGame chooses PLAY versus DONE and whether the last category is kept; toLevel is -1 when the
	/// store was opened from the main menu, which BackPressed relies on.
	/// </summary>
	public void Show(bool toGame, GameType gt, int toLevel) {
		backButton.gameObject.SetActive(true);
		foreach (UIButton b in buttons) {
			if (b.gameObject.activeSelf) {
				b.Show();
			}
		}

		visible = true;
		Utilityx.SetVisibility(transform, true);
		
		purchasableGroupBGRegular.SetActive(false);
		purchasableGroupBGBig.SetActive(false);
		
		Utilityx.SetVisibility(costGroup, false);
		Utilityx.SetVisibility(starsGroup, false);
		Utilityx.SetVisibility(purchasableGroup, false);
		

		goingToLevel = toLevel;
		goingToGameType = gt;
		
		goingToGame = toGame;
		continueButton.transform.localPosition = new Vector3(0, continueButtonStartPos.y, continueButtonStartPos.z);

		
		if (goingToGame) {
			continueButtonText.Text = "PLAY";
		}
		else {
			continueButtonText.Text = "DONE";
		}
		
		// Animates the parent of the continue text in with scaleY turned off.
		BerpIn berper = BerpIn.BerpInTransform(continueButtonText.transform.parent, 0.4f, 0.4f);
		berper.scaleY = false;

		storeInventory.uiScroller.Show(true);
		
		// The camera fade runs only at quality level 2 or higher. Lower levels skip the store
		// camera and desaturation fade.
		if (QualitySettings.GetQualityLevel() >= 2) {
			StartCoroutine(FadeStoreCamera(0, 0.55f, 1, 0.5f));
		}
		
		// Falls back to the title player when there is no main player. This covers opening the
		// store from the title scene as well as during a game.
		player = SingletonScript<PlayerManager>.i.MainPlayer != null ? SingletonScript<PlayerManager>.i.MainPlayer : SingletonScript<TitleManager>.i.TitlePlayer;
		
		playerMultipart = player.GetComponentInChildren<MultipartCharacter>();
		
		// player, playerMultipart and storeManagerInstance must be set before SetCategory runs,
		// because SetCategory, ShowItem and ResetBall all read them.
		storeManagerInstance = SingletonScript<StoreManager>.i;
		
		// When going to a game, the last category viewed is kept. Opening from the menu always
		// starts on Balls.
		if (goingToGame) {
			SetCategory(currentCat);
		}
		else {
			SetCategory(StoreItemType.Balls);
		}

		SingletonScript<GameCamera>.i.SetState(GameCamera.State.FollowTransform, false);
        SingletonScript<GameCamera>.i.smoothing  = 7f;
		Camera.main.fieldOfView = SingletonScript<GameCamera>.i.titleFOV;
		
		SingletonScript<GameCamera>.i.inputBlockerHalf.enabled = true;
		
		SingletonScript<TitleManager>.i.TitlePlayerSpinnable.enabled = true;
		
		CharacterManager cm = SingletonScript<CharacterManager>.i;
		
		// The analytics event records the coin count, the 1-based level number (CurrentLevel + 1),
		// the selected profile and outfit ids, and the base ball's points.
		Dictionary<string, string> eventArgs = new Dictionary<string, string>();
		eventArgs["CoinCount"] = SingletonScript<CurrencyManager>.i.Amount.ToString();
		eventArgs["LevelNum"] = (SingletonScript<LevelManager>.i.CurrentLevel+1).ToString();
		
		eventArgs["Profile"] = cm.SelectedProfileID.ToString();
		eventArgs["Body"] = cm.SelectedBodyID.ToString();
		eventArgs["Jersey"] = cm.SelectedJerseyID.ToString();
		eventArgs["Shorts"] = cm.SelectedShortsID.ToString();
		eventArgs["Shoes"] = cm.SelectedShoesID.ToString();
		
		eventArgs["Basketball"] = storeManagerInstance.BaseBallPoints().ToString();
		
		Analytics.TrackEvent("Store Enter", eventArgs); 
		
		CoinUI.i.Show();
	}
	
	/// <summary>
	/// Blends store-camera transparency and desaturation over 0.4 s using timer / length. For
	/// example, Show passes 0 to 0.55 and 1 to 0.5, so halfway through the transparency is 0.275
	/// and the desaturation is 0.75. The store camera is switched on before a fade toward a visible
	/// end, and off only after a fade that ends near 0.
	/// </summary>
	IEnumerator FadeStoreCamera(float start, float end, float desaturationStart, float desaturationEnd) {
		
		float length = 0.4f;
		float timer = 0;
		
		if (end > 0.01f) {
			SingletonScript<GameCamera>.i.ShowStoreCamera(true);
		}
		
		while (timer < length) {
			SingletonScript<GameCamera>.i.SetStoreTransparency(Mathf.Lerp(start, end, timer / length));
			SingletonScript<CameraEffects>.i.SetDesaturation(Mathf.Lerp(desaturationStart, desaturationEnd, timer / length));
			timer += Time.deltaTime;
			
			yield return null;
		}
		
		// The loop stops once timer passes length, so the last frame can fall short of the target.
		// Setting the transparency to end here lands it exactly.
		SingletonScript<GameCamera>.i.SetStoreTransparency(end);
		if (end < 0.01f) {
			SingletonScript<GameCamera>.i.ShowStoreCamera(false);
		}
	}
	
	void Update() {
		// Skipped while dragging, so the glow only updates once the scroller is released.
		if (!visible || storeInventory.uiScroller.Dragging) {
			return;
		}
		
		// Starts at 10 as a cap. The loop keeps the smallest absolute world x among the items,
		// meaning the item nearest the centre.
		float distanceFromCenter = 10;
		
		foreach (Transform t in storeInventory.ItemList) {
			if (Mathf.Abs(t.position.x) < distanceFromCenter) {
				distanceFromCenter = Mathf.Abs(t.position.x);
			}
		}

		// Maps the distance to 0..1. For example, 0 gives 1, 0.1 gives 0.5, and 0.2 or more gives
		// 0, so the glow fades in only as an item comes within 0.2 units of x = 0.
		float lerper = Mathf.InverseLerp(0.2f, 0, distanceFromCenter);

		glowRenderer.material.color = Color.Lerp(Colorx.Hex("000000"), Colorx.Hex("4E4617"), lerper) * new Color(0.8f, 0.8f, 0.8f, 1);

		// Scale grows from almost nothing to full size along Mathfx.Berp of the same lerper,
		// alongside the colour blend.
		glowRenderer.transform.localScale = Vector3.Lerp(new Vector3(0.01f, 0.01f, 0.01f), new Vector3(.26f, .16f, .26f), Mathfx.Berp(0, 1, lerper));
	}

	/// <summary>
	/// Set during the HideHelper delay so repeated Hide calls return early instead of stacking
	/// coroutines.
	/// </summary>
	bool hiding = false;
	public void Hide() {
		if (hiding) {
			return;
		}
		
		// At quality 1 or higher the buttons are hidden after a short delay, and visible stays
		// true until then, so Update keeps running. At quality 0 everything is hidden at once.
		if (QualitySettings.GetQualityLevel() >= 1) {
			StartCoroutine(HideHelper());
		}
		else {
			HideImmediately();
		}
		
		storeInventory.uiScroller.Hide();
		
		SingletonScript<GameCamera>.i.inputBlockerHalf.enabled = false;
		
		if (SingletonScript<TitleManager>.i.TitlePlayerSpinnable) {
			SingletonScript<TitleManager>.i.TitlePlayerSpinnable.enabled = false;
		}
	}
	
	public void HideImmediately() {
		foreach (UIButton b in buttons) {
			if (b.gameObject.activeSelf) {
				b.Hide();
			}
		}

		Utilityx.SetVisibility(transform, false);
		visible = false;
		
		storeInventory.uiScroller.Hide();
		
		if (SingletonScript<TitleManager>.i.TitlePlayerSpinnable) {
			SingletonScript<TitleManager>.i.TitlePlayerSpinnable.enabled = false;
		}
		
		if (QualitySettings.GetQualityLevel() >= 2) {
			StartCoroutine(FadeStoreCamera(0.55f, 0, 0.5f, 1));
		}
	}
	
	/// <summary>
	/// Waits 0.14 s before hiding the active buttons. Only then does it clear visible and hiding.
	/// </summary>
	IEnumerator HideHelper() {
		hiding = true;
		yield return new WaitForSeconds(0.14f);
		
		foreach (UIButton b in buttons) {
			if (b.gameObject.activeSelf) {
				b.Hide();
			}
		}
		
		visible = false;
		hiding = false;
	}
	
	public void SetCategory(StoreItemType cat) {
		// Setup runs and the base ball is restored before every category change, so a preview from
		// the previous category is dropped.
		playerMultipart.Setup();
		
		ResetBall();
		
		Utilityx.SetVisibility(ballInfoScreenTransform, cat == StoreItemType.Balls);

		// Each category points the camera at its own child view under "Store Views" on the player.
		// Purchasables reuses the profiles view, and any other category falls back to the general
		// view.
		switch (cat) {
		case StoreItemType.Characters:
			SingletonScript<GameCamera>.i.FollowTransform = player.transform.Find("Store Views/Store View (Profiles)");
			break;
		case StoreItemType.Shoes:
			SingletonScript<GameCamera>.i.FollowTransform = player.transform.Find("Store Views/Store View (Shoes)");
			break;
		case StoreItemType.Jerseys:
			SingletonScript<GameCamera>.i.FollowTransform = player.transform.Find("Store Views/Store View (Jerseys)");
			break;
		case StoreItemType.Shorts:
			SingletonScript<GameCamera>.i.FollowTransform = player.transform.Find("Store Views/Store View (Shorts)");
			break;
		case StoreItemType.Balls:
			SingletonScript<GameCamera>.i.FollowTransform = player.transform.Find("Store Views/Store View (Balls)");
			break;
		case StoreItemType.Purchasables:
			SingletonScript<GameCamera>.i.FollowTransform = player.transform.Find("Store Views/Store View (Profiles)");
			break;
		default:
			SingletonScript<GameCamera>.i.FollowTransform = player.transform.Find("Store Views/Store View");
			break;
		}
		
		currentCat = cat;
		
		List<StoreItem> itemList = storeManagerInstance.InventoryForCategory(currentCat);
		int equippedItemID = storeManagerInstance.EquippedItemForCategory(cat);
		
		int equippedItemNum = SingletonScript<StoreManager>.i.ItemNumInCategory(currentCat, equippedItemID);
		
		int numToShow = itemList.Count;
		
		List<Texture2D> iconsToShow = new List<Texture2D>();
		
		foreach (StoreItem s in itemList) {
			iconsToShow.Add(s.icon);
		}
		
		storeInventory.SetVisibleItems(numToShow, iconsToShow);
		
		storeInventory.SelectItemNum(equippedItemNum, true);
		
		
		int playerStarTotal = SingletonScript<LevelManager>.i.StarsEarned();
		
		// Assumes the scroller's ItemList entries line up index by index with the category list,
		// each with "lock" and "new item" children. For example, with 12 stars earned, an item
		// needing 15 gets the hard lock material and no new badge, while one needing 10 gets the
		// soft lock.
		for (int i = 0; i < itemList.Count; i++) {
			StoreItem item = itemList[i];

			Renderer lockRend = storeInventory.ItemList[i].Find("lock").GetComponent<Renderer>();
			Renderer newRend = storeInventory.ItemList[i].Find("new item").GetComponent<Renderer>();
			
			bool playerCanBuy = playerStarTotal >= item.stars;
			
			if (item.unlocked || currentCat == StoreItemType.Purchasables) {
				lockRend.enabled = false;
			}
			else {
				lockRend.enabled = true;
				
				if (playerCanBuy) {
					lockRend.material = softLockMat;
				}
				else {
					lockRend.material = lockMat;
				}
			}
			
			newRend.enabled = playerCanBuy && !item.unlocked && item.isNew && currentCat != StoreItemType.Purchasables;
		}
		
		int equippedID = storeManagerInstance.EquippedItemForCategory(cat);
		
		// The coins category has no equipped item, so the entry with id 2000 (the video reward in
		// BuyPressed) is shown first.
		if (currentCat == StoreItemType.Purchasables) {
			equippedID = 2000;
		}
		
		ShowItem(storeManagerInstance.ItemForID(equippedID));
		
		if (currentCat == StoreItemType.Purchasables) {
			headerText.Text = "COINS";
			headerText.transform.localScale = Vector3.one*0.0824f;
		}
		else if (currentCat == StoreItemType.Bodies) {
			headerText.Text = "BODIES & TATTOOS";
			headerText.transform.localScale = Vector3.one*0.068f;
		}
		else {
			headerText.Text = currentCat.ToString().ToUpper();
			headerText.transform.localScale = Vector3.one*0.0824f;
		}
	}
	
	/// <summary>
	/// A null item is ignored, for example when the store manager finds no neighbour for the
	/// item-step buttons.
	/// </summary>
	public void ShowItem(StoreItem item) {
		if (item == null) {
			return;
		}
		
		visibleItemID = item.id;
		
		MultipartCharacter multi = playerMultipart;
		
		if (item.type == StoreItemType.Characters) {
			multi.SetProfile(item.id, SingletonScript<CharacterManager>.i.SelectedBodyID);
		}
		else if (item.type == StoreItemType.Shoes) {
			multi.SetShoesTexture(item.id);
		}
		else if (item.type == StoreItemType.Jerseys) {
			multi.SetOutfit(item.id, SingletonScript<CharacterManager>.i.SelectedBodyID, false);
		}
		else if (item.type == StoreItemType.Shorts) {
			multi.SetOutfit(item.id, SingletonScript<CharacterManager>.i.SelectedBodyID, false);
		}
		else if (item.type == StoreItemType.Bodies) {
			multi.SetBody(SingletonScript<CharacterManager>.i.SelectedProfileID, item.id, false);
			multi.SetOutfit(SingletonScript<CharacterManager>.i.SelectedJerseyID, item.id, true);
			multi.SetOutfit(SingletonScript<CharacterManager>.i.SelectedShortsID, item.id, true);
		}
		else if (item.type == StoreItemType.Balls) {
			
			Ball ball;
			
			if (player.HoldingBall == null || player.HoldingBall.id != item.id) {
				if (player.HoldingBall != null) {
					Destroy(player.HoldingBall.gameObject);
				}
				
				ball = SingletonScript<BallManager>.i.CreateBall(Vector3.up*5, item.id);
				ball.Follow(player);
			}
			else {
				ball = player.HoldingBall;
			}
			
			player.playerAnimator.SetIdle(1);
			
			powerUpText.Text = FrequencyIncreaseForBall(ball.powerUps);
			ballPointsText.Text = ball.points.ToString("n0") + "pts";
			// The speed bar is inverted. For example, shootingSpeed 0.3 gives 1 - 0.3 / 0.75 =
			// 0.6, so a lower shootingSpeed fills more of the bar.
			ballSpeedProgressBar.SetSize(1 - (ball.shootingSpeed/0.75f));
			ballAccuracyProgressBar.SetSize(ball.accuracy/1f);
		}
		
		UpdateItem();
	}
	
	/// <summary>
	/// Maps each power-up frequency to its label. Any value other than the four named cases reads
	/// as "VERY HIGH CHANCE".
	/// </summary>
	string FrequencyIncreaseForBall(PowerupFrequency pf) {
		if (pf == PowerupFrequency.VeryLow) {
			return "VERY LOW CHANCE";
		}
		else if (pf == PowerupFrequency.Low) {
			return "LOW CHANCE";
		}
		else if (pf == PowerupFrequency.Medium) {
			return "NORMAL";
		}
		else if (pf == PowerupFrequency.High) {
			return "HIGH CHANCE";
		}
		else {
			return "VERY HIGH CHANCE";
		}
	}
	
	#region BUTTON HELPERS
	
	void ItemPressed(UIButton button) {
		string buttonName = button.gameObject.name;
		
		// Takes everything after the first five characters of the button's name as a 1-based item
		// number. int.Parse throws if that remainder is not an integer.
		int itemNum = int.Parse(buttonName.Substring(5, buttonName.Length-5));
		
		SelectItemNum(itemNum, button.transform.position.x);
	}
	
	/// <summary>
	/// itemNum is 1-based, so every list index below uses itemNum - 1. distance is the pressed
	/// button's world x. For example, x = 0.5 gives a scroller velocity of -2.2.
	/// </summary>
	public void SelectItemNum(int itemNum, float distance, bool playSound = true) {
		List<StoreItem> itemList = storeManagerInstance.InventoryForCategory(currentCat);
		
		storeInventory.uiScroller.SetVelocity(distance*(-4.4f), 0);
		
		// Shorts reuse the jersey clip. Shoes and Purchasables get no category clip, only the
		// shared button sound.
		if (playSound) {
			if (currentCat == StoreItemType.Balls) {
				SingletonScript<AudioManager>.i.PlayClip(selectBallClip, 1, 1);
			}
			else if (currentCat == StoreItemType.Characters) {
				SingletonScript<AudioManager>.i.PlayClip(selectCharacterClip, 1, 1);
			}
			else if (currentCat == StoreItemType.Bodies) {
				SingletonScript<AudioManager>.i.PlayClip(selectBodyClip, 1, 1);
			}
			else if (currentCat == StoreItemType.Jerseys) {
				SingletonScript<AudioManager>.i.PlayClip(selectJerseyClip, 1, 1);
			}
			else if (currentCat == StoreItemType.Shorts) {
				SingletonScript<AudioManager>.i.PlayClip(selectJerseyClip, 1, 1);
			}
			
			SingletonScript<UIManager>.i.PlaySound(UISound.AltButton);
		}
		
		StoreItem itemInQuestion = itemList[itemNum-1];
		EquipItem(itemInQuestion);
		
		
		// The item is made the character's selection only if it is owned. A locked item is
		// previewed but not equipped.
		if (itemInQuestion.unlocked) {
			SingletonScript<CharacterManager>.i.EquipItem(itemInQuestion);
		}
		
		// ViewItem reports whether the item was still marked new, and only then is its badge
		// hidden.
		bool wasNew = storeManagerInstance.ViewItem(itemList[itemNum-1]);
		
		if (wasNew) {
			Renderer newRend = storeInventory.ItemList[itemNum-1].Find("new item").GetComponent<Renderer>();
			newRend.enabled = false;
		}
		
		ShowItem(itemList[itemNum-1]);
		
		storeInventory.SelectItemNum(itemNum-1, false);
	}
		
	void PreviousCatPressed(UIButton button) {
		SingletonScript<UIManager>.i.PlaySound(UISound.AltButton);
		
		// Steps the category index back by one, wrapped by Mathfx.Repeat with 7, then rebuilds the
		// screen for it.
		currentCat = (StoreItemType) Mathfx.Repeat((int)currentCat-1, 7);
		
		SetCategory(currentCat);
	}
	
	void NextCatPressed(UIButton button) {
		SingletonScript<UIManager>.i.PlaySound(UISound.AltButton);
		
		currentCat = (StoreItemType) Mathfx.Repeat((int)currentCat+1, 7);
		
		SetCategory(currentCat);
	}
	
	void PreviousItemPressed(UIButton button) {
		SingletonScript<UIManager>.i.PlaySound(UISound.AltButton);
		
		StoreItem item = storeManagerInstance.PreviousItem(visibleItemID, currentCat);
		ShowItem(item);
	}
	
	void NextItemPressed(UIButton button) {
		SingletonScript<UIManager>.i.PlaySound(UISound.AltButton);
		
		StoreItem item = storeManagerInstance.NextItem(visibleItemID, currentCat);
		ShowItem(item);
	}
	
	/// <summary>
	/// Coin entries are handled by id: 2003 buys the scratcher pack, 2000 plays the rewarded video,
	/// and 2001 buys the 250-coin pack. For other items, an owned one is equipped and an unowned
	/// one is passed to StoreManager.BuyItem.
	/// </summary>
	void BuyPressed(UIButton button) {
		StoreItem item = storeManagerInstance.ItemForID(visibleItemID);
		
		SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);
		
		if (item.type == StoreItemType.Purchasables) {
			if (item.id == 2003) {
				SingletonScript<PackManager>.i.PurchasePack("SCRATCHER_PACK", 1, purchasedPackCallback);
			}
			else if (item.id == 2000) { 
				SingletonScript<AdManager>.i.ShowIncentivizedVideo(finishedVideoCallback);
			}
			else if (item.id == 2001) {
				SingletonScript<PackManager>.i.PurchasePack("250_COINS", 1, purchasedPackCallback);
			}
		}
		else {
			if (item.unlocked) {
				SingletonScript<CharacterManager>.i.EquipItem(item);
				
				EquipItem(item);
			}
			else {
				storeManagerInstance.BuyItem(item);
			}
		}
	}
	
	/// <summary>
	/// Adds 250 coins when PackManager reports a completed pack purchase.
	/// </summary>
	void purchasedPackCallback(Pack p) {
		SingletonScript<CurrencyManager>.i.Give(250);
	}
	
	/// <summary>
	/// Adds 5 coins when the rewarded video finishes.
	/// </summary>
	void finishedVideoCallback() {
		SingletonScript<CurrencyManager>.i.Give(5);
	}
	
	public void UnlockItem(int itemID) {
		StartCoroutine(UnlockHelper(itemID));
	}

	/// <summary>
	/// Searches only the current category for itemID. If it is found, the lock fades over 0.5 s and
	/// its renderer is turned off after 0.48 s. If it is not found, nothing changes.
	/// </summary>
	IEnumerator UnlockHelper(int itemID) {
		int itemCount = storeManagerInstance.InventoryForCategory(currentCat).Count;
		List<StoreItem> storeItems = storeManagerInstance.InventoryForCategory(currentCat);

		for (int i = 0; i < itemCount; i++) {
			if (storeItems[i].id == itemID) {
				
				Transform lockTrans = storeInventory.ItemList[i].Find("lock");
				FadeOut.FadeOutTransform(lockTrans, 0.5f);
				
				yield return new WaitForSeconds(0.48f);
				lockTrans.GetComponent<Renderer>().enabled = false;
				
				break;
			}
		}
		
		yield return null;
	}
	
	public void EquipItem(StoreItem item) {
		UpdateItem();
	}
	
	/// <summary>
	/// Puts the purchase area in one of three states: coin packs (price or WATCH, with the buy
	/// button enabled), owned (no price and the buy button hidden), or locked. A locked item shows
	/// either a star requirement with a disabled LOCKED button or a coin cost with a BUY button.
	/// </summary>
	void UpdateItem() {
		
		int itemCount = storeManagerInstance.InventoryForCategory(currentCat).Count;
		
		StoreItem item = storeManagerInstance.ItemForID(visibleItemID);
		
		purchasableGroupBGRegular.SetActive(false);
		purchasableGroupBGBig.SetActive(false);
		
		if (currentCat == StoreItemType.Purchasables) {
			Utilityx.SetVisibility(costGroup, false);
			Utilityx.SetVisibility(starsGroup, false);
			Utilityx.SetVisibility(purchasableGroup, true);
			
			// Item 2001 uses the big background, and every other coin entry uses the regular one.
			if (item.id == 2001) { 
				purchasableGroupBGRegular.SetActive(false);
				purchasableGroupBGBig.SetActive(true);
			}
			else {
				purchasableGroupBGRegular.SetActive(true);
				purchasableGroupBGBig.SetActive(false);
			}
			
			if (item.id == 2003) {
				Pack pack = SingletonScript<PackManager>.i.PackFromIdentifier("SCRATCHER_PACK");
				buyButtonText.Text = pack.FormattedPrice;
				continueButton.transform.localPosition = continueButtonStartPos;
			}
			else if (item.id == 2000) {
				buyButtonText.Text = "WATCH";
				continueButton.transform.localPosition = continueButtonStartPos;
			}
			else if (item.id == 2001) {
				Pack pack = SingletonScript<PackManager>.i.PackFromIdentifier("250_COINS");
				buyButtonText.Text = pack.FormattedPrice;
				continueButton.transform.localPosition = continueButtonStartPos;
			}
			
			purchasableText.Text = item.name;
			
			buyButtonRenderer.material = buyButtonMat;
			buyButton.SetAcceptsInput(true);
			buyButton.Show();
		}
		else if (item.unlocked) {
			Utilityx.SetVisibility(costGroup, false);
			Utilityx.SetVisibility(starsGroup, false);
			Utilityx.SetVisibility(purchasableGroup, false);
			
			priceText.GetComponent<Renderer>().enabled = false;
			
			if (!ItemInUse(item.id)) {
				continueButton.transform.localPosition = new Vector3(0, continueButtonStartPos.y, continueButtonStartPos.z);
				buyButton.Hide();
			}
			else {
				continueButton.transform.localPosition = new Vector3(0, continueButtonStartPos.y, continueButtonStartPos.z);
				buyButton.Hide();
			}
		}
		else {
			if (SingletonScript<LevelManager>.i.StarsEarned() < item.stars) {
				// The animation and group switch run only while the stars text renderer is
				// disabled, so they play when the stars group first appears and not on every
				// update.
				if (!starsText.GetComponent<Renderer>().enabled) {
					BerpIn berper = BerpIn.BerpInTransform(starsGroup, 0.25f, 0.4f);
					berper.scaleZ = false;
					
					Utilityx.SetVisibility(costGroup, false);
					Utilityx.SetVisibility(starsGroup, true);
					Utilityx.SetVisibility(purchasableGroup, false);
				}
				
				starsText.Text = item.stars.ToString();
				
				continueButton.transform.localPosition = continueButtonStartPos;
				
				buyButton.SetAcceptsInput(false);
				buyButtonText.Text = "LOCKED";
				buyButton.Show();
				
				buyButtonRenderer.material = lockedButtonMat;
			}
			else {
				if (!priceText.GetComponent<Renderer>().enabled) {
					BerpIn berper = BerpIn.BerpInTransform(costGroup, 0.4f, 0.4f);
					berper.scaleZ = false;
					
					Utilityx.SetVisibility(costGroup, true);
					Utilityx.SetVisibility(starsGroup, false);
					Utilityx.SetVisibility(purchasableGroup, false);
				}
				
				priceText.Text = item.cost.ToString();
				
				continueButton.transform.localPosition = continueButtonStartPos;
				
				buyButton.SetAcceptsInput(true);
				buyButtonText.Text = "BUY";
				buyButton.Show();
				
				buyButtonRenderer.material = buyButtonMat;
			}
		}
	}
	
	/// <summary>
	/// True if the id matches any part currently selected in CharacterManager.
	/// </summary>
	bool ItemInUse(int id) {
		return id == SingletonScript<CharacterManager>.i.SelectedProfileID ||
			id == SingletonScript<CharacterManager>.i.SelectedJerseyID ||
			id == SingletonScript<CharacterManager>.i.SelectedShortsID ||
			id == SingletonScript<CharacterManager>.i.SelectedShoesID ||
			id == SingletonScript<CharacterManager>.i.SelectedBodyID ||
			id == SingletonScript<CharacterManager>.i.SelectedBallID;
	}
	
	/// <summary>
	/// A game is started through TitleManager when one exists in the scene, otherwise through
	/// LoadLevelHelper. DONE restores the title character's look and base ball before returning to
	/// the main menu.
	/// </summary>
	void ContinuePressed() {
		SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);
		
		if (goingToGame) {
			HideImmediately();
			
			if (FindObjectOfType(typeof(TitleManager)) != null) {
				SingletonScript<TitleManager>.i.LoadGameLevel(goingToGameType, goingToLevel);
			}
			else {
				StartCoroutine(LoadLevelHelper(goingToGameType, goingToLevel));
			}
		}
		else {
			HideImmediately();
			
			SingletonScript<TitleManager>.i.TitlePlayer.GetComponentInChildren<MultipartCharacter>().Setup();
			ResetBall();
			
			SingletonScript<TitleManager>.i.ShowMainMenu();
		}
	}
	
	/// <summary>
	/// PlayerPrefs are written only after the swipe to black finishes, and before NewGame starts
	/// the level.
	/// </summary>
	IEnumerator LoadLevelHelper(GameType type, int levelNum) { 
		SingletonScript<UIManager>.i.startGame.Play();
		
		yield return SingletonScript<Swiper>.i.SwipeToBlack();
		SingletonScript<Fader>.i.Show();
		SingletonScript<SweepTransform>.i.Stop();
		
		PlayerPrefs.SetInt("LevelNum", levelNum);
		PlayerPrefs.SetInt("GameType", (int) type);
		
		PlayerPrefs.SetInt("FirstRunOfSession", 1);
    	
		SingletonScript<MusicManager>.i.StopMusic();
		
		SingletonScript<GameManager>.i.NewGame(false, levelNum);
	}
	
	void BackPressed() {
		SingletonScript<UIManager>.i.PlaySound(UISound.BackButton);
			
		HideImmediately();
		
		playerMultipart.Setup();
		ResetBall();
		
		// Level data is saved for a logged-in user on every exit through the back button.
		if (SingletonScript<ParseUserManager>.i.LoggedIn) {
			SingletonScript<ParseUserManager>.i.SaveUserData(SingletonScript<ParseUserManager>.i.FacebookID, SingletonScript<LevelManager>.i.GetLevelData());
		}
		
		if (goingToLevel == -1) { 
			SingletonScript<TitleManager>.i.ShowMainMenu();
		}
		else {
			LevelScreen.i.Show(goingToLevel);
			
			// The camera is reverted by TitleManager when one exists in the scene, otherwise by
			// GameManager.
			if (FindObjectOfType(typeof(TitleManager)) != null) {
				SingletonScript<TitleManager>.i.RevertCamera();
			}
			else {
				SingletonScript<GameManager>.i.RevertCameraFromStore();
			}
		}
	}
	#endregion
	
	/// <summary>
	/// Returns early if the player already holds the base ball. Otherwise it replaces any held ball
	/// with a new base ball 5 units up and snaps the animator to the hip-hold idle with a
	/// zero-length crossfade.
	/// </summary>
	public void ResetBall() {
		if (player.HoldingBall != null && player.HoldingBall.id == SingletonScript<StoreManager>.i.BaseBallID()) {
			return;
		}
		
		if (player.HoldingBall != null ) {
			Destroy(player.HoldingBall.gameObject);
		}
		
		Ball ball = SingletonScript<BallManager>.i.CreateBall(Vector3.up*5, SingletonScript<StoreManager>.i.BaseBallID());
		ball.Follow(player);
		player.playerAnimator.SetIdle(1);
		
		player.playerAnimator.animator.CrossFade("Idle_HoldBallHips", 0, 0, 0);
	}
}
