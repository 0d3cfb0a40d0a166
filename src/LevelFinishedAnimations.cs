using UnityEngine;

// The end-of-level bonus sequence.
public class LevelFinishedAnimations : MonoBehaviour
{
	public void Animate()
	{
	}

	public void LettersRemoved()
	{
	}
}
