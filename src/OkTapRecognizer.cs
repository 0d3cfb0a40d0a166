/*
 * Handles taps on the word-entry buttons: delete removes one letter and delete all clears them,
 * each also broadcasting a TutorialEvent.
 */
using UnityEngine;

public class OkTapRecognizer : MonoBehaviour {

	public GameObject okButton;
	public GameObject deleteButton;
	public GameObject deleteAllButton;

	void Start () {
	
	}
	
	void Update () {
	
	}

	/// <summary>
	/// Taps on okButton or on anything else do nothing here.
	/// </summary>
	private void OnTap(TapGesture gesture) {
		if (gesture.Selection == deleteButton) {
			Singleton<WordsManager>.Instance.RemoveLetter();
			Messenger.Broadcast<string>("TutorialEvent", "DeleteButtonPressed");
		}
		else if (gesture.Selection == deleteAllButton) {
			Singleton<WordsManager>.Instance.RemoveAllLetters();
			Messenger.Broadcast<string>("TutorialEvent", "DeleteAllButtonPressed");
		}
	}
}
