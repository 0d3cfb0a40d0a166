/*
 * Holds a word, its score and its letters. It is stored as comma-separated letter strings, then
 * ';', then the extra letters. Deserialize rebuilds word by joining the letter texts. Score is not
 * part of the stored form.
 */
using System.Collections.Generic;

public class BestWord
{
  public string word;
  public int score;
  public List<BestWordLetter> letters;
  public List<BestWordLetter> extraLetters;

  public BestWord()
  {
    letters = new List<BestWordLetter>();
    extraLetters = new List<BestWordLetter>();
  }

  public static BestWord Deserialize( string serialized )
  {
    BestWord bestWord = new BestWord();
    // Example: "0:0:0:C:3,1:0:0:A:1;2:0:1:T:1" splits into a letters part holding C and A and an
    // extras part holding T.
    string[] parts = serialized.Split( ";".ToCharArray() );

    string[] regularLetters = parts[ 0 ].Split(",".ToCharArray());
    string[] magicLetters = null;
    string regularString = string.Empty;

    foreach (string serializedLetter in regularLetters)
    {
      BestWordLetter letter = BestWordLetter.Deserialize(serializedLetter);
      bestWord.letters.Add(letter);
      regularString += letter.letter;
    }
    bestWord.word = regularString;

    // A string without ';' has no extra letters.
    if (parts.Length > 1)
    {
      magicLetters = parts[1].Split( ",".ToCharArray() );
      foreach (string serializedLetter in magicLetters)
      {
        BestWordLetter letter = BestWordLetter.Deserialize( serializedLetter );
        bestWord.extraLetters.Add( letter );
      }
    }

    return bestWord;
  }

  public string Serialize()
  {
    string serialized = string.Empty;
    foreach( BestWordLetter letter in letters )
    {
      serialized += letter.Serialize() + ",";
    }
    // The guard keeps an empty letter list from losing a character here.
    if( serialized.Length > 0 )
    {
      serialized = serialized.Remove( serialized.Length - 1 );
    }
    serialized += ";";   
    foreach( BestWordLetter letter in extraLetters )
    {
      serialized += letter.Serialize() + ",";
    }
    // With no extra letters this removes the ';' itself, so the result has no extras part and
    // reads back with an empty extraLetters.
    serialized = serialized.Remove( serialized.Length - 1 );
    
    return serialized;
  }
}
