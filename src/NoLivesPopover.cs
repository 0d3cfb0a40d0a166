/*
 * Gives a player who is out of lives four ways to get more: spend gold on a refill or on extra
 * lives, watch a rewarded video, or ask Facebook friends. From Start until OnDestroy it listens on
 * Messenger for funds and video events. When a purchase fails, its price is remembered so the
 * wrapped callback built in Show can retry it later. Two flags drive the video flow: a click sets
 * the waiting flag, the availability event swaps it for the showing flag, and the watched event
 * grants a life only while that flag is set.
 */
using System;
using UnityEngine;

public class NoLivesPopover : Popover {

	public GoldStorePopover goldStore;
	public FacebookRequestsPopover facebookRequestsPopover;
	public Popover loading;
	public ErrorPopover errorPopover;
	public GameObject videoAdsButton;
	/// <summary>
	/// Sent with every LivesBought and GoldSpent broadcast.
	/// </summary>
	private string _origin;
	private Action _callback;
	/// <summary>
	/// Gold price of the last purchase that Spend refused, either 3 or 24. Reset to 0 on each Show.
	/// </summary>
	private int _failedPrice;
	/// <summary>
	/// Set by OnClickWatchVideo and cleared by the availability event, so availability events this
	/// popover did not ask for are ignored.
	/// </summary>
	private bool _waitingForVideoRequest;
	private bool _showingVideo;
	// Use this for initialization
	override public void Start () {
		base.Start();
		Messenger.AddListener("InsufficientFunds", OnInsufficientFunds);
        Messenger.AddListener("RewardedVideoWatched", OnRewardedVideoWatched);
		Messenger.AddListener("RewardedVideoAvailable", OnRewardedVideoAvailable);
		Messenger.AddListener("RewardedVideoNotAvailable", OnRewardedVideoNotAvailable);
		Messenger.AddListener("RewardedVideoRequestFail", OnRewardedVideoRequestFail);
	}
	
	public void Show(string origin, Action callback) {
		// Clearing the price here stops a failure from an earlier showing from being retried.
		_failedPrice = 0;
		_origin = origin;
		// The gold store receives this wrapper. It retries whichever purchase last failed for lack
		// of gold, then runs the caller's callback. Passing false stops the retry from running the
		// callback a second time. _failedPrice is 0 when nothing failed.
		_callback = () => {
			if (_failedPrice == 3) {
				OnClickBuyRefill(false);
			}
			else if (_failedPrice == 24) {
				OnClickBuyMoreLives(false);
			}
			if (callback != null) {
				callback();
			}
		};
		Show();
		// Runs on every opening, so the video button always reflects today's count.
		CheckMaxVideosToday();
	}

	/// <summary>
	/// If the stored day key differs from today's, resets the daily video count. Then dims and
	/// disables the video button once the count reaches the configured daily maximum.
	/// </summary>
	private void CheckMaxVideosToday() 
	{
		if (videoAdsButton != null)
		{
			// The key joins day of year and year, so it changes at local midnight and never
			// repeats across years.
			string day = DateTime.Now.DayOfYear + "_" + DateTime.Now.Year;

			if (MultiUserPlayerPrefs.HasKey("LastVideoWatchedDay"))
			{
				if (MultiUserPlayerPrefs.GetString("LastVideoWatchedDay") != day)
				{
					MultiUserPlayerPrefs.SetString("LastVideoWatchedDay", day);
					MultiUserPlayerPrefs.SetInt("LivesWithVideosToday", 0);
				}
			}
			else
			{
				// On first run only the day is stored; the count still reads 0 through the
				// default.
				MultiUserPlayerPrefs.SetString("LastVideoWatchedDay", day);
			}

			if (MultiUserPlayerPrefs.GetInt("LivesWithVideosToday", 0) >= Singleton<GameConfigManager>.Instance.MaxLivesWithVideosPerDay())
			{
				SetButtonEnabled(videoAdsButton.transform, false);
			}
			else
			{
				SetButtonEnabled(videoAdsButton.transform, true);	
			}
		}

	}
	
	/// <summary>
	/// Called only after a video life is granted. CheckMaxVideosToday compares this count against
	/// the daily limit.
	/// </summary>
	private void CountVideoWatched()
	{
		int videoCount = MultiUserPlayerPrefs.GetInt("LivesWithVideosToday", 0);
		videoCount++;
		MultiUserPlayerPrefs.SetInt("LivesWithVideosToday", videoCount);
	}

	public void Show(string origin) {
		Show(origin, null);
	}
	
	private void OnDestroy() {
		Messenger.RemoveListener("InsufficientFunds", OnInsufficientFunds);
        Messenger.RemoveListener("RewardedVideoWatched", OnRewardedVideoWatched);
		Messenger.RemoveListener("RewardedVideoAvailable", OnRewardedVideoAvailable);
		Messenger.RemoveListener("RewardedVideoNotAvailable", OnRewardedVideoNotAvailable);
		Messenger.RemoveListener("RewardedVideoRequestFail", OnRewardedVideoRequestFail);
	}
	
	public void OnClickBuyRefill() {
		OnClickBuyRefill(true);
	}
	
	public void OnClickBuyMoreLives() {
		OnClickBuyMoreLives(true);
	}

	/// <summary>
	/// Only sends the request; OnRewardedVideoAvailable shows the video later.
	/// </summary>
	public void OnClickWatchVideo() {
		_waitingForVideoRequest = true;
		Singleton<AdsManager>.Instance.RequestVideo();
		loading.Show();
	}
	
	/// <summary>
	/// On success, spends 3 gold, broadcasts, refills, closes, and runs the wrapped callback unless
	/// callCallback is false. On failure, only the price is recorded, for the retry.
	/// </summary>
	public void OnClickBuyRefill(bool callCallback) {
		if (Singleton<GoldManager>.Instance.Spend(3)) {
			Messenger.Broadcast<string>("LivesBought", _origin);
			Messenger.Broadcast<int, string, string>("GoldSpent", 3, "refill", _origin);
			Singleton<LivesManager>.Instance.Refill();
			OnClickCloseButton();
			if (_callback != null && callCallback) {
				_callback();
			}
		}
		else {
			_failedPrice = 3;
		}
	}
	
	/// <summary>
	/// Same flow as the refill, but costs 24 gold and calls MoreLives.
	/// </summary>
	public void OnClickBuyMoreLives(bool callCallback) {
		if (Singleton<GoldManager>.Instance.Spend(24)){
			Messenger.Broadcast<string>("LivesBought", _origin);
			Messenger.Broadcast<int, string, string>("GoldSpent", 24, "more_lives", _origin);
			Singleton<LivesManager>.Instance.MoreLives();
			OnClickCloseButton();
			if (_callback != null && callCallback) {
				_callback();
			}
		}
		else {
			_failedPrice = 24;
		}
	}
	
	public void OnClickAskFriends() {
		if (Facebook.Unity.FB.IsLoggedIn) {
			facebookRequestsPopover.Show(FacebookRequestsPopoverType.ASK_FOR_LIVES);
			Hide();
		}
		else {
			Singleton<FacebookManager>.Instance.Login();
			Singleton<AnalyticsManager>.Instance.ConnectWithFacebookPressed("AskFriends");
		}
	}
	
	/// <summary>
	/// Does nothing unless this popover is shown. The gold store receives the wrapped callback,
	/// which retries the failed purchase.
	/// </summary>
	private void OnInsufficientFunds() {
		if (IsShown()) {
			goldStore.Show("Lives", _callback);
		}
	}
	
	private void OnRewardedVideoWatched() {
		// Only a video this popover showed gives its life.
		if (!_showingVideo) {
			return;
		}
		_showingVideo = false;
		Messenger.Broadcast<string>("VideoWatched", "OneLive");
		Singleton<LivesManager>.Instance.AddLive();
		CountVideoWatched();
		OnClickCloseButton();
		if (_callback != null) {
			_callback();
		}
	}
	
	private void OnRewardedVideoAvailable() {
		if (_waitingForVideoRequest) {
			_waitingForVideoRequest = false;
			_showingVideo = true;
			Singleton<AdsManager>.Instance.ShowVideo();
			Messenger.Broadcast("VideoShown");
			// Unity's Invoke calls Hide by name half a second later.
			loading.Invoke("Hide", 0.5f);
		}
	}

	private void OnRewardedVideoNotAvailable() {
		loading.Hide();
		errorPopover.Show(Singleton<LocalizationManager>.Instance.GetText("VIDEO_NOT_AVAILABLE"));
	}

	private void OnRewardedVideoRequestFail() {
		loading.Hide();
		errorPopover.Show(Singleton<LocalizationManager>.Instance.GetText("VIDEO_REQUEST_FAILED"));
	}

	/// <summary>
	/// A disabled button has its sprites and text drawn at 0.6 alpha and its 2D colliders turned
	/// off, so it cannot be tapped. Enabling restores full alpha.
	/// </summary>
	void SetButtonEnabled(Transform button, bool enabled) {
		foreach (SpriteRenderer renderer in button.GetComponentsInChildren<SpriteRenderer>()) {
			Color color = renderer.color;
			color.a = enabled ? 1 : 0.6f;
			renderer.color = color;
		}
		foreach (TMPro.TextMeshPro renderer in button.GetComponentsInChildren<TMPro.TextMeshPro>()) {
			Color color = renderer.color;
			color.a = enabled ? 1 : 0.6f;
			renderer.color = color;
		}
		foreach (Collider2D collider in button.GetComponentsInChildren<Collider2D>()) {
			collider.enabled = enabled;
		}
	}
}
