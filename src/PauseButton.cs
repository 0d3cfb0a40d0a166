/*
 * Registers a back-button action that opens the pause popover when it is not already shown and the
 * game is not won. The action is unregistered when the game is won and on destroy.
 */
using System;
using UnityEngine;

public class PauseButton : MonoBehaviour {

	public PausePopover pausePopover;
	private Action _backButtonAction;

	// Use this for initialization
	void Start () {
		Messenger.AddListener<GameStatistics>("GameWon", OnGameWon);
		_backButtonAction = () => {
			if (!pausePopover.IsShown() && !GameManager.CurrentInstance.gameWon) {
				pausePopover.Show();
			}
		};
		Singleton<AndroidBackButtonManager>.Instance.Push(_backButtonAction);
	}

	private void OnDestroy() {
		Messenger.RemoveListener<GameStatistics>("GameWon", OnGameWon);
		Singleton<AndroidBackButtonManager>.Instance.Pop(_backButtonAction);
	}

	private void OnGameWon(GameStatistics stats) {
		Singleton<AndroidBackButtonManager>.Instance.Pop(_backButtonAction);
	}
	
}
