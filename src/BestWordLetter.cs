using UnityEngine;

public class BestWordLetter
{
  public Vector2 position;
  public LetterType type;
  public string letter;
  public int score;

  /// <summary>
  /// Format is "x:y:type:letter:score". A letter that is ':' or a culture that writes decimals with
  /// something other than '.' would break parsing.
  /// </summary>
  public static BestWordLetter Deserialize( string serialized )
  {
    BestWordLetter bestWordLetter = new BestWordLetter();
    string[] words = serialized.Split( ":".ToCharArray() );

    bestWordLetter.position = new Vector2( float.Parse( words[ 0 ] ), float.Parse( words[ 1 ] ) );
    bestWordLetter.type = (LetterType)int.Parse( words[ 2 ] );
    bestWordLetter.letter = words[ 3 ];
    bestWordLetter.score = int.Parse( words[ 4 ] );

    return bestWordLetter;
  }

  public string Serialize()
  {
    string serialized = string.Empty;

    serialized += position.x.ToString();
    serialized += ":" + position.y.ToString();
    serialized += ":" + ((int)type).ToString();
    serialized += ":" + letter;
    serialized += ":" + score;

    return serialized;
  }
}
