/*
 * Keeps the confirm button's animation in step with word validity and submits the current word
 * when the button is tapped. Start subscribes to three Messenger events and to the DefaultButton
 * press-up event. OnDestroy removes the same three Messenger listeners, using the same type
 * arguments they were added with. A tap submits the word through WordsManager, broadcasts a
 * tutorial event, and opens the suggest-word popover when the word is rejected.
 */
using UnityEngine;

public class ConfirmButton : MonoBehaviour
{
	public Popover suggestWordPopover;

	private Animator _animator;

	private void Start()
	{
		_animator = GetComponent<Animator>();
		Messenger.AddListener<bool>("IsValidWordChanged", OnIsValidWordChanged);
		Messenger.AddListener<string>("TutorialEvent", OnTutorialEvent);
		Messenger.AddListener<System.Collections.Generic.List<Letter>, System.Collections.Generic.List<Object>, bool>("WordSubmitted", OnWordSubmitted);
		GetComponent<DefaultButton>().EvtOnPressUp += HandleEvtOnPressUp;
	}

	private void HandleEvtOnPressUp(DefaultButton button)
	{
		bool isValidWord = Singleton<WordsManager>.Instance.SubmitWord();
		Messenger.Broadcast("TutorialEvent", "ConfirmButtonPressed");
		// The popover is skipped once the game is won, even when SubmitWord returned false.
		if (!isValidWord && !GameManager.CurrentInstance.gameWon)
		{
			suggestWordPopover.Show();
		}
	}

	private void OnDestroy()
	{
		Messenger.RemoveListener<bool>("IsValidWordChanged", OnIsValidWordChanged);
		Messenger.RemoveListener<string>("TutorialEvent", OnTutorialEvent);
		Messenger.RemoveListener<System.Collections.Generic.List<Letter>, System.Collections.Generic.List<Object>, bool>("WordSubmitted", OnWordSubmitted);
	}

	private void OnIsValidWordChanged(bool isValid)
	{
		SetWordValid(isValid);
	}

	private void OnTutorialEvent(string eventName)
	{
		// This button also receives its own ConfirmButtonPressed broadcast, but only this event
		// name changes it.
		if (eventName == "DeleteAllButtonPressed")
		{
			SetWordValid(false);
		}
	}

	private void OnWordSubmitted(System.Collections.Generic.List<Letter> letters, System.Collections.Generic.List<Object> orderedLetters, bool countAsWord)
	{
		_animator.Play("confirm_button_touch");
	}

	private void SetWordValid(bool isValid)
	{
		if (isValid)
		{
			_animator.Play("confirm_button");
		}
		else
		{
			_animator.Play("confirm_button_off");
		}
	}
}
