/*
 * Serves named config texts from an in-memory cache. When there is no usable cached text, it falls
 * back to a copy saved in MultiUserPlayerPrefs and then to a TextAsset in Resources. Such a
 * request starts a download coroutine at once, and later requests do so once the entry is older
 * than _updateTime seconds and the loaded level is not "Game". A successful download overwrites
 * both the cache entry and the saved copy. Callers get whatever is cached at call time, so a
 * refresh only shows up on a later call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cache entry: the text and the realtimeSinceStartup value of its last refresh request.
/// </summary>
class CachedFile
{
    public string fileContent;
    public float lastUpdate;
}

public class ConfigFilesManager : Singleton<ConfigFilesManager>
{
    Dictionary<string, CachedFile> _cache;

    float _updateTime;

    protected ConfigFilesManager()
    {
        // Refresh interval in seconds, two minutes.
        _updateTime = 120;

        _cache = new Dictionary<string, CachedFile>();

        // Clears Unity's cache of downloaded assets when the manager is constructed.
        Caching.CleanCache();
    }

    public string GetConfig(string configName)
    {
        string fileContent = string.Empty;

        if (_cache.ContainsKey(configName) && !string.IsNullOrEmpty(_cache[configName].fileContent))
        {
            CachedFile cachedFile = _cache[configName];

            // lastUpdate is stamped before the download finishes, so a failing server is retried
            // at most once per interval. An entry stamped at 100 seconds becomes eligible again
            // after 220.
            if (cachedFile.lastUpdate < Time.realtimeSinceStartup - _updateTime && CanDownload())
            {
                cachedFile.lastUpdate = Time.realtimeSinceStartup;

                StartCoroutine(DownloadFile(configName));
            }
            fileContent = cachedFile.fileContent;
        }
        else
        {
            CachedFile cachedFile = new CachedFile();

            // Zero makes the entry stale once 120 seconds of runtime have passed, though this
            // branch downloads right away anyway.
            cachedFile.lastUpdate = 0;

            cachedFile.fileContent = null;
            if (MultiUserPlayerPrefs.HasKey("CachedFile" + configName))
            {
                cachedFile.fileContent = MultiUserPlayerPrefs.GetString("CachedFile" + configName);
            }

            if (string.IsNullOrEmpty(cachedFile.fileContent))
            {
                // Requires a bundled text asset with this name whenever no saved copy exists.
                TextAsset configInResources = Resources.Load(configName) as TextAsset;
                cachedFile.fileContent = configInResources.text;
            }

            _cache[configName] = cachedFile;

            fileContent = cachedFile.fileContent;

            StartCoroutine(DownloadFile(configName));
        }

        return fileContent;
    }

    /// <summary>
    /// Loads every config this manager knows how to download except inAppsConfig, starting
    /// downloads as GetConfig decides.
    /// </summary>
    public void UpdateAll()
    {
        GetConfig("levelsConfig");
        GetConfig("levelsConfigEvent");
        GetConfig("levelsConfigEvent2");
        GetConfig("levelsConfigEvent3");
        GetConfig("tutorials");
        GetConfig("difficulties");
        GetConfig("fbInviteGifts");
        GetConfig("adsConfig");
        GetConfig("strings");
        GetConfig("gameConfig");
    }

    IEnumerator DownloadFile(string configName)
    {
        WWW www = new WWW(URLForConfig(configName));
        yield return www;

        // An empty body or one containing "<Error>" is discarded, and the previous text is kept.
        if (!string.IsNullOrEmpty(www.text) && !www.text.Contains("<Error>"))
        {
            // The entry exists because GetConfig creates it before it starts this coroutine.
            _cache[configName].fileContent = www.text;
            MultiUserPlayerPrefs.SetString("CachedFile" + configName, www.text);
        }
        www.Dispose();
    }

    /// <summary>
    /// Maps each known name to a file under the version-specific base address; an unknown name
    /// yields an empty string.
    /// </summary>
    private string URLForConfig(string configName)
    {
        string result = string.Empty;

        if (configName == "levelsConfig")
        {
            result = BaseURL() + "levelsConfig.txt";
        }
        else if (configName == "levelsConfigEvent")
        {
            result = BaseURL() + "levelsConfigEvent.txt";
        }
        else if (configName == "levelsConfigEvent2")
        {
            result = BaseURL() + "levelsConfigEvent2.txt";
        }
        else if (configName == "levelsConfigEvent3")
        {
            result = BaseURL() + "levelsConfigEvent3.txt";
        }
        else if (configName == "inAppsConfig")
        {
            result = BaseURL() + "inAppsConfig.txt";
        }
        else if (configName == "tutorials")
        {
            result = BaseURL() + "tutorials.json";
        }
        else if (configName == "difficulties")
        {
            result = BaseURL() + "difficulties.json";
        }
        else if (configName == "fbInviteGifts")
        {
            result = BaseURL() + "fbInviteGifts.txt";
        }
        else if (configName == "adsConfig")
        {
            result = BaseURL() + "adsConfig.json";
        }
        else if (configName == "strings")
        {
            result = BaseURL() + "strings.csv";
        }
        else if (configName == "gameConfig")
        {
            result = BaseURL() + "gameConfig.json";
        }
        
        return result;
    }

    private string BaseURL()
    {
        return @"https://game-config.example/" + AppVersion.appVersion + "/";
    }

	/// <summary>
	/// Only stale-entry refreshes check this; first-time downloads in GetConfig start even in the
	/// "Game" level.
	/// </summary>
	bool CanDownload() {
		return LoadingManager.Instance.loadedLevel != "Game";
	}

}
