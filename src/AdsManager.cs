/*
 * Runs two ad flows: rewarded videos through the Fyber plugin's callbacks, and interstitials
 * through GAdsLibManager calls tagged with this object's name. Init starts Fyber and subscribes
 * the callbacks, and OnDestroy removes them. RequestVideo asks for a video, OnAdAvailable stores
 * it so AdAvailable and ShowVideo can use it, and OnAdFinished clears it after playback. Game code
 * learns each outcome from Messenger broadcasts, not from return values. Interstitial state is
 * kept in two flags: one set while a requested interstitial is still caching, and one set while an
 * interstitial is on screen.
 */
using UnityEngine;

public class AdsManager : Singleton<AdsManager>
{
	/// <summary>
	/// Holds the last rewarded video reported as available; while it is null, nothing can be shown
	/// until another request succeeds.
	/// </summary>
	FyberPlugin.Ad _rewardedVideoAd;
	bool _waiting = false;

	bool _interstitialShown = false;
	/// <summary>
	/// True when an interstitial was asked for before one was cached, so a later cache or SDK-start
	/// callback can finish the job.
	/// </summary>
	bool _interstitialWindowOpenAndCaching = false;

	bool _adsLibInitialized = false;

	protected AdsManager() { }
	
	public void Init()
	{
		string appId = "YOUR_FYBER_APP_ID";
		string securityToken = "YOUR_FYBER_SECURITY_TOKEN";

		appId = "YOUR_FYBER_APP_ID_2";
		securityToken = "YOUR_FYBER_SECURITY_TOKEN_2";



		FyberPlugin.Settings settings = FyberPlugin.Fyber.With(appId).WithSecurityToken(securityToken).Start();

        FyberPlugin.FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
        
		FyberPlugin.FyberCallback.AdAvailable += OnAdAvailable;
		FyberPlugin.FyberCallback.AdNotAvailable += OnAdNotAvailable;
		FyberPlugin.FyberCallback.RequestFail += OnRequestFail;
		FyberPlugin.FyberCallback.AdStarted += OnAdStarted;
		FyberPlugin.FyberCallback.AdFinished += OnAdFinished;

		GAdsLibManager.LoadAndroidAdsConfig();
	}

    public override void OnDestroy()
    {
        base.OnDestroy();
        FyberPlugin.FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
        
        FyberPlugin.FyberCallback.AdAvailable -= OnAdAvailable;
		FyberPlugin.FyberCallback.AdNotAvailable -= OnAdNotAvailable;
		FyberPlugin.FyberCallback.RequestFail -= OnRequestFail;
		FyberPlugin.FyberCallback.AdStarted -= OnAdStarted;
		FyberPlugin.FyberCallback.AdFinished -= OnAdFinished;
        
    }
	
	/// <summary>
	/// Shows a cached interstitial at once when the config allows this ID. Otherwise it starts
	/// caching and leaves the flag set so OnInterstitialCached shows the ad when it arrives.
	/// </summary>
	public void OpenInterstitialWindow(string interstitialID)
	{	
		if(Singleton<GameConfigManager>.Instance.ShouldShowAd(interstitialID))
		{
			if(GAdsLibManager.IsInterstitialCached())
			{
				GAdsLibManager.ShowCachedInterstitial( this.name);
				_interstitialShown = true;
			}
			else
			{
				GAdsLibManager.CacheInterstitial( this.name);
				_interstitialWindowOpenAndCaching = true;
			}
		}
	}

	/// <summary>
	/// Returns true and cancels a pending show only if no interstitial is on screen. Once one is
	/// shown, this returns false until OnInterstitialDismissed clears the flag.
	/// </summary>
	public bool CloseInterstitialWindow()
	{
		bool result = false;
		if(!_interstitialShown)
		{
			result =  true;
			_interstitialWindowOpenAndCaching = false;
		}
		return result;
				
				
	}
	public void RequestVideo()
	{
		FyberPlugin.RewardedVideoRequester.Create().Request();
		_waiting = true;
	}

	public void ShowVideo()
	{
		if(_rewardedVideoAd != null)
		{
			// Audio is paused before playback and resumed in OnAdFinished, so both steps are
			// needed to keep sound in step.
			AudioManager.Instance.Pause();
			_rewardedVideoAd.Start();
		}
	}
	
	public bool AdAvailable()
	{
		return _rewardedVideoAd != null;
	}

	void OnNativeExceptionReceivedFromSDK(string message)
	{
		Debug.LogWarning("[ADS]Fyber error: " + message);
	}
	
	void OnAdAvailable(FyberPlugin.Ad ad)
	{
		switch (ad.AdFormat)
		{
		case FyberPlugin.AdFormat.REWARDED_VIDEO:
			_rewardedVideoAd = ad;
			_waiting = false;
			Messenger.Broadcast("RewardedVideoAvailable");
			break;
		default:
			break;
		}
	}
	
	void OnAdNotAvailable(FyberPlugin.AdFormat adFormat)
	{
		switch (adFormat)
		{
		case FyberPlugin.AdFormat.REWARDED_VIDEO:
			_rewardedVideoAd = null;
			_waiting = false;
			Messenger.Broadcast("RewardedVideoNotAvailable");
			break;
		default:
			break;
		}
	}
	
	void OnRequestFail(FyberPlugin.RequestError error)
	{
		Debug.Log("[ADS]Fyber request error: " + error.Description);
		Messenger.Broadcast("RewardedVideoRequestFail");
		_waiting = false;
	}
	
	void OnAdStarted(FyberPlugin.Ad ad)
	{
		switch (ad.AdFormat)
		{
		case FyberPlugin.AdFormat.REWARDED_VIDEO:
			Debug.Log("[ADS] started");
			break;
		}
	}
	
	void OnAdFinished(FyberPlugin.AdResult result)
	{
		switch (result.AdFormat)
		{
		case FyberPlugin.AdFormat.REWARDED_VIDEO:
			// Clearing the ad makes AdAvailable return false, so RequestVideo must succeed again
			// before the next ShowVideo does anything.
			_rewardedVideoAd = null;
			AudioManager.Instance.Resume();
			Messenger.Broadcast("RewardedVideoClosed");
			// Every finish broadcasts RewardedVideoClosed first, but only a video reported as
			// CLOSE_FINISHED also sends the reward broadcast.
			if (result.Message == "CLOSE_FINISHED")
			{
				Messenger.Broadcast("RewardedVideoWatched");
			}
			else if (result.Message == "CLOSE_ABORTED")
			{
			}
			else if (result.Message == "ERROR")
			{
			}
			break;
		}
	}

	void OnInterstitialCached(string message)
	{
		if(_interstitialWindowOpenAndCaching)
		{
			// Clearing the caching flag first means a second cache callback will not show the
			// interstitial twice.
			_interstitialWindowOpenAndCaching = false;
			_interstitialShown = true;
			GAdsLibManager.ShowCachedInterstitial(this.name);
		}
		
	}

	void OnInterstitialDisplayed(string message)
	{
		Messenger.Broadcast("InterstitialDisplayed");
	}

	void OnInterstitialDismissed(string message)
	{
		_interstitialShown = false;
		Messenger.Broadcast("InterstitialDismissed");
	}

	void OnStartFromSDK(string message)
	{
		_adsLibInitialized = true;
		// If an interstitial is still waiting, caching is requested again once the SDK reports
		// that it has started.
		if(_interstitialWindowOpenAndCaching)
		{
			GAdsLibManager.CacheInterstitial(this.name);
		}


	}

	void OnInitSucceeded(string message)
	{
		_adsLibInitialized = true;
		if(_interstitialWindowOpenAndCaching)
		{
			GAdsLibManager.CacheInterstitial (this.name);
		}
	}



	void OnExceptionFromSDK()
	{
		Debug.LogWarning ("[Interstitials] SDK not initialized");
	}
}
