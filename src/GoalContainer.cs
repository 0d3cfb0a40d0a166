/*
 * Shows a level's goal. Show turns on only the goal sprites that match the level type and sets the
 * description text. ShowGoal replays the animation without updating anything, OnUserClicked plays
 * Hide, and Deactivate turns the object off.
 */
using UnityEngine;

public class GoalContainer : MonoBehaviour
{
    public Goal[] goals;
    public TMPro.TextMeshPro text;

	public void Show(LevelData level)
	{
	    Goal current = null;

	    foreach(Goal g in goals)
	    {
	        if(g.type == level.type)
	        {
	            current = g;
	        }

	        // Every sprite is toggled on each call, so sprites from an earlier level are cleared.
	        g.sprite.SetActive(g.type == level.type);
	    }

		this.gameObject.SetActive(true);
        this.GetComponent<Animator>().Play("Show");
        
		text.text = level.GetDescription();
	}

    public void ShowGoal()
    {
        this.gameObject.SetActive(true);
        this.GetComponent<Animator>().Play("Show");
    }

    public void OnUserClicked()
    {
		this.GetComponent<Animator>().Play("Hide");
	}

    public void Deactivate()
    {
        this.gameObject.SetActive(false);
    }
}
