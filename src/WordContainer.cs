/*
 * Shows the word the player is building as a row of pooled letter copies. AddLetter copies the
 * character of a board Letter or ExtraLetter into a pooled letter and remembers which source it
 * came from. A removed letter is either hidden first, returning to the pool on the
 * "LetterFinishedHiding" message, or returned to the pool at once, and LayoutWord re-centres the
 * row after each change. isValid recolours every shown letter and broadcasts the change.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WordContainer : MonoBehaviour {
	public float wordToDeviceSideMarginPercentage = 0.1f;
	public float gapBetweenLetters = 0.25f;
	public float lettersMovesCoroutineStep = 0.005f;
	public TextMesh text;
	public GameObject letterPrefab;
	public Transform lettersContainer;
	public Material validWordMaterial;
	public Material invalidWordMaterial;
	public Material defaultWordMaterial;
	public AudioSource isValidSound;
	public AudioSource wrongSound;

	private string _word;
	private bool _isValid;
	private List<GameObject> _lettersInScene;
	private bool _clearing;
	/// <summary>
	/// These map each pooled copy to the board letter it stands for; LetterUnselected uses them to
	/// hand the selection back.
	/// </summary>
	private Dictionary<Letter, Letter> _associatedLetterInGame;
	private Dictionary<Letter, ExtraLetter> _associatedExtraLetterInGame;
	private Vector3 _wordContainerDestination;
	
	public string word {
		get {
			return _word;
		}
		set {
			_word = value;
			text.text = value;
		}
	}
	
	public bool isValid {
		get {
			return _isValid;
		}
		set {
			// The sound plays only when the word goes from invalid to valid, but the message below
			// is sent on every set.
			if (value && !_isValid && isValidSound != null) {
				isValidSound.Stop();
				isValidSound.Play();
			}
			
			_isValid = value;
			
			foreach (GameObject letter in _lettersInScene) {
				TMPro.TextMeshPro letterText = letter.GetComponent<Letter>().text;
				letterText.fontSharedMaterial = isValid? validWordMaterial: invalidWordMaterial;
			}
			
			Messenger.Broadcast<bool>("IsValidWordChanged", value);
		}
	}

	void Start () {
		Singleton<WordsManager>.Instance.wordContainer = this;

		word = string.Empty;
		_lettersInScene = new List<GameObject>();
		_associatedLetterInGame = new Dictionary<Letter, Letter>();
		_associatedExtraLetterInGame = new Dictionary<Letter, ExtraLetter>();

		Messenger.AddListener<LetterBase>("LetterFinishedHiding", OnLetterFinishedHiding);
	}
	
	void OnDestroy() {
		Messenger.RemoveListener<LetterBase>("LetterFinishedHiding", OnLetterFinishedHiding);
	}
	
	void Update () {
	}
	
	public void AddLetter(UnityEngine.Object letterObject) {
		GameObject letter =LettersPool.Instance.GetLetter();
		letter.transform.parent = lettersContainer;
		
		Letter letterInGame = letter.GetComponent<Letter>();
		letterInGame.SetScale(1.25f);
		if (letterObject is Letter) {
			letterInGame.letter = (letterObject as Letter).letter;
			_associatedLetterInGame[letterInGame] = letterObject as Letter;
		}
		else {
			letterInGame.letter = (letterObject as ExtraLetter).letter;
			_associatedExtraLetterInGame[letterInGame] = letterObject as ExtraLetter;
		}
		letterInGame.type = LetterType.DEFAULT;
		
		_lettersInScene.Add(letter);
		
		letterInGame.Show();
		LayoutWord();
	}
	
	public void RemoveLetter(int index, bool particles) {
		GameObject letter = _lettersInScene[index];
		
		// The letter is taken out of the list first, so the layout run later by the hiding
		// callback already leaves it out.
		_lettersInScene.Remove(letter);
		
		Letter letterInGame = letter.GetComponent<Letter>();
		
		// With particles the letter goes back to the pool at once; otherwise Hide runs and the
		// return to the pool waits for the "LetterFinishedHiding" message.
		if (particles) {
			Messenger.Broadcast<Letter>("LetterRemoved", letterInGame);
			OnLetterFinishedHiding(letterInGame);
		}
		else {
			letterInGame.Hide();
		}
		
		if (_lettersInScene.Count == 0)
			Messenger.Broadcast("EmptyWord");
	}
	
	public void Clear(bool particles) {
		_clearing = true;
		// The loop runs backwards so each index stays valid as letters are removed, and _clearing
		// stops a layout for every single letter.
		for (int i=_lettersInScene.Count-1; i >= 0; i--) {
			RemoveLetter(i, particles);
		}
		_clearing = false;
		
		// Only the particles path returns letters during the loop; hidden letters finish later and
		// trigger the layout then.
		if (particles) {
			LayoutWord();
		}
	}
	
	public void LetterUnselected(Letter letter) {
		Letter letterInGame = null;
		_associatedLetterInGame.TryGetValue(letter, out letterInGame);
		
		if (letterInGame != null) {
			_associatedLetterInGame.Remove(letter);
			letterInGame.Select();
		}
		else {
			ExtraLetter extraLetterInGame = null;
			_associatedExtraLetterInGame.TryGetValue(letter, out extraLetterInGame);
			if (extraLetterInGame != null) {
				_associatedExtraLetterInGame.Remove(letter);
				Singleton<WordsManager>.Instance.LetterUnselected(extraLetterInGame);
			}
		}
	}
	
	private void LayoutWord () {
		Vector2 letterSize = letterPrefab.GetComponent<BoxCollider2D>().size;
		
		// This is the visible world width minus the side margins: orthographic size 5 at aspect
		// 0.5625 gives 5 × 2 × 0.5625 × 0.9 ≈ 5.06.
		float totalWidthAllowed = Camera.main.orthographicSize * (1f - wordToDeviceSideMarginPercentage) * 2 * Camera.main.aspect;
		float totalWordWidth = (letterSize.x + gapBetweenLetters) * _lettersInScene.Count;
		
		float wordContainerScale = 1f;
		// Shrinks the whole row to fit: five letters 1 wide with 0.25 gaps take 6.25, which gives
		// a scale of about 0.81.
		if (totalWordWidth > totalWidthAllowed)
			wordContainerScale = totalWidthAllowed / totalWordWidth;
		
		float wordWidth = 0f;
		for (int i=0; i < _lettersInScene.Count; i++) {
			GameObject letter = _lettersInScene[i];
			letter.transform.parent = lettersContainer;
			letter.transform.localPosition = new Vector3(i * (letterSize.x + gapBetweenLetters) + letterSize.x / 2f, 0, 0);
			wordWidth += letterSize.x + gapBetweenLetters;
		}
		
		// Positions are unscaled, so capping at the allowed width matches the scaled row width
		// (6.25 × 0.81 ≈ 5.06), and half of that centres the row.
		if (wordWidth > totalWidthAllowed)
			wordWidth = totalWidthAllowed;
		
		_wordContainerDestination = new Vector3(-wordWidth / 2f, lettersContainer.transform.localPosition.y, lettersContainer.transform.localPosition.z);
		
		lettersContainer.localScale = new Vector3(wordContainerScale, wordContainerScale, 1);
		
		// An empty row snaps into place; otherwise the container slides there, restarting any
		// slide already in progress.
		if (_lettersInScene.Count == 0)
			lettersContainer.localPosition = _wordContainerDestination;
		else {
			StopCoroutine("MoveCoroutine");
			StartCoroutine("MoveCoroutine");
		}
	}
	
	private void OnLetterFinishedHiding(LetterBase letter) {
		GameObject letterObject = letter.gameObject;
		LettersPool.Instance.AddLetter(letterObject);
		
		ResetLetterColor(letter);
		
		// During Clear the caller does a single layout instead.
		if(!_clearing)
			LayoutWord();
	}
	
	private void ResetLetterColor(LetterBase letter) {
		TMPro.TextMeshPro letterText = letter.text;
		letterText.fontSharedMaterial = defaultWordMaterial;
	}
	
	private IEnumerator MoveCoroutine () {
		float t = 0f;
		const float duration = 0.35f;
		while (t < duration) {
			float normalizedTime = Mathf.Clamp01(t / duration);
			// Lerping from the current position by a growing fraction eases out over about 21
			// steps of 1/60 s, then the container snaps to the destination.
			lettersContainer.localPosition = Vector3.Lerp (lettersContainer.localPosition, _wordContainerDestination, normalizedTime);
			t += 1f / 60;
			yield return new WaitForSeconds(1f / 60);
		}
			
		lettersContainer.localPosition = _wordContainerDestination;
	}
}
