using UnityEngine;

// A level button's stars.
public class Stars : MonoBehaviour
{
	public void EnableStars(int stars)
	{
	}
}
