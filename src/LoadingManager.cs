/*
 * A singleton created on first access and kept across scene loads. LoadLevel scales the loading
 * screen up and asks for an interstitial when leaving "Game". It then destroys the given object,
 * loads the scene, hides the new screen and broadcasts "LoadingHiding", then "LoadingHidden" a
 * frame later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

// Loads scenes behind the loading screen; kept across scenes. A played level left for a map asks for the level-end
// interstitial.
public class LoadingManager : MonoBehaviour
{
	static LoadingManager _instance;

	public string loadedLevel;

	public static LoadingManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("LoadingManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<LoadingManager>();
				// The scene active at creation counts as loaded, so the interstitial check holds
				// on the first call.
				_instance.loadedLevel = SceneManager.GetActiveScene().name;
			}
			return _instance;
		}
	}

	public void LoadLevel(string sceneName, GameObject toDestroy)
	{
		StartCoroutine(Load(sceneName, toDestroy));
	}

	IEnumerator Load(string sceneName, GameObject toDestroy)
	{
		LoadingScreen screen = FindObjectOfType<LoadingScreen>();
		if (screen != null)
		{
			screen.transform.localScale = Vector3.one;
		}
		if (loadedLevel == "Game" && sceneName != "Game")
		{
			Singleton<AdsManager>.Instance.OpenInterstitialWindow("LevelEnd");
		}
		yield return null;
		if (toDestroy != null)
		{
			Destroy(toDestroy);
		}
		SceneManager.LoadScene(sceneName);
		loadedLevel = sceneName;
		// LoadScene finishes on the next frame, so the new scene's LoadingScreen is looked up only
		// after this yield.
		yield return null;
		Messenger.Broadcast("LoadingHiding");
		screen = FindObjectOfType<LoadingScreen>();
		if (screen != null)
		{
			screen.Hide();
		}
		yield return null;
		Messenger.Broadcast("LoadingHidden");
	}
}
