using UnityEngine;

// The main map's manager.
public class MapManager : MonoBehaviour
{
	public void UnlockMap()
	{
	}
}
