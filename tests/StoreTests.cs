/*
 * Tests the store screen, purchases, coins and the reward pop-ups. Each test seeds the managers
 * through Store.Managers: its first argument sets the starting Currency, and each Store.Item gives
 * an id with a price and a star count. The test then drives the UI with Press, Tap and ForceClick,
 * running frames with Engine.Run so that animations and carousels settle. Assertions read the
 * screen's text meshes and renderers and the PlayerPrefs keys the game writes, such as Currency,
 * Inventory and the selected item ids.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest {
	/// <summary>
	/// Screen point the buy tests tap to reach the buy button.
	/// </summary>
	static readonly Vector3 buyButton = new Vector3(0.5f, -0.6f, 0f);

	static bool Shown(Player player, string part) {
		// True when the named part of the character's multipart body is active, which is how a
		// previewed or equipped item becomes visible.
		return player.GetComponentInChildren<MultipartCharacter>().transform.Find(part).gameObject.activeSelf;
	}

	// The store opened from the title menu on the characters, the second one picked in the carousel.
	static StoreScreen PickSecondCharacter(Player player) {
		StoreScreen screen = Store.StoreUI();
		Engine.Run(0.1f);
		screen.Show(false, GameType.Arcade, -1);
		// The store opens on BALLS, and one Next Category moves it to CHARACTERS.
		Press("Next Category");
		screen.storeInventory.ItemList[1].GetComponent<UIButton>().ForceClick();
		// Two seconds let the carousel slide the clicked slot to the centre.
		Engine.Run(2f);
		return screen;
	}

	[Fact]
	public void BrowsingCyclesTheCategoriesPreviewsTheItemAndMarksItSeen() {
		Store.Managers(500, 5, Store.Item(1000), Store.Item(1002, 100, 2), Store.Item(1003, 200, 9), Store.Item(1500), Store.Item(2000));
		Player player = Store.TitleCharacter();
		StoreScreen screen = Store.StoreUI();
		Engine.Run(0.1f);

		screen.Show(false, GameType.Arcade, -1);
		Assert.Equal("BALLS", screen.headerText.Text);
		Assert.Equal(1500, screen.visibleItemID);
		Press("Next Category");
		Assert.Equal("CHARACTERS", screen.headerText.Text);
		Assert.Equal(1000, screen.visibleItemID);
		// In CHARACTERS the camera follows the character's profile view.
		Assert.Same(player.transform.Find("Store Views/Store View (Profiles)"), SingletonScript<GameCamera>.i.FollowTransform);
		Assert.Equal(3, screen.storeInventory.ItemList.Count(t => t.gameObject.activeSelf));
		Renderer Badge(int slot, string part) => screen.storeInventory.ItemList[slot].Find(part).GetComponent<Renderer>();
		// Slot 1 holds 1002, whose star count 2 is within the 5 passed to Managers: it shows Soft
		// Lock and the new badge. Slot 2 holds 1003, which needs 9: it shows Lock and no new
		// badge.
		Assert.True(Badge(1, "new item").enabled);
		Assert.Equal("Soft Lock", Badge(1, "lock").sharedMaterial.name);
		Assert.False(Badge(2, "new item").enabled);
		Assert.Equal("Lock", Badge(2, "lock").sharedMaterial.name);

		screen.storeInventory.ItemList[1].GetComponent<UIButton>().ForceClick();
		Engine.Run(2f);
		// The clicked slot ends near x = 0, the centre of the carousel.
		Assert.InRange(screen.storeInventory.ItemList[1].position.x, -0.05f, 0.05f);
		Assert.Equal(1002, screen.visibleItemID);
		Assert.True(Shown(player, "head 1002"));
		Assert.False(Shown(player, "head 1000"));
		Assert.False(Badge(1, "new item").enabled);
		// Every id shown so far is recorded as seen: 1500 on opening BALLS, 1000 on entering
		// CHARACTERS and 1002 on the click, which also clears its new badge.
		Assert.Equal(new[] { 1000, 1002, 1500 }, PlayerPrefsx.GetIntArray("Inventory-SeenItems"));
		Assert.Equal("100", screen.priceText.Text);
		// Previewing does not equip, so the selected profile stays at 1000.
		Assert.Equal(1000, PlayerPrefsx.GetInt("SelectedProfileID", 1000));

		Press("Next Item");
		Assert.Equal(1003, screen.visibleItemID);
		Assert.Equal("9", screen.starsText.Text);
		// Two steps back from CHARACTERS pass BALLS and reach COINS, whose first item is the
		// rewarded video.
		Press("Previous Category");
		Press("Previous Category");
		Assert.Equal("COINS", screen.headerText.Text);
		Assert.Equal("WATCH", screen.buyButtonText.Text);
	}

	[Fact]
	public void BuyingALockedItemSpendsTheCoinsUnlocksAndEquipsIt() {
		Store.Managers(500, 5, Store.Item(1000), Store.Item(1002, 100, 2), Store.Item(1500));
		Player player = Store.TitleCharacter();
		StoreScreen screen = PickSecondCharacter(player);
		Assert.Equal("BUY", screen.buyButtonText.Text);

		// The 100-coin price takes Currency from 500 to 400 and writes the change time key.
		Tap(buyButton);
		Engine.Run(0.6f);
		Assert.Equal(400, PlayerPrefs.GetInt("Currency"));
		Assert.True(PlayerPrefs.HasKey("LastYearCurrencyChange"));
		Assert.Contains(1002, PlayerPrefsx.GetIntArray("Inventory"));
		Assert.Equal(1002, PlayerPrefs.GetInt("SelectedProfileID"));
		Assert.True(Shown(player, "head 1002"));
		// Once the item is owned, the buy button and the slot's lock are hidden.
		Assert.False(screen.buyButton.Visible);
		Assert.False(screen.storeInventory.ItemList[1].Find("lock").GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void WithTooFewStarsTheItemStaysLockedAndWithTooFewCoinsTheDialogOffersCoins() {
		Store.Managers(50, 5, Store.Item(1000), Store.Item(1002, 100, 2), Store.Item(1003, 20, 9), Store.Item(1500), Store.Item(2000));
		StoreScreen screen = PickSecondCharacter(Store.TitleCharacter());
		Press("Next Item");
		// 1003 needs 9 stars, above the 5 passed to Managers, so it shows LOCKED; a tap spends
		// nothing and opens no dialog.
		Assert.Equal("LOCKED", screen.buyButtonText.Text);
		Tap(buyButton);
		Assert.Equal(50, PlayerPrefs.GetInt("Currency"));
		Assert.Empty(PlayerPrefsx.GetIntArray("Inventory"));
		Assert.False(SingletonScript<DialogManager>.i.Visible);

		Press("Previous Item");
		// 1002 costs 100 and only 50 coins are held, so the tap opens the two-button dialog with
		// the price in its body.
		Tap(buyButton);
		Dialog dialog = GameObject.Find("Two Button Dialog(Clone)").GetComponent<Dialog>();
		Assert.Equal("NOT ENOUGH COINS", dialog.titleText.Text);
		Assert.Equal("SORRY, YOU DON'T HAVE THE 100 COINS FOR THIS ITEM!", dialog.bodyText.Text);
		Press("Cancel Button");
		Assert.False(dialog.Visible);
		Assert.Equal("CHARACTERS", screen.headerText.Text);
		Tap(buyButton);
		// Button 1 goes to the COINS category instead of buying, and nothing is spent or added.
		Press("Button 1");
		Assert.False(SingletonScript<DialogManager>.i.Visible);
		Assert.Equal("COINS", screen.headerText.Text);
		Assert.Equal(50, PlayerPrefs.GetInt("Currency"));
		Assert.Empty(PlayerPrefsx.GetIntArray("Inventory"));
	}

	[Fact]
	public void PickingAnOwnedItemEquipsItAndTheCharacterIsDressedInIt() {
		// 1250 is owned before the store starts, so picking it equips it, while picking 1210 only
		// previews.
		PlayerPrefsx.SetIntArray("Inventory", new[] { 1250 });
		Store.Managers(500, 5, Store.Item(1000), Store.Item(1100), Store.Item(1200), Store.Item(1210, 100), Store.Item(1250, 100), Store.Item(1300), Store.Item(1330), Store.Item(1500));
		Player player = Store.TitleCharacter();
		StoreScreen screen = Store.StoreUI();
		Engine.Run(0.1f);
		screen.Show(false, GameType.Arcade, -1);
		Press("Next Category");
		// From BALLS, three Next Category steps reach JERSEYS.
		Press("Next Category");
		Press("Next Category");
		Assert.Equal("JERSEYS", screen.headerText.Text);
		Renderer jersey = player.GetComponentInChildren<MultipartCharacter>().transform.Find("jersey skinny").GetComponent<Renderer>();

		screen.storeInventory.ItemList[1].GetComponent<UIButton>().ForceClick();
		Assert.Equal("Jersey 1210", jersey.sharedMaterial.mainTexture.name);
		// Leaving the category drops the unbought 1210 preview and restores the equipped 1200.
		Press("Next Category");
		Assert.Equal("Jersey 1200", jersey.sharedMaterial.mainTexture.name);
		Assert.Equal(1200, PlayerPrefsx.GetInt("SelectedJerseyID", 1200));

		Press("Previous Category");
		screen.storeInventory.ItemList[2].GetComponent<UIButton>().ForceClick();
		// Leaving after picking the owned 1250 keeps it and saves SelectedJerseyID.
		Press("Next Category");
		Assert.Equal(1250, PlayerPrefs.GetInt("SelectedJerseyID"));
		Assert.Equal("Jersey 1250", jersey.sharedMaterial.mainTexture.name);
		// 1250 swaps body parts: the hoodie and bare hands show, and the jersey and plain torso
		// pieces hide.
		Assert.True(Shown(player, "hoodie skinny"));
		Assert.True(Shown(player, "torso hands skinny"));
		Assert.False(Shown(player, "jersey skinny"));
		Assert.False(Shown(player, "torso skinny"));

		// The shorts: sweatpants on the skinny body.
		screen.storeInventory.ItemList[1].GetComponent<UIButton>().ForceClick();
		// Only the skinny variant shows, the same body the jersey pieces use.
		Assert.True(Shown(player, "sweatpants skinny"));
		Assert.False(Shown(player, "sweatpants strong"));
		Assert.False(Shown(player, "shorts skinny"));
	}

	// The coins category: the rewarded video first, then the coin pack.
	static StoreScreen Purchasables(int coins) {
		Store.Managers(coins, 0, Store.Item(1000), Store.Item(1500), Store.Item(2000), Store.Item(2001));
		Store.TitleCharacter();
		StoreScreen screen = Store.StoreUI();
		Engine.Run(0.1f);
		screen.Show(false, GameType.Arcade, -1);
		// One Previous Category from the opening BALLS reaches COINS.
		Press("Previous Category");
		return screen;
	}

	[Fact]
	public void ACoinPackIsPaidOnlyWhenTheStoreCompletesThePurchaseWithOurPayload() {
		StoreScreen screen = Purchasables(10);
		Press("Next Item");
		Assert.Equal("$1.99", screen.buyButtonText.Text);
		// The first tap comes before billing is reported supported and the second after it;
		// neither pays anything by itself.
		Tap(buyButton);
		Prime31.GoogleIABManager.billingSupportedEvent();
		Tap(buyButton);
		Assert.Equal(10, PlayerPrefs.GetInt("Currency"));
		Assert.False(PackManager.HasBoughtSomething());

		// A purchase with a different payload is ignored and pays nothing.
		Prime31.GoogleIABManager.purchaseSucceededEvent(new Prime31.GooglePurchase { productId = "250_coins", developerPayload = "OTHER_PAYLOAD" });
		Assert.Equal(10, PlayerPrefs.GetInt("Currency"));
		// With the expected payload the pack pays 250, taking Currency from 10 to 260, and marks
		// the pack as bought.
		Prime31.GoogleIABManager.purchaseSucceededEvent(new Prime31.GooglePurchase { productId = "250_coins", developerPayload = "DEVELOPER_PAYLOAD" });
		Assert.Equal(260, PlayerPrefs.GetInt("Currency"));
		Assert.Equal(1, PlayerPrefs.GetInt("PurchasedPack_250_coins"));
		Assert.True(PackManager.HasBoughtSomething());
	}

	[Fact]
	public void AWatchedRewardedVideoGivesFiveCoins() {
		StoreScreen screen = Purchasables(10);
		Assert.Equal("WATCH", screen.buyButtonText.Text);
		// Tapping WATCH pays nothing until the video completes.
		Tap(buyButton);
		Assert.Equal(10, PlayerPrefs.GetInt("Currency"));
		Ads.rewardedVideoCompletedEvent();
		Assert.Equal(15, PlayerPrefs.GetInt("Currency"));
		// A second completion without a new tap pays nothing, so each watch is rewarded once.
		Ads.rewardedVideoCompletedEvent();
		Assert.Equal(15, PlayerPrefs.GetInt("Currency"));
	}

	[Fact]
	public void CoinsPersistAndTheShownAmountCountsUp() {
		Store.Managers(500, 0);
		CoinUI.i.Show();
		CurrencyManager coins = SingletonScript<CurrencyManager>.i;
		// Currency is stored at once (500 + 300 = 800), while the coin icon gets a GlowOut and the
		// shown amount counts up.
		coins.Give(300);
		Assert.Equal(800, PlayerPrefs.GetInt("Currency"));
		Assert.NotNull(CoinUI.i.coinTransform.GetComponent<GlowOut>());
		Engine.Run(1f);
		// After one second the shown value lies between the old and new totals, and the label
		// formats it with group separators.
		Assert.InRange(coins.VisibleAmount, 501, 799);
		Assert.Equal(coins.VisibleAmount.ToString("n0"), CoinUI.i.currencyMesh.Text);
		Assert.True(coins.CoinsAreUpdating());
		// The count gets up to four more seconds to reach 800, then a short pause for updating to
		// stop.
		Assert.True(RunUntil(() => CoinUI.i.currencyMesh.Text == "800", 4f));
		Engine.Run(0.3f);
		Assert.False(coins.CoinsAreUpdating());

		// Spend writes Currency and the change time key, as buying does.
		coins.Spend(50);
		Assert.Equal(750, PlayerPrefs.GetInt("Currency"));
		Assert.True(PlayerPrefs.HasKey("LastYearCurrencyChange"));
		// SetCurrency replaces the amount, and the display catches up within 0.1 seconds.
		coins.SetCurrency(20);
		Engine.Run(0.1f);
		Assert.Equal("20", CoinUI.i.currencyMesh.Text);
		Assert.Equal(20, PlayerPrefs.GetInt("Currency"));

		// A change while the coin still glows starts the glow over and leaves no copy of the first behind.
		coins.Give(5);
		coins.Spend(5);
		Engine.Run(1f);
		Assert.Null(GameObject.Find("Coin(Clone)"));
	}

	[Fact]
	public void TheMysteryBoxShakesThenUnlocksARandomLockedItem() {
		StoreManager store = Store.Managers(0, 5, Store.Item(1000), Store.Item(1003, 200, 9), Store.Item(1004, 200, 20), Store.Item(2001));
		MysteryBoxUI box = Store.MysteryBox();
		UnityEngine.Random.seed = 1;
		// Fixing the seed makes the random locked pick repeatable.
		StoreItem prize = store.RandomLockedItem();
		Assert.Equal(1003, prize.id);

		box.Show(prize);
		// The box shakes before the prize is unlocked, and the box texture is still shown.
		Assert.True(RunUntil(() => box.itemShake.transform.localPosition.magnitude > 0.1f, 3f));
		Assert.False(prize.unlocked);
		Assert.Equal("Mystery Box", box.centerItem.GetComponent<Renderer>().material.mainTexture.name);
		// Once continue appears, the item is in Inventory and the box shows the prize icon.
		Assert.True(RunUntil(() => box.continueButton.Visible, 10f));
		Assert.Contains(1003, PlayerPrefsx.GetIntArray("Inventory"));
		Assert.Same(prize.icon, box.centerItem.GetComponent<Renderer>().material.mainTexture);
		Assert.Equal("YOU'VE UNLOCKED...", box.titleText.Text);
		Press("Continue Button");
		Assert.False(box.Visible);
	}

	[Fact]
	public void AfterAGameTheNewStoreItemsShowTheItemsTheNewStarsMadeAvailable() {
		StoreManager store = Store.Managers(0, 5, Store.Item(1000), Store.Item(1002, 100, 3), Store.Item(1003, 100, 4), Store.Item(1200, 0, 5), Store.Item(1210, 100, 6));
		NewStoreItemsUI popup = Store.NewItems();
		// Of the star counts 3, 4, 5 and 6, only 1003 (4) and 1200 (5) come back: those above 3
		// and within the stars earned, which leaves out 1210 at 6.
		popup.Show(store.UnlockedStoreItems(3, SingletonScript<LevelManager>.i.StarsEarned()));

		Assert.Equal("NEW SHOP ITEMS ARE AVAILABLE!", popup.titleText.Text);
		Assert.Equal("Icon 1003", popup.leftItem.GetComponent<Renderer>().material.mainTexture.name);
		Assert.Equal("Icon 1200", popup.rightItem.GetComponent<Renderer>().material.mainTexture.name);
		// The two new items fill the left and right slots, and the centre stays hidden.
		Assert.False(popup.centerItem.GetComponent<Renderer>().enabled);
		Press("Continue Button");
		Assert.False(popup.Visible);
		// Closing also hides the item renderers.
		Assert.False(popup.leftItem.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void ScratchingACardPaysThePrizeItHides() {
		StoreManager store = Store.Managers(0, 0, Store.Item(1000), Store.Item(1210), Store.Item(1500), Store.Item(2001), Store.Item(2002));
		RewardScreen rewards = Store.Rewards();
		Engine.Run(0.1f);
		// Returns the index of the card whose texture is the item's icon.
		int Card(int id) => Array.FindIndex(rewards.rewardTransforms, t => t.GetComponent<Renderer>().material.mainTexture == store.ItemForID(id).icon);
		// The seed deals the cards 2002, 1210 and 2001.
		void Round(int prize) {
			// Resetting the seed each round deals the same three cards, so Card finds the prize at
			// the same index.
			UnityEngine.Random.seed = 12;
			rewards.Show();
			Engine.Run(1.5f);
			ScratchOffItem card = rewards.scratchOffItems[Card(prize)];
			// A partial scratch of 8 leaves continue hidden and greys the other cards; the 12 that
			// follow finish it.
			Store.Scratch(card, 8);
			Assert.False(rewards.continueButton.Visible);
			Assert.All(rewards.scratchOffItems.Where(c => c != card), c => Assert.Equal(Color.gray, c.GetComponent<Renderer>().material.color));
			Store.Scratch(card, 12);
			Press("Continue Button");
			// The screen gets up to six seconds to close after continue.
			Assert.True(RunUntil(() => !rewards.Visible, 6f));
		}

		Round(2001);
		Assert.Equal(new[] { 0, 1, 2 }, new[] { 2002, 1210, 2001 }.Select(Card));
		// Card 2001 pays 5 coins, taking Currency from 0 to 5.
		Assert.Equal(5, PlayerPrefs.GetInt("Currency"));
		// Continue keeps the day as the launch date, one value a day.
		Assert.Equal(int.Parse(DateTime.Today.ToString("yyyyMMdd")), PlayerPrefs.GetInt("LastLaunchDate"));
		Round(2002);
		// 2002 pays 25, taking Currency from 5 to 30.
		Assert.Equal(30, PlayerPrefs.GetInt("Currency"));
		// A card scratched on an earlier showing greys out the others again, and only it pays.
		Round(2001);
		// 2001 pays 5 more, to 35, and 1210 is still not owned.
		Assert.Equal(35, PlayerPrefs.GetInt("Currency"));
		Assert.DoesNotContain(1210, PlayerPrefsx.GetIntArray("Inventory"));
		Round(1210);
		// 1210 pays by adding the item to Inventory, with no coins.
		Assert.Contains(1210, PlayerPrefsx.GetIntArray("Inventory"));
		Assert.Equal(35, PlayerPrefs.GetInt("Currency"));
	}
}
