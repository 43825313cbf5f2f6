/*
 * Handles consumable pack purchases through Google Play billing. Start initialises billing with
 * the public key. When billing is reported as supported, requests are marked as possible and
 * RequestProducts runs, which restores saved pack counts and queries the inventory. PurchasePack
 * keeps one callback and starts a purchase. On success, the matching pack's count is raised and
 * saved, the callback runs, a marker value is stored and the purchase is consumed. The billing
 * handlers are attached only while the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using Parse;
using Prime31;

[System.Serializable]
public class Pack {
	public string productIdentifier;
	/// <summary>
	/// Identifiers are compared in lower case everywhere, so inspector entries may use any casing.
	/// </summary>
	public string ProductIdentifier {
		get {
			return productIdentifier.ToLower();
		}
	}
	
	private bool available;
	public bool Available {
		get {
			return available;
		}
		set {
			available = value;
		}
	}
	
	private int count;
	public int Count {
		get {
			return count;
		}
		set {
			count = value;
		}
	}
	
	private string title;
	public string Title {
		get {
			return title;
		}
		set {
			title = value;
		}
	}
	
	private string currencySymbol;
	public string CurrencySymbol {
		get {
			return currencySymbol;
		}
		set {
			currencySymbol = value;
		}
	}
	
	private string currencyCode;
	public string CurrencyCode {
		get {
			return currencyCode;
		}
		set {
			currencyCode = value;
		}
	}
	
	/// <summary>
	/// The price text returned unless something assigns FormattedPrice.
	/// </summary>
	private string formattedPrice = "$1.99";
	public string FormattedPrice {
		get {
			return formattedPrice;
		}
		set {
			formattedPrice = value;
		}
	}
}

public class PackManager : SingletonScript<PackManager> {
	public string androidPublicKey = "";
	
	/// <summary>
	/// Sent with every purchase and checked in purchaseSucceededEvent; a purchase that carries a
	/// different payload is not counted.
	/// </summary>
	private string developerPayload = "DEVELOPER_PAYLOAD";
	
	private bool hasBoughtSomething;
	
	public Pack[] packs;
	
	public AudioCrumb purchaseCrumb;
	
	/// <summary>
	/// Set only by billingSupportedEvent; until then RequestProducts skips the inventory query and
	/// PurchasePack returns without doing anything.
	/// </summary>
	private bool requestSuccessful;
	public bool RequestSuccessful {
		get {
			return requestSuccessful;
		}
	}
	
	public delegate void PurchasedPackDelegate (Pack p);
	/// <summary>
	/// Only the latest PurchasePack callback is kept, so a second purchase started before the first
	/// completes replaces it.
	/// </summary>
	private PurchasedPackDelegate purchasedPackDelegate;
	
	
	void OnEnable() {
  	GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
    GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
    GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
    GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
    GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
  }

  void OnDisable() {
  	GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
    GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
    GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
    GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
    GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
  }
  
  void Start(){
		GoogleIAB.init(androidPublicKey);
	}
	
	public void RequestProducts (){
		for(int i = 0; i < packs.Length; i++){
			// A saved count of 0 counts as missing and leaves the pack's count unchanged.
			if(PlayerPrefs.GetInt("PurchasedPack_" + packs[i].ProductIdentifier) != 0)
				packs[i].Count = PlayerPrefs.GetInt("PurchasedPack_" + packs[i].ProductIdentifier);
		}
		
		string[] packNames = new string[packs.Length];
		for(int j = 0; j < packs.Length; j++){
			packNames[j] = packs[j].ProductIdentifier;
		}
		
		hasBoughtSomething = false;
		// Local counts are restored even before billing is available; only the store query waits
		// for it, and billingSupportedEvent calls this method again.
		if(requestSuccessful == true){
			GoogleIAB.queryInventory(packNames);
		}
	}
	
	public void PurchasePack(string productIdentifier, int quantity, PurchasedPackDelegate callbackFunction){
		if(requestSuccessful == false){
			return;
		}
			
		// Lower-cased to match ProductIdentifier.
		productIdentifier = productIdentifier.ToLower();
		purchasedPackDelegate = callbackFunction;
		Debug.Log ("Purchasing Pack Named: " + productIdentifier);
		GoogleIAB.purchaseProduct(productIdentifier, developerPayload);
	}
		
	/// <summary>
	/// Pass formatName false to skip lower-casing, as purchaseSucceededEvent does with the store's
	/// product id.
	/// </summary>
	public Pack PackFromIdentifier(string productIdentifier, bool formatName = true){
		if(formatName)
			productIdentifier = productIdentifier.ToLower();
		
		for(int i = 0; i < packs.Length; i++){
			if(packs[i].ProductIdentifier == productIdentifier){
				return packs[i];
			}
		}
		
		Debug.Log ("No Pack Named: " + productIdentifier);
		return null;
	}
	
	private void billingSupportedEvent() {
		Debug.Log( "billingSupportedEvent" );
		requestSuccessful = true;
		RequestProducts();
	}
	
	private void billingNotSupportedEvent( string error ) {
		Debug.Log( "billingNotSupportedEvent: " + error );
	}
	
	private void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature ){
		Debug.Log( "purchaseCompleteAwaitingVerificationEvent. " );
	}
		
	private void purchaseSucceededEvent( GooglePurchase purchase ){
		string productIdentifier = purchase.productId;
		Pack pack = this.PackFromIdentifier(productIdentifier, false);
		// All three conditions must hold: a known pack, the payload this manager sent, and the
		// Purchased state.
		if(pack != null && purchase.developerPayload == developerPayload && purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased){
			pack.Count++;
			PlayerPrefs.SetInt("PurchasedPack_" + pack.ProductIdentifier, pack.Count);
			if(purchasedPackDelegate != null)
    		purchasedPackDelegate(pack);
			hasBoughtSomething = true;
			// This is the same value that HasBoughtSomething compares against.
			PlayerPrefsx.SetInt("BoughtSomething", 2080);
			
			// Consume the purchase
			GoogleIAB.consumeProduct(productIdentifier);
			
			purchaseCrumb.Play();
		}
		else{
			Debug.Log ("No Pack Named: " + productIdentifier);
		}
	}
	
	private void purchaseCancelledEvent( string productId, string developerPayload ){
		Debug.Log( "purchaseCancelledEvent: " + productId );
	}
	
	private void purchaseFailedEvent( string error, int response ) {
		Debug.Log( "purchaseFailedEvent: " + error );
		
		// When the store reports an item as already owned, every pack is consumed so that later
		// purchases can go through.
		if (error.Contains("7:Item Already Owned")) {  
		   for(int i = 0; i < packs.Length; i++){
				GoogleIAB.consumeProduct(packs[i].ProductIdentifier);
			}
		}
		
	}

	private void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus ) {
		// Any purchase in the inventory sets the stored marker; an empty inventory clears only the
		// in-memory flag and leaves the stored marker.
		hasBoughtSomething = purchases.Count > 0;
		if(purchases.Count > 0){
			PlayerPrefsx.SetInt("BoughtSomething", 2080);
		}
	}
	
	void OnApplicationQuit() {
		GoogleIAB.unbindService();
	}
	
	/// <summary>
	/// Static and read from stored prefs, so it works without an instance and across sessions.
	/// </summary>
	public static bool HasBoughtSomething(){
		return PlayerPrefsx.GetInt("BoughtSomething") == 2080;
	}
}
