// The level-lost popup: more words (more time on a Countdown level) for gold, the gold store when short of it;
// its no-thanks button leads on to GameManager.OnContinueExit.
public class LevelFailedPopover : Popover
{
	public GoldStorePopover goldStore;
	public TMPro.TextMeshPro description;

	const int price = 9;

	public override void Start()
	{
		base.Start();
		Messenger.AddListener("InsufficientFunds", OnInsufficientFunds);
	}

	void OnDestroy()
	{
		Messenger.RemoveListener("InsufficientFunds", OnInsufficientFunds);
	}

	public override void Show()
	{
		description.text = Singleton<LevelsManager>.Instance.selectedLevel.GetFailDescription();
		base.Show();
	}

	public void OnClickContinue()
	{
		if (Singleton<GoldManager>.Instance.Spend(price))
		{
			Messenger.Broadcast<int, string, string>("GoldSpent", price, "continue", "Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"));
			Messenger.Broadcast("ContinueBought");
			Messenger.Broadcast("ExtraMoves");
			Hide();
		}
	}

	void OnInsufficientFunds()
	{
		if (IsShown())
		{
			goldStore.Show("Continue", OnClickContinue);
		}
	}
}
