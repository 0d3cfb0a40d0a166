/*
 * A per-user key-value store, held in memory as a dictionary and saved as one JSON file. Every key
 * is prefixed with the recorded user object ID, or with Anonymous before one is recorded, so
 * several accounts share the file. Init must run before any other call, and each setter or delete
 * rewrites the whole file. UpdateData moves anonymous entries to the current user.
 */
using UnityEngine;
using System.Collections.Generic;
#pragma warning disable 219
using ElmeNex;
using ElmeNex.Managers;
using Facebook.MiniJSON;

using Parse;
#pragma warning restore 219

public static class MultiUserPlayerPrefs
{
    private static Dictionary<string, object> _data;

    public static void Init()
    {
        // A missing file, JSON that fails to parse, or JSON that is not an object leaves an empty
        // store. A parse failure is also broadcast as BugDetected.
        string stringfied = SecureFileIO.Read("data.bw");

        if (stringfied == null)
        {
            _data = new Dictionary<string, object>();
        }
        else
        {
            try
            {
                _data = (Dictionary<string,object>)Json.Deserialize(stringfied);
            }
		    catch(System.Exception e)
			{
				_data = new Dictionary<string, object>();
				string error = "[MultiUserPlayerPrefs] Init: " + stringfied + ", Stacktrace: " + e.ToString();
				Messenger.Broadcast<string>("BugDetected", error);
			}

            if (_data == null)
            {
                _data = new Dictionary<string, object>();
            }
        }
		
		BackwardCompatibilityPlayerPrefs.UpdateAllPlayerPrefs();
    }

    public static void Save()
    {
        string stringfied = Json.Serialize(_data);

        SecureFileIO.Write("data.bw", stringfied);
    }

    public static void DeleteAll()
    {
        _data = new Dictionary<string, object>();
        Save(); // actualizar el json en disco
    }

    public static void DeleteKey(string key)
    {
        _data.Remove(Key(key));
        Save(); // actualizar el json en disco
    }

    /// <summary>
    /// Throws if the key is missing. Convert accepts the long or double values that JSON parsing
    /// yields as well as the float set here.
    /// </summary>
    public static float GetFloat(string key)
    {
        return System.Convert.ToSingle(_data[Key(key)]);
    }

    public static float GetFloat(string key, float defaultValue)
    {
        float result = defaultValue;

        if (HasKey(key))
        {
            result = GetFloat(key);
        }

        return result;
    }

    public static int GetInt(string key)
    {
        return System.Convert.ToInt32(_data[Key(key)]);
    }

    public static int GetInt(string key, int defaultValue)
    {
        int result = defaultValue;

        if (HasKey(key))
        {
            result = GetInt(key);
        }

        return result;
    }

    public static string GetString(string key)
    {
        return System.Convert.ToString(_data[Key(key)]);
    }

    public static bool HasKey(string key)
    {
        return _data.ContainsKey(Key(key));
    }

    public static void SetFloat(string key, float value)
    {
        _data[Key(key)] = value;
        Save(); // actualizar el json en disco
    }

    public static void SetInt(string key, int value)
    {
        _data[Key(key)] = value;
        Save(); // actualizar el json en disco
    }

    public static void SetString(string key, string value)
    {
        _data[Key(key)] = value;
        Save(); // actualizar el json en disco
    }

    public static void RemoveKey(string key)
    {
        // Stores 0 instead of deleting, so HasKey stays true afterwards, while DeleteKey removes
        // the entry.
        _data[Key(key)] = 0 ;
        Save(); // actualizar el json en disco
    }

    public static void UpdateData()
    {
        string previousObjectId = null;

        // The ID record itself is stored without a prefix. Anonymous keys are moved only when no
        // ID is recorded yet. The current user's ID is then recorded, which needs
        // ParseUser.CurrentUser to be set. A later user with another ID gets a new prefix, and the
        // earlier user's keys stay in the file, out of reach while that ID is recorded.
        if (_data.ContainsKey("PreviousParseObjectId"))
        {
            previousObjectId = System.Convert.ToString(_data["PreviousParseObjectId"]);
        }

        if (previousObjectId == null)
        {
            AssignObjectIdToAnonymous();
        }

        _data["PreviousParseObjectId"] = ParseUser.CurrentUser.ObjectId;
        Save();
    }

    private static string Key(string key)
    {
        string previousObjectId = null;

        if (_data != null)
        {
            if (_data.ContainsKey("PreviousParseObjectId"))
            {
                previousObjectId = System.Convert.ToString(_data["PreviousParseObjectId"]);
            }
        }
        
        // Example: with ID u1 recorded, Gold maps to u1Gold; with no ID recorded, it maps to
        // AnonymousGold.
        return previousObjectId != null ? previousObjectId + key : "Anonymous" + key;
    }

    private static void AssignObjectIdToAnonymous()
    {
        List<string> keysToRemove = new List<string>();

        foreach (string key in _data.Keys)
        {
            if (key.StartsWith("Anonymous"))
            {
                keysToRemove.Add(key);
            }
        }
        foreach (string key in keysToRemove)
        {
            // For example, AnonymousGold becomes u1Gold. The keys are collected first because the
            // dictionary cannot change while it is being enumerated.
            _data[key.Replace("Anonymous", ParseUser.CurrentUser.ObjectId)] = _data[key];
            _data.Remove(key);
        }
    }

}
