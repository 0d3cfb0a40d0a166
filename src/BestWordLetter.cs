using UnityEngine;
using System.Globalization;

public class BestWordLetter
{
  public Vector2 position;
  public LetterType type;
  public string letter;
  public int score;

  /// <summary>
  /// Format is "x:y:type:letter:score", x and y with a '.' decimal point whatever the device's
  /// language. A letter that is ':' would break parsing.
  /// </summary>
  public static BestWordLetter Deserialize( string serialized )
  {
    BestWordLetter bestWordLetter = new BestWordLetter();
    string[] fields = serialized.Split( ":".ToCharArray() );

    bestWordLetter.position = new Vector2( float.Parse( fields[ 0 ], CultureInfo.InvariantCulture ), float.Parse( fields[ 1 ], CultureInfo.InvariantCulture ) );
    bestWordLetter.type = (LetterType)int.Parse( fields[ 2 ] );
    bestWordLetter.letter = fields[ 3 ];
    bestWordLetter.score = int.Parse( fields[ 4 ] );

    return bestWordLetter;
  }

  public string Serialize()
  {
    string serialized = string.Empty;

    serialized += position.x.ToString( CultureInfo.InvariantCulture );
    serialized += ":" + position.y.ToString( CultureInfo.InvariantCulture );
    serialized += ":" + ((int)type).ToString();
    serialized += ":" + letter;
    serialized += ":" + score;

    return serialized;
  }
}
