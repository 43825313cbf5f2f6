// Stand-in for Prime31's Google in-app billing plug-in (Android): nothing is ever paid; billing, inventory and purchase answers come only from a test raising GoogleIABManager's events.
using System;
using System.Collections.Generic;

namespace Prime31 {
	public class GooglePurchase {
		public enum GooglePurchaseState { Purchased }
		public string productId, developerPayload;
		public GooglePurchaseState purchaseState;
	}

	public class GoogleSkuInfo {
	}

	public static class GoogleIAB {
		public static void init(string publicKey) { }
		public static void queryInventory(string[] skus) { }
		public static void purchaseProduct(string sku, string developerPayload) { }
		public static void consumeProduct(string sku) { }
		public static void unbindService() { }
	}

	// The events are fields so that a test can raise them, playing the store's side.
	public static class GoogleIABManager {
		public static Action billingSupportedEvent;
		public static Action<string> billingNotSupportedEvent;
		public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static Action<GooglePurchase> purchaseSucceededEvent;
		public static Action<string, int> purchaseFailedEvent;
	}
}
