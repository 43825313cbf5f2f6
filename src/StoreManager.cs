/*
 * Holds the store catalogue, with an unlocked flag and a new flag on each item, and saves them
 * through PlayerPrefsx under "Inventory" and "Inventory-SeenItems". Awake restores both flags from
 * the saved ids. LoadInventory, UnlockItem and BuyItem write the unlocked ids back through
 * SaveInventory, which also stamps "InventoryChange". The equipped items themselves live in
 * CharacterManager, and this class reads and writes them as a six-id list in a fixed slot order.
 * Category, neighbour and reward queries all walk the inventory array in order. The
 * not-enough-coins dialog calls back into this class by method name.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreManager : SingletonScript<StoreManager>
{
  public Dialog buyGasCapsDialog;
  /// <summary>
  /// Array order matters: category lists, PreviousItem and NextItem neighbours, ItemNumInCategory
  /// positions and NextItemInCategory's first locked item all follow it.
  /// </summary>
  public StoreItem[] inventory;
  public bool debugUnlockAll;
  int customizeShoes = -1;
  Ball customizeBasketball = null;
  public Texture2D noneTex;

  public int CustomizeShoes
  {
    get { return customizeShoes; }
  }
  
  public Ball CustomizeBasketball
  {
    get { return customizeBasketball; }
  }
  
  /// <summary>
  /// The nullable value comes straight from the "InventoryChange" stamp, which both SaveInventory
  /// and EquipItems refresh.
  /// </summary>
  public System.DateTime? LastInventoryStamp
  {
    get 
    {
      return TimestampManager.i.DateTimeForTimeStamp("InventoryChange");
    }
  }

  void Awake()
  {
    List<int> arr = new List<int>(PlayerPrefsx.GetIntArray("Inventory"));
    // Kept apart from the owned list so that items viewed but not bought can lose their new flag.
    List<int> seenItems = new List<int>(PlayerPrefsx.GetIntArray("Inventory-SeenItems"));
    // These ids count as owned on every launch, even if the saved list lacks them. They are only
    // added to the local list and are not written back until the next SaveInventory.
    int[] alwaysUnlocked = {1000, 1001, 1100, 1200, 1290, 1300, 1400, 1500};
    foreach (int i in alwaysUnlocked) {
      if (!arr.Contains(i)) {
        arr.Add(i);
      }
    }
    foreach (StoreItem item in inventory)
    {
      if (arr.Contains(item.id)) {
        item.unlocked = true;
      }
      // An owned item is never left marked new; an unowned one only loses the mark once its id is
      // in the seen list.
      if (arr.Contains(item.id) || seenItems.Contains(item.id)) {
        item.isNew = false;
      }
      // Substitutes noneTex so later UI code gets a texture instead of null.
      if (item.icon == null) {
        item.icon = noneTex;
      }
    }
  }
  
  public List<int> GetInventoryData()
  {
    List<int> ret = new List<int>();
    foreach (StoreItem item in inventory)
    {
      if (item.unlocked)
        ret.Add(item.id);
    }
    return ret;
  }
  
  /// <summary>
  /// Slot order is profile, shoes, jersey, shorts, body, ball. EquipItems reads the same order, so
  /// the two round-trip.
  /// </summary>
  public List<int> GetEquippedInventoryData()
  {
    List<int> ret = new List<int>();
    ret.Add(CharacterManager.i.SelectedProfileID);
    ret.Add(CharacterManager.i.SelectedShoesID);
    ret.Add(CharacterManager.i.SelectedJerseyID);
    ret.Add(CharacterManager.i.SelectedShortsID);
    ret.Add(CharacterManager.i.SelectedBodyID);
    ret.Add(CharacterManager.i.SelectedBallID);
    return ret;
  }
  
  /// <summary>
  /// Only adds unlocks; items missing from inv keep their current state, and the merged set is then
  /// saved.
  /// </summary>
  public void LoadInventory(List<int> inv)
  {
    foreach (StoreItem item in inventory)
    {
      if (inv.Contains(item.id))
        item.unlocked = true;
    }
    SaveInventory();
  }
  
  public void EquipItems(List<int> items)
  {
    // A list whose count is not six is ignored and nothing is changed.
    if (items.Count != 6)
    {
      Debug.Log("Trying to equip a list not equal to 5! " + items.Count);
      return;
    }
    CharacterManager.i.SelectedProfileID = items[0];
    CharacterManager.i.SelectedShoesID = items[1];
    CharacterManager.i.SelectedJerseyID = items[2];
    CharacterManager.i.SelectedShortsID = items[3];
    CharacterManager.i.SelectedBodyID = items[4];
    CharacterManager.i.SelectedBallID = items[5];
    // The FindObjectOfType check keeps TitleManager.i from being reached when the scene has no
    // title manager. When a title player exists, its character is rebuilt with the new selection.
    if (FindObjectOfType(typeof(TitleManager)) != null && TitleManager.i.TitlePlayer != null) {
      TitleManager.i.TitlePlayer.GetComponentInChildren<MultipartCharacter>().Setup();
    }
    // Stamped even though nothing was unlocked, so LastInventoryStamp also moves when equipment
    // changes.
    TimestampManager.i.StampTime("InventoryChange");
  }
  
  public List<StoreItem> InventoryForCategory(StoreItemType type)
  {
    List<StoreItem> ret = new List<StoreItem>();
    foreach (StoreItem item in inventory)
    {
      if (item.type == type)
        ret.Add(item);
    }
    return ret;
  }
  
  public int EquippedItemForCategory(StoreItemType type)
  {
    if (type == StoreItemType.Characters)
      return CharacterManager.i.SelectedProfileID;
    if (type == StoreItemType.Shoes)
      return CharacterManager.i.SelectedShoesID;
    if (type == StoreItemType.Jerseys)
      return CharacterManager.i.SelectedJerseyID;
    if (type == StoreItemType.Shorts)
      return CharacterManager.i.SelectedShortsID;
    if (type == StoreItemType.Bodies)
      return CharacterManager.i.SelectedBodyID;
    if (type == StoreItemType.Balls)
      return CharacterManager.i.SelectedBallID;

    // Any other category, such as Purchasables, yields 0.
    return 0;
  }
  
  /// <summary>
  /// Linear search that returns the first match when ids repeat, or null when the id is absent.
  /// </summary>
  public StoreItem ItemForID(int id)
  {
    for (int i = 0; i < inventory.Length; i++)
    {
      if (inventory[i].id == id)
        return inventory[i];
    }
    Debug.Log("Didn't find item with id: " + id);
    return null;
  }
  
  public int BaseBallID()
  {
    return CharacterManager.i.SelectedBallID;
  }
  
  public int BaseBallPoints()
  {
    int id = BaseBallID();
    return BallManager.i.BallForID(id).points;
  }
  
  /// <summary>
  /// Returns null both at the start of the category and when the id is not in it; only the log
  /// tells the two apart.
  /// </summary>
  public StoreItem PreviousItem(int id, StoreItemType cat)
  {
    List<StoreItem> items = InventoryForCategory(cat);
    for (int i = 0; i < items.Count; i++)
    {
      if (items[i].id == id)
      {
        if (i - 1 >= 0)
          return items[i - 1];
        return null;
      }
    }
    Debug.Log("Didn't find item with id: " + id);
    return null;
  }
  
  public StoreItem NextItem(int id, StoreItemType cat)
  {
    List<StoreItem> items = InventoryForCategory(cat);
    for (int i = 0; i < items.Count; i++)
    {
      if (items[i].id == id)
      {
        if (i + 1 < items.Count)
          return items[i + 1];
        return null;
      }
    }
    Debug.Log("Didn't find item with id: " + id);
    return null;
  }
  
  /// <summary>
  /// Returns true only on the first view. It then rewrites the whole seen list from every item that
  /// is no longer new, owned ones included.
  /// </summary>
  public bool ViewItem(StoreItem item)
  {
    if (!item.isNew)
      return false;
    item.isNew = false;
    List<int> seenItems = new List<int>();
    foreach (StoreItem storeItem in inventory)
    {
      if (!storeItem.isNew)
        seenItems.Add(storeItem.id);
    }
    PlayerPrefsx.SetIntArray("Inventory-SeenItems", seenItems.ToArray());
    return true;
  }
  
  public void BuyItem(StoreItem item)
  {
    // A successful purchase spends the coins, then unlocks the item (which saves), equips it and
    // updates the store screen if that is visible.
    if (item.cost <= CurrencyManager.i.Amount) {
      CurrencyManager.i.Spend(item.cost);
      UnlockItem(item);
      CharacterManager.i.EquipItem(item);
      if (StoreScreen.i.Visible) {
        StoreScreen.i.EquipItem(item);
        StoreScreen.i.UnlockItem(item.id);
      }
      // Buying any of these four ids reports the "BUY_HOODIE" achievement with value 100.
      List<int> unlocks = new List<int>(new int[] {
        1252, 1250, 1251, 1253
      });
      if (unlocks.Contains(item.id)) {
        AchievementManager.ReportAchievement("BUY_HOODIE", 100f);
      }
      UIManager.i.buyCrumb.Play();
    } else {
      ShowNotEnoughCoinsDialog(item.name, item.cost);
    }
    
    // This analytics event fires whether or not the purchase went through, and CoinCount is read
    // after any spend.
    CharacterManager c = CharacterManager.i;
    Dictionary<string, string> options = new Dictionary<string, string>();
    options["ItemName"] = item.name;
    options["CoinCount"] = CurrencyManager.i.Amount.ToString();
    options["LevelNum"] = (LevelManager.i.CurrentLevel + 1).ToString();
    options["Profile"] = c.SelectedProfileID.ToString();
    options["Basketball"] = StoreManager.i.BaseBallPoints().ToString();
    Analytics.TrackEvent("Buy Item", options);
  }

  public void UnlockItem(StoreItem item)
  {
    item.unlocked = true;
    SaveInventory();
  }
  
  void SaveInventory()
  {
    // This local list shadows the field, so the loop needs this.inventory.
    List<int> inventory = new List<int>();
    foreach (StoreItem item in this.inventory)
    {
      if (item.unlocked)
        inventory.Add(item.id);
    }
    PlayerPrefsx.SetIntArray("Inventory", inventory.ToArray());
    TimestampManager.i.StampTime("InventoryChange");
  }
  
  public void FadeInPlayerColors()
  {
    StartCoroutine("FadeInPlayerColorsHelper");
  }

  public PossibleReward PossibleReward() 
  {
    // The first locked jersey, shorts, shoes and body are candidates, plus filler ids 2001 and
    // 2002, and one entry is picked uniformly.
    List<PossibleReward> choices = new List<PossibleReward>();
    StoreItem jersey = NextItemInCategory(StoreItemType.Jerseys);
    StoreItem shorts = NextItemInCategory(StoreItemType.Shorts);
    StoreItem shoes = NextItemInCategory(StoreItemType.Shoes);
    StoreItem bodies = NextItemInCategory(StoreItemType.Bodies);
    if (jersey != null) {
      choices.Add(new PossibleReward(jersey.id));
    }
    if (shorts != null) {
      choices.Add(new PossibleReward(shorts.id));
    }
    if (shoes != null) {
      choices.Add(new PossibleReward(shoes.id));
    }
    if (bodies != null) {
      choices.Add(new PossibleReward(bodies.id));
    }
    // choices.Count is at most four here, so the loop runs five times. It adds five 2001 entries
    // and three 2002 entries, at i = 0, 2 and 4. With all four clothing candidates the pool holds
    // 12 entries: each item has a 1/12 chance, 2001 has 5/12 and 2002 has 3/12.
    int min = choices.Count > 5 ? choices.Count : 5;
    for (int i = 0; i < min; i++) {
      choices.Add(new PossibleReward(2001));
      if (i % 2 == 0) {
        choices.Add(new PossibleReward(2002));
      }
    }
    return choices[Random.Range(0, choices.Count)];
  }
  
  /// <summary>
  /// Returns the first locked item of the type in array order, or null when that type has no locked
  /// item.
  /// </summary>
  private StoreItem NextItemInCategory(StoreItemType t) 
  {
    for (int i = 0; i < inventory.Length; i++)
    {
      if (inventory[i].type != t) {
        continue;
      }
      if (!inventory[i].unlocked)
        return inventory[i];
    }
    return null;
  }
  
  /// <summary>
  /// Gives the zero-based position among items of the same type, so the third jersey in the array
  /// gives 2. Purchasables always gives 0, and an id that is not found gives -1.
  /// </summary>
  public int ItemNumInCategory(StoreItemType t, int itemID)
  {
    if (t == StoreItemType.Purchasables)
      return 0;
    
    int i = 0;
    
    foreach (StoreItem item in inventory)
    {
      if (item.type != t) {
        continue;
      }
      
      if (item.id == itemID)
        return i;
        
      i++;
    }
    
    Debug.Log("didn't find item in list");
    return -1;
  }
  
  public StoreItem RandomLockedItem()
  {
    int debugCount = 0;
    int currStar = LevelManager.i.StarsEarned();
    while (debugCount < 1000) {
      int randomItemIndex = Random.Range(0, inventory.Length);
      if (inventory[randomItemIndex].type == StoreItemType.Purchasables) {
        continue;
      }
      // Accepts a locked item needing at most five stars more than earned. With 10 stars earned,
      // items needing up to 15 qualify. Returns null after 1000 counted draws fail.
      if (!inventory[randomItemIndex].unlocked && inventory[randomItemIndex].stars <= currStar + 5) {
        return inventory[randomItemIndex];
      }
      debugCount++;
    }
    return null;
  }
  
  public void ShowNotEnoughCoinsDialog(string name, int cost)
  {
    // "n0" adds digit grouping with no decimals, so 20000 shows as "20,000" under an English
    // culture. The buttons reach the private handlers below by name on this gameObject.
    Dialog dialog = DialogManager.i.ShowTwoButtonDialog("Not Enough Coins".ToUpper(), "Sorry, you don't have the ".ToUpper() + cost.ToString("n0") + " Coins for this item!".ToUpper(), "Get Coins".ToUpper(), "Okay".ToUpper());
    dialog.SetEvent("Button 1", gameObject, "ShowIAPsEvent");
    dialog.SetEvent("Cancel Button", gameObject, "CloseCoinsDialogEvent");
  }
  
  /// <summary>
  /// Switches the store to Purchasables and reports "Not Enough Coins" with DidViewBuyCoins set to
  /// "1".
  /// </summary>
  void ShowIAPsEvent(Dialog dialog)
  {
    UIManager.i.PlaySound(UISound.MainButton);
    StoreScreen.i.SetCategory(StoreItemType.Purchasables);
    CharacterManager c = CharacterManager.i;
    Dictionary<string, string> options = new Dictionary<string, string>();
    options["DidViewBuyCoins"] = "1";
    options["CoinCount"] = CurrencyManager.i.Amount.ToString();
    options["Profile"] = c.SelectedProfileID.ToString();
    options["Body"] = c.SelectedBodyID.ToString();
    options["Jersey"] = c.SelectedJerseyID.ToString();
    options["Shorts"] = c.SelectedShortsID.ToString();
    options["Shoes"] = c.SelectedShoesID.ToString();
    options["Basketball"] = StoreManager.i.BaseBallPoints().ToString();
    Analytics.TrackEvent("Not Enough Coins", options);
    
    dialog.Close();
  }
  
  void CloseCoinsDialogEvent(Dialog dialog)
  {
    UIManager.i.PlaySound(UISound.MainButton);
    CharacterManager c = CharacterManager.i;
    Dictionary<string, string> options = new Dictionary<string, string>();
    // Both dialog choices share one event name; only this flag, "0" here, tells them apart.
    options["DidViewBuyCoins"] = "0";
    options["CoinCount"] = CurrencyManager.i.Amount.ToString();
    options["Profile"] = c.SelectedProfileID.ToString();
    options["Body"] = c.SelectedBodyID.ToString();
    options["Jersey"] = c.SelectedJerseyID.ToString();
    options["Shorts"] = c.SelectedShortsID.ToString();
    options["Shoes"] = c.SelectedShoesID.ToString();
    options["Basketball"] = StoreManager.i.BaseBallPoints().ToString();
    Analytics.TrackEvent("Not Enough Coins", options);
    
    dialog.Close();
  }
  
  /// <summary>
  /// Only plays the button sound and closes the dialog.
  /// </summary>
  void BuyHeartsEvent(Dialog dialog)
  {
    UIManager.i.PlaySound(UISound.MainButton);
    dialog.Close();
  }
  
  public List<StoreItem> UnlockedStoreItems(int previousStars, int newStars)
  {
    List<StoreItem> unlockedItems = new List<StoreItem>();
    for (int i = 0; i < inventory.Length; i++)
    {
      // The star range is half-open. Going from 4 to 7 stars includes items needing 5, 6 or 7 but
      // not 4, whether or not they are unlocked.
      if (inventory[i].stars > previousStars && inventory[i].stars <= newStars) {
        unlockedItems.Add(inventory[i]);
      }
    }
    return unlockedItems;
  }
  
  void Give5kCoins()
  {
    BuyCoins(5000);
  }
  
  void Give20kCoins()
  {
    BuyCoins(20000);
  }
  
  void Give100kCoins()
  {
    BuyCoins(100000);
  }
  
  /// <summary>
  /// Grants the amount directly, with no cost check.
  /// </summary>
  void BuyCoins(int amount)
  {
    CurrencyManager.i.Give(amount);
  }
  
  /// <summary>
  /// Ids of 2000 and above are Purchasables. The hundred-blocks from 1000 to 1599 map to
  /// Characters, Bodies, Jerseys, Shorts, Shoes and Balls, so 1290 gives Jerseys. Anything else is
  /// logged and also gives Purchasables.
  /// </summary>
  StoreItemType ItemTypeForID(int id)
  {
    if (id >= 2000)
    {
      return StoreItemType.Purchasables;
    }
    if (id >= 1000 && id < 1100)
    {
      return StoreItemType.Characters;
    }
    if (id >= 1100 && id < 1200)
    {
      return StoreItemType.Bodies;
    }
    if (id >= 1200 && id < 1300)
    {
      return StoreItemType.Jerseys;
    }
    if (id >= 1300 && id < 1400)
    {
      return StoreItemType.Shorts;
    }
    if (id >= 1400 && id < 1500)
    {
      return StoreItemType.Shoes;
    }
    if (id >= 1500 && id < 1600)
    {
      return StoreItemType.Balls;
    }
    Debug.Log("Didn't find item type for id: " + id);
    return StoreItemType.Purchasables;
  }
}
