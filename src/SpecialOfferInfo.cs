/*
 * Holds one special offer read from a key/value config dictionary and tracks when it is available,
 * using per-user preferences. RemainingTime is the entry point. It reads the stored activation
 * time and compares it with the current time from UnbiasedTime. Depending on the result it reports
 * the time left, reports zero during the cool-down, or calls ActivateOffer. ActivateOffer checks
 * the offer's condition through BusinessRules and then stores or clears the activation time. Times
 * are stored as whole seconds from ConvertToUnixTimestamp, under a key built from the offer bundle
 * ID.
 */
using System.Collections.Generic;

public class SpecialOfferInfo
{
    public   string      offerBundleID;
    public   string      nonOfferBundleID;
    public   string      condition;
    public   string      percentageOff;
    public   int         countDownHours;
    public   int         coolDownDays;
    public   int         goldAmount;
    public   List<int>   extraPowerUps;

    /// <summary>
    /// Every key except ExtraPowerUps must be present, or the indexer throws; the three numeric
    /// values go through Convert.ToInt32.
    /// </summary>
    public SpecialOfferInfo(Dictionary<string, object> data)
    {
        condition          = data["Condition"]      as string;
        offerBundleID      = data["OfferBundleID"]  as string;
        nonOfferBundleID   = data["NonOfferBundleID"]  as string;
        percentageOff      = data["PercentageOff"]  as string;
        countDownHours     = System.Convert.ToInt32(data["CountDownHours"]);
        coolDownDays       = System.Convert.ToInt32(data["CoolDownDays"]);
        goldAmount         = System.Convert.ToInt32(data["GoldAmount"]);
        extraPowerUps      = new List<int>();
        if (data.ContainsKey("ExtraPowerUps"))
        {
            // A comma-separated value such as "2,1,3" becomes [2, 1, 3]; each item must parse as
            // an integer.
            string powerups = data["ExtraPowerUps"] as string;
            string[] amounts = powerups.Split(",".ToCharArray());
            for (int i = 0; i < amounts.Length; i++)
            {
                extraPowerUps.Add(System.Convert.ToInt32(amounts[i]));
            }
        }
    }

    public System.TimeSpan RemainingTime()
    {
        System.TimeSpan remainingTime = new System.TimeSpan();
        // This is -1 when nothing is stored, so the else branch below tries a fresh activation.
        double activationDate = MultiUserPlayerPrefs.GetInt(ActivationDateKey(), -1);
        double now = ConvertToUnixTimestamp(UnbiasedTime.Instance.Now());
        if (activationDate > 0)
        {
            // have an offer active
            System.TimeSpan countdownSpan = System.TimeSpan.FromHours(countDownHours);
            double   expirationDate = activationDate + (double)countdownSpan.TotalSeconds;
            if (now > expirationDate)
            {
                // offer is down
                System.TimeSpan cooldownSpan = System.TimeSpan.FromDays(coolDownDays);
                // The cool-down is measured from activation, not from expiry. With 24 countdown
                // hours and 3 cool-down days, an offer activated at T shows the time left until
                // T+86400 s. It then returns a zero span until T+259200 s, and only after that
                // re-checks its condition.
                double cooldownDate = activationDate + (double)cooldownSpan.TotalSeconds;
                if (now > cooldownDate)
                {
                    // reenable offer if condition allows it
                    remainingTime = ActivateOffer();
                }
            }
            else
            {
                double remainingSeconds = expirationDate - now;
                remainingTime = System.TimeSpan.FromSeconds(remainingSeconds);
            }
        }
        else
        {
            remainingTime = ActivateOffer();
        }
        return remainingTime;
    }

    /// <summary>
    /// When the condition holds, this stamps now as the activation time and returns the full
    /// countdown. Otherwise it returns zero and removes any stored time, so each later call retries
    /// activation.
    /// </summary>
    private System.TimeSpan ActivateOffer()
    {
        System.TimeSpan activationTime = new System.TimeSpan();
        bool            activateOffer  = Singleton<BusinessRules>.Instance.CheckCondition(condition, null);
        if (activateOffer)
        {
            MultiUserPlayerPrefs.SetInt(ActivationDateKey(), ConvertToUnixTimestamp(UnbiasedTime.Instance.Now()));
            activationTime = new System.TimeSpan(countDownHours, 0, 0);
        }
        else if (MultiUserPlayerPrefs.HasKey(ActivationDateKey()))
        {
            MultiUserPlayerPrefs.DeleteKey(ActivationDateKey());
        }
        return activationTime;
    }

    private int ConvertToUnixTimestamp(System.DateTime date)
    {
        // Seconds are counted from midnight on 1 January 1984, with the date first converted to
        // UTC. The result is cast to int to fit the integer preference store, and the code only
        // compares or adds to such values.
        System.DateTime origin = new System.DateTime(1984, 1, 1, 0, 0, 0, 0);
        System.TimeSpan diff = date.ToUniversalTime() - origin;
        return (int)diff.TotalSeconds;
    }

    private string ActivationDateKey()
    {
        // There is one stored activation time per offer bundle ID, so an offer with a different ID
        // starts with no activation.
        return "SpecialOfferActivationDate" + offerBundleID;
    }
}
