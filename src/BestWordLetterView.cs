/*
 * Shows one BestWordLetter in the UI. The score badge appears only for a score above zero. The
 * letter text is set, and the matching background is shown, with INK letters also using the
 * DEFAULT background.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BestWordLetterViewSprite
{
  public LetterType type;
  public GameObject background;
}

public class BestWordLetterView : MonoBehaviour
{
  public BestWordLetterViewSprite[] sprites;
  public Image image;
  public GameObject scoreContainer;
  public Text scoreText;
  public Text letterText;

  public void UpdateLayout( BestWordLetter letter )
  {
    scoreContainer.SetActive( letter.score > 0 );
    scoreText.text = letter.score.ToString();
    letterText.text = letter.letter;

    foreach( BestWordLetterViewSprite sprite in sprites )
    {
      // Every background is set on or off, so one left active from a previous letter is turned
      // off.
      sprite.background.SetActive( sprite.type == letter.type || (letter.type == LetterType.INK && sprite.type == LetterType.DEFAULT) );
    }
  }
}
