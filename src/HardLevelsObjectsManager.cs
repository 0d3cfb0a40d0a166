/*
 * Each time the object is enabled, it shows the hard-level objects and circle sprite only when the
 * selected level is hard. When no level is selected, it hides every hard-level object and leaves
 * the circle unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class HardLevelsObjectsManager : MonoBehaviour {

	public List<GameObject> hardLevelsObjects;
	public Sprite circleHard;
	public SpriteRenderer circle;
	Sprite _circleNormal;

	void OnEnable()
	{
		LevelData selectedLevel = LevelsManager.Instance.selectedLevel;

		if(selectedLevel != null)
		{
			for(int i = 0; i < hardLevelsObjects.Count; i++)
			{
				hardLevelsObjects[i].SetActive(selectedLevel.isHardLevel);
			}

			if(circle != null && circleHard != null)
			{
				// The circle's own sprite is kept, for a normal level after a hard one.
				if(_circleNormal == null)
				{
					_circleNormal = circle.sprite;
				}
				// Needs both circle and circleHard set; otherwise the sprite is left alone.
				circle.sprite = selectedLevel.isHardLevel ? circleHard : _circleNormal;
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
