/*
 * Shows a hard-level sprite or the renderer's own sprite, chosen each time the object is enabled.
 * Awake runs before OnEnable, so the original sprite is cached before any swap.
 */
using UnityEngine;

public class HardLevelSpritesOverride : MonoBehaviour {

	public SpriteRenderer sRenderer;
	public Sprite hardLevelSprite;
	Sprite normalLevelSprite;

	// Use this for initialization
	void Awake () 
	{
		if(normalLevelSprite == null)
		{
			normalLevelSprite = sRenderer.sprite;
		}
	}

	void OnEnable()
	{
		// With no selected level, or no renderer, the sprite is left unchanged.
		LevelData selectedLevel = LevelsManager.Instance.selectedLevel;

		if(sRenderer != null && selectedLevel != null)
		{
			if(selectedLevel.isHardLevel)
			{
				sRenderer.sprite = hardLevelSprite;
			}
			else
			{
				sRenderer.sprite = normalLevelSprite;
			}
		}
	}
	
	void OnDisable () 
	{
		
	}
}
