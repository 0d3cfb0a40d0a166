using UnityEngine;

// A score bar; width is its fill from 0 to 1.
public class ScoreBar : MonoBehaviour
{
	public float width;
}
