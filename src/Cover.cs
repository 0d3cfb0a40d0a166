/*
 * Destroys the cover on hit, first detaching and activating its particles so they outlive it.
 */
using UnityEngine;

public class Cover : MonoBehaviour
{
	public GameObject particles;

	public void Hit()
	{
		if (particles.transform.parent != null)
		{
			particles.transform.parent = null;
			particles.SetActive(true);
			Object.Destroy(gameObject);
		}
	}
}
