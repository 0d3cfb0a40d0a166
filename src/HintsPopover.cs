/*
 * Popover that offers word hints of lengths 6, 7 and 8 through three buttons, each dimmed and
 * disabled while the linked WordSuggestionButton has no word of that length. Show(button) stores
 * the button reference that the refresh coroutine reads, and Hide stops that coroutine and hides
 * the gold display.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;

public class HintsPopover : Popover {
	public Transform octopusButton, fishButton, jellyButton;
	public Popover goldContainer;
	
	WordSuggestionButton _suggestionButton;

	public HintsPopover(){}

	public void Show(WordSuggestionButton suggestionButton) {
		Show();
		_suggestionButton = suggestionButton;
		StartCoroutine(UpdateButtons());
		goldContainer.Show();

		Messenger.Broadcast("HintsOpened");
	}

	public override void Hide() {
		base.Hide();
		StopAllCoroutines();
		goldContainer.Hide();
	}

	/// <summary>
	/// Takes the length as text, e.g. "7" requests a seven-letter word; unparsable or non-positive
	/// values do nothing.
	/// </summary>
	public void WordSelected(string lengthString) {
		int length = 0;
		int.TryParse(lengthString, out length);
		if(length > 0)
			_suggestionButton.WordSelected(length);
	}

	private IEnumerator UpdateButtons() {
		// Polls once per second while the popover is shown, so buttons follow availability changes
		// while it is open.
		while(true) {
			SetButtonEnabled(octopusButton, _suggestionButton.IsWordAvailable(6));
			SetButtonEnabled(fishButton, _suggestionButton.IsWordAvailable(7));
			SetButtonEnabled(jellyButton, _suggestionButton.IsWordAvailable(8));
			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Affects only direct children: sprites and TextMeshPro texts drop to 60% alpha when disabled,
	/// and their 2D colliders are switched off so they can't be clicked.
	/// </summary>
	private void SetButtonEnabled(Transform button, bool enabled) {
		for(int j=0; j<button.childCount; j++) {
			var child = button.GetChild(j);
			
			var spriteRenderer = child.GetComponent<SpriteRenderer>();
			if(spriteRenderer != null) {
				var c = spriteRenderer.color;
				c.a = (enabled)? 1 : 0.6f;
				spriteRenderer.color = c;
			}
			
			var tmpText = child.GetComponent<TextMeshPro>();
			if(tmpText != null) {
				var c = tmpText.color;
				c.a = (enabled)? 1 : 0.6f;
				tmpText.color = c;
			}
			
			var collider = child.GetComponent<Collider2D>();
			if(collider != null) {
				collider.enabled = enabled;
			}
		}	
	}
}
