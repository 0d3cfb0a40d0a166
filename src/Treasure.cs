/*
 * Parses a chest token into a banner and a list of contents, and writes it back in the same
 * format. GetBannerText and ContainsRankUp read the parsed result; the banner is set only by
 * Deserialize.
 */
using System.Collections.Generic;

// A chest's rewards. One comma-free token: optional "banner|" then "type-amount" pieces joined by ';'.
public class Treasure
{
	public List<TreasureContent> contents = new List<TreasureContent>();
	string _banner = string.Empty;

	/// <summary>
	/// "0" or an empty token means no treasure and gives null. Example: "Gift|0-50;1-2".
	/// </summary>
	public static Treasure Deserialize(string serialized)
	{
		if (string.IsNullOrEmpty(serialized) || serialized == "0")
		{
			return null;
		}
		Treasure treasure = new Treasure();
		// The banner is the text before the first '|': "Gift|0-50;1-2" gives banner "Gift" and
		// pieces "0-50;1-2".
		int bar = serialized.IndexOf('|');
		if (bar != -1)
		{
			treasure._banner = serialized.Substring(0, bar);
			serialized = serialized.Substring(bar + 1);
		}
		foreach (string piece in serialized.Split(";".ToCharArray()))
		{
			// Empty pieces, such as the one after a trailing ';', are skipped.
			if (!string.IsNullOrEmpty(piece))
			{
				string[] values = piece.Split("-".ToCharArray());
				TreasureContent content = new TreasureContent();
				content.type = (TreasureType)int.Parse(values[0]);
				content.amount = int.Parse(values[1]);
				treasure.contents.Add(content);
			}
		}
		return treasure;
	}

	public string Serialize()
	{
		// With no banner and no contents this returns an empty string, which Deserialize turns
		// back into null rather than an empty treasure.
		string text = _banner.Length != 0 ? _banner + "|" : string.Empty;
		for (int i = 0; i < contents.Count; i++)
		{
			text += (i != 0 ? ";" : string.Empty) + (int)contents[i].type + "-" + contents[i].amount;
		}
		return text;
	}

	public string GetBannerText()
	{
		return _banner;
	}

	public bool ContainsRankUp()
	{
		return contents.Exists(c => c.type == TreasureType.RANK_UP);
	}
}
