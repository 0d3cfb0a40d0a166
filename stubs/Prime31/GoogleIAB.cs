// Stand-in for the Google Play billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo): answers
// UNPAID on the next frame; a purchase succeeds only after a test's own GoogleIAB.SetNextPurchaseSucceeds(true).
using System;
using System.Collections.Generic;
using System.Globalization;
using Facebook.MiniJSON;
using StandIn;

namespace Prime31
{
	public static class GoogleIAB
	{
		static readonly List<GooglePurchase> Owned = new List<GooglePurchase>();
		static bool _nextPurchaseSucceeds;
		static int _orders;

		/// <summary>Stand-in only, for tests: the next purchaseProduct succeeds (as if paid) when true.</summary>
		public static void SetNextPurchaseSucceeds(bool succeeds)
		{
			_nextPurchaseSucceeds = succeeds;
		}

		public static void enableLogging(bool shouldEnable)
		{
			Record.Add("GoogleIAB", "enableLogging " + shouldEnable);
		}

		public static void init(string publicKey)
		{
			Record.Add("GoogleIAB", "init");
			Services.Later(1, () => GoogleIABManager.BillingSupported());
		}

		public static void queryInventory(string[] skus)
		{
			Record.Add("GoogleIAB", "queryInventory " + string.Join(",", skus));
			var infos = new List<GoogleSkuInfo>();
			foreach (string sku in skus)
			{
				infos.Add(new GoogleSkuInfo(sku));
			}
			var purchases = new List<GooglePurchase>(Owned);
			Services.Later(1, () => GoogleIABManager.QueryInventorySucceeded(purchases, infos));
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			bool paid = _nextPurchaseSucceeds;
			_nextPurchaseSucceeds = false;
			Record.Add("GoogleIAB", "purchaseProduct " + sku + " " + developerPayload + " -> " + (paid ? "paid (test)" : "unpaid"));
			if (!paid)
			{
				Services.Later(1, () => GoogleIABManager.PurchaseFailed("unpaid", 1));
				return;
			}
			var purchase = new GooglePurchase
			{
				productId = sku,
				orderId = "GPA.STANDIN-" + (++_orders).ToString("D4", CultureInfo.InvariantCulture),
				purchaseToken = Guid.NewGuid().ToString("N"),
				packageName = "standin",
				developerPayload = developerPayload,
				type = "inapp",
				purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
				signature = string.Empty,
				purchaseState = GooglePurchase.GooglePurchaseState.Purchased
			};
			purchase.originalJson = Json.Serialize(new Dictionary<string, object> {
				{ "orderId", purchase.orderId }, { "packageName", purchase.packageName }, { "productId", sku }, { "purchaseTime", purchase.purchaseTime },
				{ "purchaseState", 0 }, { "developerPayload", developerPayload }, { "purchaseToken", purchase.purchaseToken } });
			Owned.Add(purchase);
			Services.Later(1, () => GoogleIABManager.PurchaseSucceeded(purchase));
		}

		public static void consumeProduct(string sku)
		{
			GooglePurchase purchase = Owned.Find(p => p.productId == sku);
			Record.Add("GoogleIAB", "consumeProduct " + sku + (purchase == null ? " -> not owned" : ""));
			if (purchase == null)
			{
				Services.Later(1, () => GoogleIABManager.ConsumePurchaseFailed("Item not owned: " + sku));
				return;
			}
			Owned.Remove(purchase);
			Services.Later(1, () => GoogleIABManager.ConsumePurchaseSucceeded(purchase));
		}

		internal static void ResetState()
		{
			Owned.Clear();
			_nextPurchaseSucceeds = false;
			GoogleIABManager.Clear();
		}
	}

	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
		internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { queryInventorySucceededEvent?.Invoke(purchases, skus); }
		internal static void PurchaseSucceeded(GooglePurchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
		internal static void PurchaseFailed(string error, int response) { purchaseFailedEvent?.Invoke(error, response); }
		internal static void ConsumePurchaseSucceeded(GooglePurchase purchase) { consumePurchaseSucceededEvent?.Invoke(purchase); }
		internal static void ConsumePurchaseFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
		// Tests: subscribers of forgotten objects go with them.
		internal static void Clear()
		{
			billingSupportedEvent = null; billingNotSupportedEvent = null; queryInventorySucceededEvent = null; queryInventoryFailedEvent = null;
			purchaseSucceededEvent = null; purchaseFailedEvent = null; consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null;
		}
	}
}
