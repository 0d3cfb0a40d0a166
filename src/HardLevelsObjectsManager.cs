using UnityEngine;
using System.Collections.Generic;

public class HardLevelsObjectsManager : MonoBehaviour {

	public List<GameObject> hardLevelsObjects;
	public Sprite circleHard;
	public SpriteRenderer circle;

	void OnEnable()
	{
		LevelData selectedLevel = LevelsManager.Instance.selectedLevel;

		if(selectedLevel != null)
		{
			for(int i = 0; i < hardLevelsObjects.Count; i++)
			{
				hardLevelsObjects[i].SetActive(selectedLevel.isHardLevel);
			}

			if(selectedLevel.isHardLevel && circle != null && circleHard != null)
			{
				circle.sprite = circleHard;
			}
		}
		else
		{
			for(int i = 0; i < hardLevelsObjects.Count; i++)
			{
				hardLevelsObjects[i].SetActive(false);
			}
		}
	}
}
