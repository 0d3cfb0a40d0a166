/*
 * Keeps the player's gold under the MultiUserPlayerPrefs key "gold". Every change broadcasts
 * GoldAmountChanged. Spend and Add also send the new amount to FacebookManager; SetGoldAmount does
 * not.
 */
using UnityEngine;

public class GoldManager : Singleton<GoldManager>
{
    protected GoldManager()
    {
    }

    public int GoldAmount()
    {
        // Load gold amount from preferences
        if (!MultiUserPlayerPrefs.HasKey("gold"))
        {
            MultiUserPlayerPrefs.SetInt("gold", 0);
        }

        return MultiUserPlayerPrefs.GetInt("gold");
    }

    public bool Spend(int amount)
    {
        int currentGold = GoldAmount();

        // For example, with 100 gold, spending 120 returns false, changes nothing and broadcasts
        // InsufficientFunds. Spending exactly 100 is allowed and leaves 0.
        if(amount > currentGold)
        {
            Messenger.Broadcast("InsufficientFunds");
            return false;
        }

        currentGold = currentGold - amount;

        MultiUserPlayerPrefs.SetInt("gold", currentGold);
		FacebookManager.Instance.UpdateGoldAmount(currentGold);
		
        Messenger.Broadcast("GoldAmountChanged");

        return true;
    }

    public void Add(int amount)
    {
        int currentGold = GoldAmount();

        // The amount is not checked, so a negative value lowers the gold.
        currentGold = currentGold + amount;

        MultiUserPlayerPrefs.SetInt("gold", currentGold);
		FacebookManager.Instance.UpdateGoldAmount(currentGold);
        Messenger.Broadcast("GoldAmountChanged");
    }

    public void SetGoldAmount(int amount)
    {
        // Overwrites the stored value directly, without notifying FacebookManager.
        MultiUserPlayerPrefs.SetInt("gold", amount);
        Messenger.Broadcast("GoldAmountChanged");
    }
}
