using UnityEngine;

// The event map's river, shown zone by zone.
public class RiverController : MonoBehaviour
{
	public GameObject[] zones;

	public void ShowZone(int index)
	{
	}

	public Transform GetTransformZone(int index)
	{
		return null;
	}
}
