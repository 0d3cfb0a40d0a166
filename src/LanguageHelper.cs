/*
 * Looks up the name of Unity's Application.systemLanguage (via ToString) in a fixed table and
 * returns its upper-case two-letter code, falling back to "EN" when the name is absent.
 */
using System.Collections.Generic;
using UnityEngine;

// Two-letter language codes for the device language.
public static class LanguageHelper
{
	/// <summary>
	/// Keys must match SystemLanguage enum names exactly, as the default Dictionary comparer is
	/// case-sensitive. All three Chinese variants share "ZH".
	/// </summary>
	static readonly Dictionary<string, string> codes = new Dictionary<string, string>
	{
		{ "Afrikaans", "AF" }, { "Arabic", "AR" }, { "Basque", "EU" }, { "Belarusian", "BE" }, { "Bulgarian", "BG" },
		{ "Catalan", "CA" }, { "Chinese", "ZH" }, { "ChineseSimplified", "ZH" }, { "ChineseTraditional", "ZH" },
		{ "Czech", "CS" }, { "Danish", "DA" }, { "Dutch", "NL" }, { "English", "EN" }, { "Estonian", "ET" },
		{ "Faroese", "FO" }, { "Finnish", "FI" }, { "French", "FR" }, { "German", "DE" }, { "Greek", "EL" },
		{ "Hebrew", "HE" }, { "Hungarian", "HU" }, { "Icelandic", "IS" }, { "Indonesian", "ID" }, { "Italian", "IT" },
		{ "Japanese", "JA" }, { "Korean", "KO" }, { "Latvian", "LV" }, { "Lithuanian", "LT" }, { "Norwegian", "NO" },
		{ "Polish", "PL" }, { "Portuguese", "PT" }, { "Romanian", "RO" }, { "Russian", "RU" }, { "SerboCroatian", "SH" },
		{ "Slovak", "SK" }, { "Slovenian", "SL" }, { "Spanish", "ES" }, { "Swedish", "SV" }, { "Thai", "TH" },
		{ "Turkish", "TR" }, { "Ukrainian", "UK" }, { "Vietnamese", "VI" }
	};

	/// <summary>
	/// Upper-case code of Application.systemLanguage; "EN" for an unknown language.
	/// </summary>
	public static string Get2LetterISOCodeFromSystemLanguage()
	{
		string code;
		// For example, German gives "German", which yields "DE"; Unknown has no entry, so it
		// yields "EN".
		return codes.TryGetValue(Application.systemLanguage.ToString(), out code) ? code : "EN";
	}
}
