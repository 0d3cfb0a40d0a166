// The "Home" scene: the HomeUI root with HomeUIManager and its Play and Reset buttons.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Host
{
	public static partial class Scenes
	{
		static void Home()
		{
			GameObject ui = Build.Obj("HomeUI");
			// By reflection until HomeUIManager compiles; the Home issue makes this direct.
			Type type = Type.GetType("HomeUIManager, Game");
			Component manager = type != null ? ui.AddComponent(type) : null;
			Build.UIButton("PlayButton", "Play", ui.transform, Call(manager, "OnClickPlayButton"));
			Build.UIButton("ResetButton", "Reset", ui.transform, Call(manager, "OnClickResetButton"));
		}

		static UnityAction Call(Component target, string method)
		{
			return target == null ? null : (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method);
		}
	}
}
