/*
 * Turns a rescue level's item list to and from its text form. CreateRescueConfig splits the text
 * into pieces and fields and counts the items per type. Serialize writes them back the same way,
 * so a round trip gives the same list. GetSprites and SerializeRescueSprites do the same for the
 * pair of looks.
 */
using System.Collections.Generic;

// The items of a rescue level. One comma-free token: "type-words-sprite" pieces joined by ';', "0" = none.
public class RescueConfig
{
	public Dictionary<LetterType, int> numItemsToRescue;
	public List<RescueItem> rescueItems;

	public RescueConfig()
	{
		// Both rescue types start at zero so that CreateRescueConfig's count can increment them;
		// an item of any other type has no key and throws.
		numItemsToRescue = new Dictionary<LetterType, int>();
		numItemsToRescue[LetterType.RESCUE1] = 0;
		numItemsToRescue[LetterType.RESCUE2] = 0;
		rescueItems = new List<RescueItem>();
	}

	/// <summary>
	/// Example: "1-0-0;1-3-0;2-5-1". "0" or empty gives null. Empty pieces are skipped.
	/// </summary>
	public static RescueConfig CreateRescueConfig(string serialized)
	{
		if (string.IsNullOrEmpty(serialized) || serialized == "0")
		{
			return null;
		}
		RescueConfig config = new RescueConfig();
		foreach (string piece in serialized.Split(";".ToCharArray()))
		{
			if (!string.IsNullOrEmpty(piece))
			{
				string[] values = piece.Split("-".ToCharArray());
				RescueItem item = new RescueItem();
				// For "1-3-0" this gives the LetterType of value 1, needing 3 words, with SPRITE1.
				// A piece with fewer than three fields or a non-number throws.
				item.type = (LetterType)int.Parse(values[0]);
				item.numWordsNeeded = int.Parse(values[1]);
				item.spriteAssociated = (RescueSprite)int.Parse(values[2]);
				config.rescueItems.Add(item);
				config.numItemsToRescue[item.type]++;
			}
		}
		return config;
	}

	/// <summary>
	/// Reads the level's two rescue looks from "sprite1-sprite2", e.g. "0-1".
	/// </summary>
	public static void GetSprites(string serialized, ref RescueSprite rescue1Sprite, ref RescueSprite rescue2Sprite)
	{
		string[] values = serialized.Split("-".ToCharArray());
		rescue1Sprite = (RescueSprite)int.Parse(values[0]);
		rescue2Sprite = (RescueSprite)int.Parse(values[1]);
	}

	public string Serialize()
	{
		string text = string.Empty;
		foreach (RescueItem item in rescueItems)
		{
			text += (text.Length != 0 ? ";" : string.Empty) + (int)item.type + "-" + item.numWordsNeeded + "-" + (int)item.spriteAssociated;
		}
		return (text.Length != 0) ? text : "0";
	}

	public string SerializeRescueSprites(RescueSprite rescue1Sprite, RescueSprite rescue2Sprite)
	{
		return (int)rescue1Sprite + "-" + (int)rescue2Sprite;
	}
}
