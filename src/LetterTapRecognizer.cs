using UnityEngine;

// Turns taps on the grid's letters into "LetterTapped".
public class LetterTapRecognizer : MonoBehaviour
{
}
