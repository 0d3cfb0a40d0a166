using System.Collections.Generic;

// A tutorial step's tile: the scene object by name and whether its collider stays on.
public class Tile
{
	public string name;
	public bool collide;

	public Dictionary<string, object> ToDictionary()
	{
		return new Dictionary<string, object>
		{
			{ "name", name },
			{ "collide", collide }
		};
	}

	public static Tile PopulateTileFromDictionary(Dictionary<string, object> dictionary)
	{
		Tile tile = new Tile();
		tile.name = (string)dictionary["name"];
		tile.collide = (bool)dictionary["collide"];
		return tile;
	}
}
