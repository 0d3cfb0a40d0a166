using System.Collections.Generic;
using UnityEngine;

// Shows how many rescue items are saved on a rescue level: "rescued/needed" for RESCUE1 and RESCUE2, each only when the level needs it.
public class RescueCounter : MonoBehaviour
{
	public TMPro.TextMeshPro[] counters;

	public void Initialize(RescueConfig config)
	{
		for (int i = 0; i < counters.Length; i++)
		{
			counters[i].gameObject.SetActive(config.numItemsToRescue[LetterType.RESCUE1 + i] > 0);
		}
	}

	public void SetCounter(Dictionary<LetterType, int> rescued, RescueConfig config)
	{
		for (int i = 0; i < counters.Length; i++)
		{
			counters[i].text = rescued[LetterType.RESCUE1 + i] + "/" + config.numItemsToRescue[LetterType.RESCUE1 + i];
		}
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
