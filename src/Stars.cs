using UnityEngine;

// A level button's (or the level window's) stars: the first n are shown.
public class Stars : MonoBehaviour
{
	public GameObject[] stars;

	public void EnableStars(int numStars)
	{
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].SetActive(i < numStars);
		}
	}
}
