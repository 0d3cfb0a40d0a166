/*
 * Helpers that destroy a GameObject found by name, the root of this object's hierarchy, or a
 * chosen target.
 */
using UnityEngine;

public class DestroyGameObject : MonoBehaviour
{
	public GameObject toDestroy;

	public void DestroyGO(string name)
	{
		GameObject found = GameObject.Find(name);
		if (found != null)
		{
			Object.Destroy(found);
		}
	}

	public void DestroyParentGO()
	{
		Transform parent = transform.parent;
		// Walks up to the topmost ancestor; this object itself is destroyed only when it has no
		// parent.
		while (parent != null && parent.parent != null)
		{
			parent = parent.parent;
		}
		if (parent != null)
		{
			Object.Destroy(parent.gameObject);
		}
		else
		{
			Object.Destroy(gameObject);
		}
	}

	public void SelfDestroy()
	{
		if (toDestroy != null)
		{
			Object.Destroy(toDestroy);
		}
		else
		{
			Object.Destroy(gameObject);
		}
	}
}
