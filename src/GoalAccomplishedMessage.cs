/*
 * Congratulation banner for a won level. Start turns on only the icon for the selected level type,
 * sets the win text and hides the object. Show turns it back on and plays the animation. OnHide
 * broadcasts CongratsMessageHidden and destroys the object, so each banner is shown only once.
 */
using UnityEngine;

[System.Serializable]
public class GoalAccomplishedIcon
{
	public GameObject icon;
	public LevelType type;
}

public class GoalAccomplished : MonoBehaviour
{
    public GoalAccomplishedIcon[] icons;
	public Animator animator;
	public TMPro.TextMeshPro message;

	// Use this for initialization
	void Start()
    {
		LevelType current = LevelsManager.Instance.selectedLevel.type;

        foreach(GoalAccomplishedIcon g in icons)
        {
            // Every icon whose type matches is turned on; all others are turned off.
            g.icon.SetActive(g.type == current);
        }

		message.text = LevelsManager.Instance.selectedLevel.GetWinDescription();
		this.gameObject.SetActive(false);
	}

    public void Show()
    {
		this.gameObject.SetActive(true);
        this.animator.Play("GoalAccomplished");
    }

    public void OnHide()
    {
		Messenger.Broadcast("CongratsMessageHidden");
        Destroy(this.gameObject);
    }
}
