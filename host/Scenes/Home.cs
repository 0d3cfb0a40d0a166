// The "Home" scene: the HomeUI root with HomeUIManager and its Play and Reset buttons; the AudioManager, kept across scenes.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void Home()
		{
			GameObject ui = Build.Obj("HomeUI");
			HomeUIManager manager = Build.Add<HomeUIManager>(ui);
			Build.UIButton("PlayButton", "Play", ui.transform, manager.OnClickPlayButton);
			Build.UIButton("ResetButton", "Reset", ui.transform, manager.OnClickResetButton);
			Build.Add<AudioManager>(Build.Obj("AudioManager"));
		}
	}
}
