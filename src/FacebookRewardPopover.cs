using UnityEngine;

public class FacebookRewardPopover : Popover {

	#region Singleton:FacebookRewardPopover

	/// <summary>
	/// Static, so its value is shared by every popover instance.
	/// </summary>
	private static bool _facebookRewardShown = false;

	#endregion

	public int[] levelsToShowFacebookReward;	//Lots of hardcoding, but no If(Lvl==x)

}
