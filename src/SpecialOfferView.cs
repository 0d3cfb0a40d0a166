/*
 * Serializable set of display fields that fills an offer's texts and power-up slots from
 * GameConfigManager's current offer. It runs a one-second countdown coroutine on the countDown
 * text's MonoBehaviour. Start reads the offer and asks it for the remaining time, which may
 * activate the offer. If any time is left, Start shows objectToActivate and starts the countdown,
 * and Stop ends it. When the countdown reaches zero, the object is hidden and the callback given
 * to Start is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[Serializable]
public class SpecialOfferView
{
    public TextMeshPro  countDown;
    public TextMeshPro  discount;
    public TextMeshPro  goldAmount;
    public TextMeshPro  price;
    public TextMeshPro  oldPrice;
    public GameObject   objectToActivate;
    public SpecialOfferInfo info;
    public GameObject[] powerUpContainers;
    public TextMeshPro[] powerUpAmounts;

    private TimeSpan _remainingTime;
    private Action   _countDownEndCallback;

    /// <summary>
    /// Returns true only when an offer exists and has time left. info keeps the last offer found
    /// even when no time is left. countDown must be set whenever an offer has time left, since the
    /// coroutine runs on it.
    /// </summary>
    public bool Start(Action callback = null)
    {
        bool thereIsAnOffer = false;
        _countDownEndCallback = callback;

        SpecialOfferInfo spiInfo = Singleton<GameConfigManager>.Instance.CurrentSpecialOfferInfo();
        if (spiInfo != null)
        {
            info = spiInfo;
            if (discount != null)
            {
                discount.text = spiInfo.percentageOff;
            }
            if (goldAmount != null)
            {
                goldAmount.text = spiInfo.goldAmount.ToString();
            }
            if (price != null)
            {
                price.text = Singleton<InAppsManager>.Instance.GetLocalizedPrice(spiInfo.offerBundleID);
            }
            if (oldPrice != null)
            {
                oldPrice.text = Singleton<InAppsManager>.Instance.GetLocalizedPrice(spiInfo.nonOfferBundleID);
            }
            if (powerUpContainers != null && powerUpAmounts != null && powerUpContainers.Length > 0 && powerUpAmounts.Length > 0)
            {
                // Slots are matched by index, so both arrays need at least as many entries as
                // extraPowerUps.
                for (int i = 0; i < spiInfo.extraPowerUps.Count; i++)
                {
                    powerUpContainers[i].SetActive(spiInfo.extraPowerUps[i] > 0);
                    powerUpAmounts[i].text = spiInfo.extraPowerUps[i].ToString();
                }
            }
            _remainingTime = spiInfo.RemainingTime();
            if (_remainingTime.TotalSeconds > 0)
            {
                thereIsAnOffer = true;
                if (objectToActivate != null)
                {
                    objectToActivate.SetActive(true);
                }
                countDown.StartCoroutine(CountDown());
            }
        }
        return thereIsAnOffer;
    }

    public void Stop()
    {
        if (countDown != null)
        {
            countDown.StopAllCoroutines();
        }
    }

	private IEnumerator CountDown()
	{
        TimeSpan secound = new TimeSpan(0, 0, 1);
		while (true)
		{
			// The text first changes after one second. Each tick removes exactly one second rather
			// than re-reading the clock.
			yield return new WaitForSeconds(1);
			_remainingTime = _remainingTime.Subtract(secound);
			if (_remainingTime.TotalSeconds <= 0)
			{
                if (objectToActivate != null)
                {
                    objectToActivate.SetActive(false);
                }
                if (_countDownEndCallback != null)
                {
                    _countDownEndCallback();
                }
				break;
			}
			else
			{
                if (countDown != null)
                {
                    // Hours are total hours rather than the hours component, so 90061 seconds
                    // shows as 25:01:01.
                    countDown.text = ((int)_remainingTime.TotalHours).ToString("D2") + ":" +
                                     _remainingTime.Minutes.ToString("D2") + ":" +
                                     _remainingTime.Seconds.ToString("D2");
                }
			}
		}
	}
}
