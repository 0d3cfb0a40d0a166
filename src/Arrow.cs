/*
 * Holds an arrow's tile, rotation and light settings and converts them to and from a string-keyed
 * dictionary. Writing always emits every key. Reading requires tile and rotation and uses defaults
 * for the rest, so dictionaries that lack the light keys still load.
 */
using System.Collections.Generic;

public class Arrow
{
  public Tile tile;
  public float rotation;
  public bool showLight;
  public bool showAnimation;
  public float lightPositionX;
  public float lightPositionY;
  public float lightScale;
  public string lightTextureMask;

  public Dictionary<string,object> ToDictionary()
  {
    return new Dictionary<string, object>
    {
      { "tile",tile.ToDictionary() },
      { "rotation",rotation},
      { "showLight",showLight},
      { "showAnimation",showAnimation},
      { "lightPositionX",lightPositionX}, 
      { "lightPositionY",lightPositionY},
      { "lightScale",lightScale}, 
      { "lightTextureMask", lightTextureMask}
    };
  }

  static public Arrow PopulateArrowFromDictionary(Dictionary<string,object> dictionary)
  {
    return new Arrow()
    {
      tile = Tile.PopulateTileFromDictionary((Dictionary<string,object>)dictionary["tile"]),
      rotation = System.Convert.ToSingle (dictionary["rotation"]),
      showLight = (dictionary.ContainsKey("showLight") ? (bool)dictionary["showLight"] : false),
      showAnimation = (dictionary.ContainsKey("showAnimation") ? (bool)dictionary["showAnimation"] : true),
      lightPositionX = (dictionary.ContainsKey("lightPositionX") ? System.Convert.ToSingle (dictionary["lightPositionX"]) : float.NaN),
      lightPositionY = (dictionary.ContainsKey("lightPositionY") ? System.Convert.ToSingle (dictionary["lightPositionY"]) : float.NaN),
      lightScale = (dictionary.ContainsKey("lightScale") ? System.Convert.ToSingle (dictionary["lightScale"]) : 1.6f),
      lightTextureMask = (dictionary.ContainsKey("lightTextureMask") ? (string)dictionary["lightTextureMask"] : string.Empty)
    };
  }
}
