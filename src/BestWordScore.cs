/*
 * Shows GameManager.CurrentInstance.bestW as pooled Letter objects plus an "N LETTERS" caption
 * each time the object is enabled. Each added letter is set to draw on this sprite's layer. All
 * letters are then laid out in a row, scaled down to fit this object's collider width, and the
 * container slides to a centred position. UpdateLayout instead draws a profile's best or longest
 * word through a WordLayoutGroup.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using TMPro;

public class BestWordScore : MonoBehaviour
{
  public SpriteRenderer thisSpriteRenderer;
  public Transform lettersContainer;
  public GameObject letterPrefab;
  public TextMeshPro words;
  public GameObject bestRecord;
  public float gapBetweenLetters;

  /// <summary>
  /// Letters taken from LettersPool, in display order. Null until the first AddLetter.
  /// </summary>
  private List<GameObject> _lettersInScene;
  private Vector3 _wordContainerDestination;

  public WordLayoutGroup wordLayoutGroup;
	
	void OnEnable () 
  {
    if( (GameManager.CurrentInstance != null) &&
        !string.IsNullOrEmpty(GameManager.CurrentInstance.bestW) )
    {
      // The letters of an earlier enable go back to the pool first, so re-enabling shows the word once.
      if (_lettersInScene != null)
      {
        foreach (GameObject letter in _lettersInScene)
        {
          LettersPool.Instance.AddLetter( letter );
        }
        _lettersInScene.Clear();
      }
      foreach (char c in GameManager.CurrentInstance.bestW)
      {
        AddLetter( c.ToString() );
      }

      words.text = GameManager.CurrentInstance.bestW.Length + " " + Singleton<LocalizationManager>.Instance.GetText("LETTERS");
      if( GameManager.CurrentInstance != null )
      {
        if (GameManager.CurrentInstance.recordWord)
        {
          bestRecord.SetActive(true);
        }
      }
    }
  }

  public void UpdateLayout( int position, FacebookProfile profile, bool bestWord )
  {
    if( bestWord )
    {
       wordLayoutGroup.LayoutWord( profile.bestWord.letters );
    }
    else
    {
      // The longest word has no types or scores, so each character becomes a DEFAULT letter with a
      // score of 0.
      List< BestWordLetter > letters = new List<BestWordLetter>();
      foreach (char c in profile.longuestWord)
      {
        BestWordLetter letter = new BestWordLetter();
        letter.type = LetterType.DEFAULT;
        letter.score = 0;
        letter.letter = c.ToString();

        letters.Add( letter );
      }
      wordLayoutGroup.LayoutWord( letters );
    }
  }

  public void AddLetter( string letter )
  {
    GameObject letterInstance = LettersPool.Instance.GetLetter();
    letterInstance.transform.parent = lettersContainer;

    Letter pooledLetter = letterInstance.GetComponent<Letter>();
    pooledLetter.SetScale( 0.65f );

    // OnEnable passes one character at a time, and only a single character is written to the
    // letter.
    if( letter.Length == 1 )
    {
      pooledLetter.letter = letter;
    }
    pooledLetter.type = LetterType.DEFAULT;

    // Text at order 2 over the background at order 1, both on this sprite's layer, so the letter
    // draws above the background.
    pooledLetter.text.sortingOrder = 2;
    pooledLetter.text.sortingLayerID = thisSpriteRenderer.sortingLayerID;

    pooledLetter.scoreText.sortingOrder = 2;
    pooledLetter.scoreText.sortingLayerID = thisSpriteRenderer.sortingLayerID;

    SpriteRenderer backgroundSpriteRenderer = pooledLetter.background.GetComponent<SpriteRenderer>();
    backgroundSpriteRenderer.sortingOrder = 1;
    backgroundSpriteRenderer.sortingLayerID = thisSpriteRenderer.sortingLayerID;

    if (_lettersInScene == null)
      _lettersInScene = new List<GameObject>();
    _lettersInScene.Add( letterInstance );
    pooledLetter.Show();

    LayoutWord();
  }

  private void LayoutWord()
  {
    Vector2 size = letterPrefab.GetComponent<BoxCollider2D>().size;
    float wordContainerWidth = GetComponent<BoxCollider2D>().size.x;
    // Example: a letter width of 1, a gap of 0.2 and 10 letters give 12. With a container width of
    // 8, the scale becomes 8/12, about 0.667.
    float wordContainerSize = (size.x + gapBetweenLetters) * _lettersInScene.Count;
    float scale = 1f;

    if( wordContainerSize > wordContainerWidth )
    {
      scale = wordContainerWidth / wordContainerSize;
    }

    float offset = 0f;

    for ( int i = 0; i < _lettersInScene.Count; ++i )
    {
      GameObject letter = _lettersInScene[ i ];
      letter.transform.parent = lettersContainer;
      // Positions are unscaled local units, and the container's scale shrinks the row. Letter i is
      // centred at i*(w+gap)+w/2, so 0.5 and 1.7 in the example above.
      letter.transform.localPosition = new Vector3( (i * (size.x + gapBetweenLetters) + size.x / 2f), 0f, 0f );
      offset += size.x + gapBetweenLetters;
    }

    // The scaled row is never wider than the container, so capping offset gives its real width.
    if ( offset > wordContainerWidth )
      offset = wordContainerWidth;

    // Minus half the row width centres it. Half a gap is added back because offset counts a
    // trailing gap after the last letter.
    _wordContainerDestination = new Vector3( -offset / 2f + gapBetweenLetters / 2f, lettersContainer.transform.localPosition.y, lettersContainer.transform.localPosition.z );
    lettersContainer.localScale = new Vector3( scale, scale, 1f );

    if ( _lettersInScene.Count == 0 )
    {
      lettersContainer.localPosition = _wordContainerDestination;
    }
    else
    {
      // Stopping by name first restarts the slide from the current position, so repeated AddLetter
      // calls never run two slides at once.
      StopCoroutine("MoveCoroutine");
      StartCoroutine("MoveCoroutine");
    }
  }

  private IEnumerator MoveCoroutine()
  {
    float t = 0f;
    float duration = 0.35f;
    while ( t < duration )
    {
      float normalizedTime = Mathf.Clamp01(t / duration);
      // Lerping from the current position makes the motion ease out. t advances a fixed 1/60 per
      // step whatever the real frame time, so the slide takes about 21 steps and at least 0.35 s
      // before the final snap.
      lettersContainer.localPosition = Vector3.Lerp( lettersContainer.localPosition, _wordContainerDestination, normalizedTime );
      t += 0.0166666675f;
      yield return new WaitForSeconds( 0.0166666675f );
    }
    lettersContainer.localPosition = _wordContainerDestination;
  }
}
