using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Runs a list of actions, each at its time, then a callback once.
public class Scheduler : MonoBehaviour
{
	public void Execute(List<ScheduledAction> actions, Action onFinished)
	{
		StartCoroutine(Run(actions.OrderBy(a => a.time).ToList(), onFinished));
	}

	IEnumerator Run(List<ScheduledAction> actions, Action onFinished)
	{
		float elapsed = 0;
		foreach (ScheduledAction action in actions)
		{
			while (elapsed < action.time)
			{
				yield return null;
				elapsed += Time.deltaTime;
			}
			action.action();
		}
		if (onFinished != null)
		{
			onFinished();
		}
	}
}
