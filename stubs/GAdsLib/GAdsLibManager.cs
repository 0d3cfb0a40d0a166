// Stand-in for the interstitial ads library (GAdsLibManager): caching and showing an interstitial answer on later
// frames by messages to the named GameObject (OnInterstitialCached; OnInterstitialDisplayed, then OnInterstitialDismissed).
using StandIn;
using UnityEngine;

public static class GAdsLibManager
{
	static bool _cached;

	public static void LoadAndroidAdsConfig()
	{
		Record.Add("GAdsLib", "LoadAndroidAdsConfig");
	}

	public static bool IsInterstitialCached()
	{
		return _cached;
	}

	public static void CacheInterstitial(string gameObjectName)
	{
		Record.Add("GAdsLib", "CacheInterstitial for " + gameObjectName);
		Services.Later(1, () =>
		{
			_cached = true;
			Send(gameObjectName, "OnInterstitialCached");
		});
	}

	public static void ShowCachedInterstitial(string gameObjectName)
	{
		Record.Add("GAdsLib", "ShowCachedInterstitial for " + gameObjectName + (_cached ? "" : " -> nothing cached"));
		if (_cached)
		{
			_cached = false;
			Services.Later(1, () => Send(gameObjectName, "OnInterstitialDisplayed"));
			Services.Later(2, () => Send(gameObjectName, "OnInterstitialDismissed"));
		}
	}

	internal static void ResetState()
	{
		_cached = false;
	}

	static void Send(string gameObjectName, string message)
	{
		GameObject target = GameObject.Find(gameObjectName);
		if (target != null)
		{
			target.SendMessage(message, string.Empty);
		}
	}
}
