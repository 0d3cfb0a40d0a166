/*
 * Show keeps the origin and callback and fills a row per product, creating rows only as the list
 * outgrows them. A row's press reaches Buy, which asks InAppsManager to purchase; OnPurchase,
 * reached from the store's answer or at once without a store, reports the error or credits the
 * gold.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

// The gold-pack store: a row per pack of InAppsManager (gold and price texts); a bought pack adds its gold, then the caller's callback runs.
public class GoldStorePopover : Popover
{
	public DefaultButton packTemplate;
	public TextMeshPro balance;
	public Popover storeLoading;
	public ErrorPopover errorPopover;

	private string _origin;
	private Action _onPurchased;
	private List<DefaultButton> _packs = new List<DefaultButton>();

	public void Show(string origin, Action onPurchased)
	{
		_origin = origin;
		_onPurchased = onPurchased;
		Show();
		List<InApp> inApps = Singleton<InAppsManager>.Instance.inApps;
		for (int i = 0; i < inApps.Count; i++)
		{
			if (i == _packs.Count)
			{
				// The product is held in a local declared inside the block, so each row's handler
				// buys its own product.
				InApp inApp = inApps[i];
				DefaultButton pack = Instantiate(packTemplate);
				pack.transform.SetParent(packTemplate.transform.parent, false);
				pack.gameObject.SetActive(true);
				pack.EvtOnPressUp += button => Buy(inApp);
				_packs.Add(pack);
			}
			// The row's first TextMeshPro gets the gold amount and the second the price, so the
			// template needs both in that order.
			TextMeshPro[] texts = _packs[i].GetComponentsInChildren<TextMeshPro>();
			texts[0].text = inApps[i].gold.ToString();
			texts[1].text = Singleton<InAppsManager>.Instance.GetLocalizedPrice(inApps[i].id);
		}
		balance.text = Singleton<GoldManager>.Instance.GoldAmount().ToString();
	}

	private void Buy(InApp inApp)
	{
		storeLoading.Show();
		if (!Singleton<InAppsManager>.Instance.Purchase(inApp.id, _origin, (result, message) => OnPurchase(inApp, result)))
		{
			// False means no store was there to ask, so the failure path runs at once.
			OnPurchase(inApp, InAppPurchaseResult.FAILED);
		}
	}

	private void OnPurchase(InApp inApp, InAppPurchaseResult result)
	{
		storeLoading.Hide();
		if (result != InAppPurchaseResult.SUCCESS)
		{
			errorPopover.Show(Singleton<LocalizationManager>.Instance.GetText("PURCHASE_ERROR"));
			return;
		}
		Singleton<GoldManager>.Instance.Add(inApp.gold);
		Messenger.Broadcast<int, string, string>("GoldEarned", inApp.gold, "purchase", _origin);
		errorPopover.Show(Singleton<LocalizationManager>.Instance.GetText("PURCHASE_COMPLETED"));
		// The popover hides before the callback, so the caller acts with the store closed.
		Hide();
		if (_onPurchased != null)
		{
			_onPurchased();
		}
	}
}
