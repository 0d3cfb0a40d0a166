/*
 * Pop-up that shows the current special offer through a SpecialOfferView and sells it. Enabling
 * starts the view with a callback that hides the pop-up when the countdown runs out, and disabling
 * stops the countdown. When fake purchases are enabled, a buy click grants the rewards at once.
 * Otherwise it shows a loading pop-up and starts a store purchase. The purchase callback grants
 * gold and power-ups on success or deferral, and shows a localized message in every case.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class SpecialOfferPopover : Popover
{
    public Popover     storeLoading;
    public ErrorPopover errorPopover;
    public SpecialOfferView specialOfferView;

	public void OnEnable()
	{
		// Start runs again on each enable, so the texts and remaining time are refreshed every
		// time the pop-up opens.
		specialOfferView.Start(() => {
            Hide();
        });
	}

    public void OnDisable()
    {
        specialOfferView.Stop();
    }

    public void OnClickBuy()
    {
        if (Singleton<InAppsManager>.Instance.fakePurchasesEnabled)
        {
            Singleton<GoldManager>.Instance.Add(specialOfferView.info.goldAmount);
            OnClickCloseButton();
            AddPowerUps();
        }
        else
        {
            storeLoading.Show();
            // The purchase is invoked by name half a second after the loading pop-up is shown, so
            // the target method must keep the name DelayedPurchase.
            Invoke("DelayedPurchase", 0.5f);
        }
    }

    private void DelayedPurchase()
    {
        // The loading pop-up is hidden here only when no purchase was started; otherwise
        // PurchaseCallback hides it.
        if (specialOfferView.info == null || !Singleton<InAppsManager>.Instance.Purchase(specialOfferView.info.offerBundleID, "SpecialOffer", PurchaseCallback))
        {
            storeLoading.Hide();
        }
    }

    private void PurchaseCallback(InAppPurchaseResult result, string message)
    {
        // The loading pop-up is hidden one second later whatever the result.
        storeLoading.Invoke("Hide", 1f);
        // A deferred purchase is rewarded the same as a completed one.
        if (result == InAppPurchaseResult.SUCCESS || result == InAppPurchaseResult.DEFERRED)
        {
            Singleton<GoldManager>.Instance.Add(specialOfferView.info.goldAmount);
            AddPowerUps();
            Messenger.Broadcast<int, string, string>("GoldEarned", specialOfferView.info.goldAmount, "purchase", "SpecialOffer");
            errorPopover.Show(Singleton<LocalizationManager>.Instance.GetText("PURCHASE_COMPLETED"));
            Hide();
        }
        else
        {
            errorPopover.Show(Singleton<LocalizationManager>.Instance.GetText("PURCHASE_ERROR"));
        }
    }

    private void AddPowerUps()
    {
        // The letters are reshuffled after each grant, so every extra letter is a fresh random
        // pick from the letterScores keys, with "A" used if that table is empty.
        List<string> letters = new List<string>(Letter.letterScores.Keys);
        ListShuffle.Shuffle(letters);
        // A non-empty list needs at least three entries: index 0 is pincers, 1 is extra letters
        // and 2 is shuffles. An empty list grants one of each.
        if (specialOfferView.info.extraPowerUps.Count > 0)
        {
            for (int i = 0; i < specialOfferView.info.extraPowerUps[1]; i++)
            {
                Singleton<PowerUpsManager>.Instance.AddExtraLetter(letters.Count > 0 ? letters[0] : "A", 1, "reward", "SpecialOffer");
                ListShuffle.Shuffle(letters);
            }
            Singleton<PowerUpsManager>.Instance.AddPowerUps(PowerUpType.PINCER, specialOfferView.info.extraPowerUps[0], "reward", "SpecialOffer");
            Singleton<PowerUpsManager>.Instance.AddPowerUps(PowerUpType.SHUFFLE, specialOfferView.info.extraPowerUps[2], "reward", "SpecialOffer");
        }
        else
        {
            Singleton<PowerUpsManager>.Instance.AddExtraLetter(letters.Count > 0 ? letters[0] : "A", 1, "reward", "SpecialOffer");
            Singleton<PowerUpsManager>.Instance.AddPowerUps(PowerUpType.PINCER, 1, "reward", "SpecialOffer");
            Singleton<PowerUpsManager>.Instance.AddPowerUps(PowerUpType.SHUFFLE, 1, "reward", "SpecialOffer");
        }
    }
}
