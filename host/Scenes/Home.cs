// The "Home" scene: the HomeUI root with HomeUIManager and its Play and Reset buttons; the AudioManager and the music, kept across scenes;
// the loading screen, hidden, kept across scenes as the LoadingManager that shows and hides it at each scene change.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void Home()
		{
			GameObject ui = Build.Obj("HomeUI");
			HomeUIManager manager = Build.Add<HomeUIManager>(ui);
			Build.UIButton("PlayButton", "PLAY_BUTTON", ui.transform, manager.OnClickPlayButton);
			Build.UIButton("ResetButton", "RESET_BUTTON", ui.transform, manager.OnClickResetButton);
			GameObject audio = Build.Obj("AudioManager");
			Build.Add<AudioManager>(audio);
			Music(audio.transform);
			GameObject loading = Build.Obj("LoadingScreen");
			Build.Add<LoadingScreen>(loading).transform.localScale = Vector3.zero;
			Object.DontDestroyOnLoad(loading);
		}

		// The music, kept across scenes with the AudioManager: two tracks played one after another, over and over.
		static void Music(Transform parent)
		{
			GameObject music = Build.Obj("Music", parent);
			AudioSource first = Build.Add<AudioSource>(music), second = Build.Add<AudioSource>(music);
			first.clip = AudioClip.Create("Music1", 60000, 2, 1000, true);
			second.clip = AudioClip.Create("Music2", 45000, 2, 1000, true);
			Build.Add<Playlist>(music).playlist = new[] { first, second };
		}
	}
}
