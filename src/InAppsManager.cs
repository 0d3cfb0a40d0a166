using System;
using UnityEngine;

// The in-app store: products, prices and purchases.
public class InAppsManager : Singleton<InAppsManager>
{
	public bool fakePurchasesEnabled;

	protected InAppsManager()
	{
	}

	public void Init()
	{
	}

	public bool Purchase(string productId, string origin, Action<InAppPurchaseResult, string> callback)
	{
		return false;
	}

	public string GetLocalizedPrice(string productId)
	{
		return null;
	}
}
