/*
 * Home scene entry point that initializes the app's singleton services in Awake, relays the
 * WordsLoaded message as LevelLoaded, and handles the play and reset buttons. In-apps, config
 * files, difficulty and crash reporting depend on the app version, so they are initialized only in
 * the callback that runs after the version has loaded.
 */
using UnityEngine;
using UnityEngine.CrashLog;

public class HomeUIManager : MonoBehaviour {
	private void Awake() {
		MultiUserPlayerPrefs.Init();
		Singleton<AnalyticsManager>.Instance.Init();
		Singleton<LocalizationManager>.Instance.Init();
		Singleton<DictionaryManager>.Instance.Init();
		Singleton<WordsManager>.Instance.Init();
		Singleton<AdsManager>.Instance.Init();
		Singleton<GPGSManager>.Instance.Init();
		Singleton<GeoIP>.Instance.Init();
		Singleton<MessagesGiftsListener>.Instance.Init();
		
		// making game run at 30 fps to save on battery
		Application.targetFrameRate = 30;

		// This callback may run after Awake has returned, so the calls that follow it can't rely
		// on what it initializes.
		StartCoroutine(AppVersion.LoadVersion(() => {
            Singleton<InAppsManager>.Instance.Init();
            
            // after loading the app versions
            Singleton<ConfigFilesManager>.Instance.UpdateAll();
            Singleton<DifficultyManager>.Instance.Init();

            // STACKTRACE COLLECTOR: init crashlog
            CrashReporting.Init("YOUR_CRASHLOG_APP_ID", AppVersion.appVersion, SystemInfo.deviceUniqueIdentifier);
        
        }));
		
		Messenger.AddListener("WordsLoaded", OnWordsLoaded);

		Singleton<LocalNotificationsManager>.Instance.Init();
		
		Helpshift.HelpshiftSdk.getInstance().install();
	}
	
	private void OnDestroy() {
		Messenger.RemoveListener("WordsLoaded", OnWordsLoaded);
	}
	
	private void OnWordsLoaded() {
		Messenger.Broadcast("LevelLoaded");
	}

	public void OnClickPlayButton() {
		LoadingManager.Instance.LoadLevel("Map", gameObject);
	}
	
	/// <summary>
	/// Deletes all stored per-user preferences and does nothing else.
	/// </summary>
	public void OnClickResetButton() {
		MultiUserPlayerPrefs.DeleteAll();
	}
}
