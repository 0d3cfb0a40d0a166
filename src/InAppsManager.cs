/*
 * Init reads the product list from config, picks the Android or iOS store component and requests
 * prices, which OnProductsReceived writes into the matching InApp entries. Purchase wraps the
 * store's transaction updates so the caller hears one final result, broadcasting a receipt when
 * the purchase succeeded. On other platforms no store exists: prices are never filled and Purchase
 * returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.MiniJSON;
using UnityEngine;

// The in-app store: products, prices and purchases.
public class InAppsManager : Singleton<InAppsManager>
{
	public bool fakePurchasesEnabled;
	public List<InApp> inApps = new List<InApp>();

	PurchaseManager _store;

	protected InAppsManager()
	{
	}

	// Products from "inAppsConfig" (a line per product: id,gold); the platform's store then answers their prices.
	public void Init()
	{
		inApps.Clear();
		StringReader reader = new StringReader(Singleton<ConfigFilesManager>.Instance.GetConfig("inAppsConfig"));
		for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
		{
			string[] fields = line.Split(',');
			InApp inApp = new InApp();
			// A line such as pack1, 100 yields id pack1 and 100 gold; lines without a second field
			// or with non-numeric gold are skipped.
			if (fields.Length > 1 && int.TryParse(fields[1], out inApp.gold))
			{
				inApp.id = fields[0].Trim();
				inApps.Add(inApp);
			}
		}

		if (Application.platform == RuntimePlatform.Android)
		{
			_store = gameObject.AddComponent<AndroidInApps>();
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_store = gameObject.AddComponent<IOSInApps>();
		}

		if (_store != null)
		{
			_store.Init();
			// Prices arrive later through the callback; until then GetLocalizedPrice gives null.
			_store.RequestProductData(inApps.ConvertAll(i => i.id).ToArray(), OnProductsReceived);
		}
	}

	void OnProductsReceived(List<StoreProductData> products, string error)
	{
		if (products == null)
		{
			Debug.LogWarning("[InAppsManager] products: " + error);
			return;
		}
		foreach (StoreProductData product in products)
		{
			// Products the config does not list are ignored.
			InApp inApp = inApps.Find(i => i.id == product.productIdentifier);
			if (inApp != null)
			{
				inApp.formattedPrice = product.formattedPrice;
				inApp.price = product.price;
				inApp.currency = product.currencyCode;
			}
		}
	}

	// Buys a product through the platform's store (false: no store to ask). The callback runs once, with the final answer;
	// a bought product is broadcast as "InAppPurchased" first.
	public bool Purchase(string productId, string origin, Action<InAppPurchaseResult, string> callback)
	{
		if (_store == null)
		{
			return false;
		}
		bool answered = false;
		_store.Purchase(productId, (state, transaction, message) =>
		{
			// Purchasing is an in-between state; the flag drops any update after the first final
			// one.
			if (state == StoreTransactionState.Purchasing || answered)
			{
				return;
			}
			answered = true;
			if (state == StoreTransactionState.Purchased)
			{
				InApp inApp = inApps.Find(i => i.id == productId);
				Purchase purchase = new Purchase();
				purchase.inAppId = productId;
				purchase.cartType = origin;
				purchase.receipt = Json.Serialize(new Dictionary<string, object> { { "json", transaction.originalJson }, { "signature", transaction.signature } });
				if (inApp != null)
				{
					// The price string is parsed with the current culture; if parsing fails the
					// amount stays 0.
					float.TryParse(inApp.price, out purchase.amount);
					purchase.currencyIsoCode = inApp.currency;
				}
				Messenger.Broadcast<Purchase>("InAppPurchased", purchase);
			}
			// Any final state other than Purchased reports FAILED.
			callback(state == StoreTransactionState.Purchased ? InAppPurchaseResult.SUCCESS : InAppPurchaseResult.FAILED, message);
		});
		return true;
	}

	public string GetLocalizedPrice(string productId)
	{
		InApp inApp = inApps.Find(i => i.id == productId);
		return inApp != null ? inApp.formattedPrice : null;
	}
}
