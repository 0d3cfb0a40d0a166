/*
 * Holds one tutorial step: its message, tiles, arrows, forced letters and layout flags.
 * ToDictionary turns it into nested dictionaries and lists, with each Tile and Arrow serialized
 * through its own ToDictionary. PopulateTutorialFromDictionary builds a new instance back from
 * that shape. The keys message, showOkButton, tiles, arrows and finishEvent must be present, while
 * the other keys fall back to defaults.
 */
using System.Collections.Generic;
using System;

public class Tutorial
{
	public string message;
	public bool showOkButton;
	public List<Tile> tiles;
	public List<Arrow> arrows;
	public string finishEvent;
	public string prefabName;
	public Dictionary<string, List<string>> letters;		// Forced letters, for special tutorial levels
	public double messageContainerPosY;
	public bool gradientUp;

	/// <summary>
	/// Starts every collection empty, so a tutorial built in code serializes without null lists.
	/// </summary>
	public Tutorial()
	{
		tiles = new List<Tile> ();
		arrows = new List<Arrow> ();
		letters = new Dictionary<string, List<string>>();
	}

	public Dictionary<string, object> ToDictionary()
	{
		var dictionary = new Dictionary<string, object> 
		{
			{ "message", message},
			{ "showOkButton", showOkButton},
			{ "tiles", CreateListOfTiles(tiles) },
			{ "arrows", CreateListOfArrows(arrows) },
			{ "finishEvent", finishEvent},
			{ "letters", letters},
			{ "messageContainerPosY", messageContainerPosY },
			{ "gradientUp", gradientUp },
			{ "prefabName", prefabName}
		};
		return dictionary;
	}

	public static Tutorial PopulateTutorialFromDictionary(Dictionary<string, object> dictionary)
	{
		Tutorial tutorial = new Tutorial();
		// Direct indexing and casts mean a missing or wrongly typed required key throws instead of
		// falling back to a default.
		tutorial.message = (string)dictionary ["message"];
		tutorial.showOkButton = (bool)dictionary ["showOkButton"];
		tutorial.CreateListOfTiles ((List<object>)dictionary ["tiles"]);
		tutorial.CreateListOfArrows ((List<object>)dictionary ["arrows"]);
		tutorial.finishEvent = (string)dictionary ["finishEvent"];
		if (dictionary.ContainsKey ("letters")) {
			tutorial.CreateListOfLetters ((Dictionary<string, object>)dictionary ["letters"]);
		}
		// Convert.ToSingle accepts any numeric boxed type, such as a double or a long from a
		// parser, and the default is -0.45.
		tutorial.messageContainerPosY = dictionary.ContainsKey("messageContainerPosY") ? Convert.ToSingle(dictionary ["messageContainerPosY"]) : -0.45f;
		// A missing gradientUp counts as true, and a missing prefabName becomes an empty string.
		tutorial.gradientUp = dictionary.ContainsKey("gradientUp") ? (bool)dictionary ["gradientUp"] : true;
		tutorial.prefabName = dictionary.ContainsKey("prefabName") ? (string)dictionary ["prefabName"] : string.Empty;
		return tutorial; 
	}

	/// <summary>
	/// The serializing overload returns a list of tile dictionaries; the overload taking
	/// List&lt;object&gt; does the reverse and replaces this.tiles.
	/// </summary>
	List<object> CreateListOfTiles (List<Tile> tiles)
	{
		List<object> arrayOfDictionaries = new List<object> ();

		foreach (Tile tile in tiles) {
			arrayOfDictionaries.Add (tile.ToDictionary ());
		}

		return arrayOfDictionaries;
	}

	void CreateListOfTiles (List<object> tiles)
	{
		this.tiles = new List<Tile> ();
		foreach (object tile in tiles) {
			this.tiles.Add (Tile.PopulateTileFromDictionary ((Dictionary<string, object>)tile));
		}
	}

	List<object> CreateListOfArrows (List<Arrow> arrows)
	{
		List<object> arrayOfDictionaries = new List<object> ();

		foreach (Arrow arrow in arrows) {
			arrayOfDictionaries.Add (arrow.ToDictionary ());
		}

		return arrayOfDictionaries;
	}

	/// <summary>
	/// Replaces the arrows list, so arrows added earlier are dropped.
	/// </summary>
	void CreateListOfArrows (List<object> arrows)
	{
		this.arrows = new List<Arrow> ();
		foreach (object arrow in arrows) {
			this.arrows.Add (Arrow.PopulateArrowFromDictionary ((Dictionary<string, object>)arrow));
		}
	}

	/// <summary>
	/// Each key maps to a list of strings, and every element is converted with Convert.ToString
	/// whatever its boxed type. The value must be a List&lt;object&gt; or the cast throws.
	/// </summary>
	void CreateListOfLetters(Dictionary<string, object> letters)
	{		
		this.letters = new Dictionary<string, List<string>> ();
		foreach (KeyValuePair<string, object> kvp in letters) {
			this.letters.Add(kvp.Key, new List<string>()); 
			foreach (object o in (List<object>)kvp.Value) {
				this.letters [kvp.Key].Add (Convert.ToString(o));
			}
		}
	}
}
