using UnityEngine;

// The popup asking to rate the app: Rate opens the store page, and a player who rated is not asked again.
public class RateAppPopover : Popover
{
	public void OnClickRate()
	{
		MultiUserPlayerPrefs.SetInt("UserRatedApp", 1);
		Application.OpenURL(GameConfigManager.storeURL);
		Hide();
	}
}
