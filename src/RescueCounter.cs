using System.Collections.Generic;
using UnityEngine;

// Shows how many rescue items are saved on a rescue level.
public class RescueCounter : MonoBehaviour
{
	public void Initialize(RescueConfig config)
	{
	}

	public void SetCounter(Dictionary<LetterType, int> rescued, RescueConfig config)
	{
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
