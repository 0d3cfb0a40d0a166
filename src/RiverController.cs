using UnityEngine;

// The event map's river, shown zone by zone.
public class RiverController : MonoBehaviour
{
	public GameObject[] zones;

	public void ShowZone(int index)
	{
		zones[index].SetActive(true);
	}

	public Transform GetTransformZone(int index)
	{
		return zones[index].transform;
	}
}
