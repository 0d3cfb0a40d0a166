/*
 * Loads one language's strings from the "strings" config, a CSV whose header row names the
 * language columns and whose later rows each begin with a key. Init chooses the language and loads
 * the table, and SetLanguage switches to another language and reloads. GetText and
 * GetFormattedText look keys up. The first lookup more than 60 seconds after Init reloads the
 * table once. Commas inside double quotes stay part of a value, and quotes wrapping a whole value
 * are removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager : Singleton<LocalizationManager>
{
    public string language;
    public bool debug;
    private Dictionary<string, string> _strings;
    private float _loadTime;

    protected LocalizationManager()
    {
    }

    public void Init()
    {
        // The language saved by SetLanguage or an earlier Init is kept, else the system language is
        // taken. English is used when no table exists for it.
        string result = "EN";

        string shortLanguage = MultiUserPlayerPrefs.HasKey("AppLanguage") ? MultiUserPlayerPrefs.GetString("AppLanguage") : LanguageHelper.Get2LetterISOCodeFromSystemLanguage();
        TextAsset resource = Resources.Load("rawDictionary" + shortLanguage) as TextAsset;
        if (resource != null)
        {
            result = shortLanguage;
        }

        Resources.UnloadAsset(resource);

        MultiUserPlayerPrefs.SetString("AppLanguage", result);

        language = result;

        LoadStrings();

        _loadTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Returns false and keeps the current language when no rawDictionary resource exists for the
    /// requested code.
    /// </summary>
    public bool SetLanguage(string language)
    {
        bool result = false;

        TextAsset resource = Resources.Load("rawDictionary" + language) as TextAsset;
        if (resource != null)
        {
            this.language = language;
            MultiUserPlayerPrefs.SetString("AppLanguage", language);
            LoadStrings();
            result = true;
        }

        Resources.UnloadAsset(resource);

        return result;
    }

    /// <summary>
    /// An unknown key or an unloaded table gives an empty string. In debug mode that result, and
    /// any value that is itself empty, becomes NOT_FOUND.
    /// </summary>
    public string GetText(String key)
    {
        CheckForUpdates();

        string result = string.Empty;

        if (_strings != null && _strings.ContainsKey(key))
        {
            result = _strings[key];
        }

        if (result == string.Empty && debug)
        {
            result = "NOT_FOUND";
        }

        return result;
    }

    public string GetFormattedText(String key, params object[] args)
    {
        string result = string.Empty;
        
        // A format failure, such as a placeholder index beyond the supplied args, gives an empty
        // string, or NOT_FOUND in debug mode.
        try
        {
            result = string.Format(GetText(key), args);
        }
        catch
        {
            if (debug)
            {
                result = "NOT_FOUND";
            }
        }

        return result;
    }
 
    private void LoadStrings()
    {
        // The old table is dropped first, so a language with no header column leaves every lookup
        // empty.
        _strings = new Dictionary<string, string>();

        // LOAD THE STRINGS FROM DICTIONARY
        var dictionaryData = Singleton<ConfigFilesManager>.Instance.GetConfig("strings");
        System.IO.StringReader reader = new System.IO.StringReader(dictionaryData);

        string headersLine = reader.ReadLine(); // Read headers to get index

        string[] headers = headersLine.Split(",".ToCharArray());
        int index = 0;
        foreach (var header in headers)
        {
            if (header == language)
            {
                break;
            }
            index++;
        }

        if (index >= headers.Length)
        {
            return;
        }

        string line = reader.ReadLine();
        // Parsing stops at the first blank line or at end of input. Keys must be unique, since Add
        // throws on a repeated key.
        while (line != null && line.Length > 0)
        {
            // The key split is not quote-aware, so it takes the text before the first comma.
            string key = line.Split(",".ToCharArray())[0];
            string value = FindTranslatedString(line, index);
            _strings.Add(key, value);
            line = reader.ReadLine();
        }

        reader = null;
        dictionaryData = null;
    }

    private string FindTranslatedString(string line, int index)
    {
        string result = debug ? "FIND_FAILED" : string.Empty;
        // Example: with headers KEY,EN,ES the index for ES is 2. The row hello,"Hi, you",Hola
        // becomes hello~"Hi, you"~Hola, so column 2 is Hola.
        string separatedLine = ReplaceCommas(line, '~');
        var columns = separatedLine.Split("~".ToCharArray());
        if (columns.Length > index)
        {
            result = columns[index];
        }

        return RemoveQuotes(result);
    }

    /// <summary>
    /// Each double quote toggles the in-quotes state, so commas between a pair of quotes are kept.
    /// </summary>
    private string ReplaceCommas(string str, char replacement)
    {
        System.Text.StringBuilder line = new System.Text.StringBuilder(str);

        bool insideQuotes = false;
        for (int i = 0; i < line.Length; i++)
        {
            if (line[i] == '"')
            {
                insideQuotes = !insideQuotes;
            }

            if (!insideQuotes && line[i] == ',')
            {
                line[i] = replacement;
            }
        }

        return line.ToString();
    }

    private string RemoveQuotes(string str)
    {
        System.Text.StringBuilder line = new System.Text.StringBuilder(str);
        // A value is unwrapped only when it both starts and ends with a quote; inner quotes stay.
        if (line.Length > 0 && line[0] == '"' && line[line.Length - 1] == '"')
        {
            line.Remove(0, 1);
            line.Remove(line.Length - 1, 1);
        }
        return line.ToString();
    }

    private void CheckForUpdates()
    {
        // Example: with Init at 5 s and a lookup at 70 s, 65 exceeds 60 and the table reloads.
        // Setting _loadTime to 0 prevents any further reload, and before Init it is already 0.
        if (_loadTime > 0 && Time.realtimeSinceStartup - _loadTime > 60)
        {
            LoadStrings();
            _loadTime = 0;
        }
    }
}
