/*
 * Draws each power-up slot from PowerUpsManager's stock and unlock state and turns taps into uses.
 * Choose acts on a slot at once, except the pincer, which waits in _pincer until a grid letter is
 * tapped and is then sent to the crab. The crab's two events close that use. Every stock change
 * comes back through the PowerUpsAdded event into Refresh.
 */
using UnityEngine;

// The in-game power-up bar: stock, lock and plus per slot; the pincer (the crab bursts the next grid letter tapped), the shuffle, the extra letters.
public class PowerUpsBar : MonoBehaviour {
	public PowerUpView[] powerUps;
	public Crab crab;
	public ExtraLettersPopover extraLettersPopover;
	public GoldStorePopover goldStore;
	public GameManager gameManager;

	PowerUpView _pincer;
	/// <summary>
	/// Set while the crab works on a letter; OnTap ignores every tap until OnCrabAnimationFinished
	/// clears it.
	/// </summary>
	Letter _letterToRemove;

	void Start() {
		crab.EvtOnCrabExplodedBubble += OnCrabExplodedBubble;
		crab.EvtOnCrabExplodeBubbleAnimationFinished += OnCrabAnimationFinished;
		Messenger.AddListener<PowerUpType, int, string>("PowerUpsAdded", OnPowerUpsAdded);
		Refresh();
	}

	void OnDestroy() {
		crab.EvtOnCrabExplodedBubble -= OnCrabExplodedBubble;
		crab.EvtOnCrabExplodeBubbleAnimationFinished -= OnCrabAnimationFinished;
		Messenger.RemoveListener<PowerUpType, int, string>("PowerUpsAdded", OnPowerUpsAdded);
	}

	void OnPowerUpsAdded(PowerUpType type, int amount, string sourceAndId) {
		Refresh();
	}

	void Refresh() {
		PowerUpsManager manager = Singleton<PowerUpsManager>.Instance;
		foreach (PowerUpView view in powerUps) {
			bool unlocked = manager.PowerUpUnlocked(view.type);
			int amount = manager.PowerUpsAvailable(view.type);
			view.lockImage.SetActive(!unlocked);
			view.powerUp.SetActive(unlocked);
			view.plusImage.SetActive(unlocked && amount <= 0);
			view.amount.text = unlocked && amount > 0 ? amount.ToString() : string.Empty;
			view.selectedParticles.SetActive(view == _pincer);
		}
	}

	// A slot's tap chooses it; with the pincer chosen, a grid letter's tap sends the crab.
	void OnTap(TapGesture gesture) {
		if (_letterToRemove != null || gesture.Selection == null) {
			return;
		}
		foreach (PowerUpView view in powerUps) {
			if (gesture.Selection == view.powerUp || gesture.Selection == view.plusImage) {
				Choose(view);
				return;
			}
		}
		Letter letter = gesture.Selection.GetComponent<Letter>();
		if (_pincer != null && letter != null && gameManager.currentLettersSpawner.ContainsLetter(letter)) {
			// Cleared before Spend, because Spend's PowerUpsAdded broadcast runs Refresh, which
			// then drops the selection glow. The tap recognizer that SetPincer disabled stays off
			// until the crab animation ends.
			_pincer = null;
			_letterToRemove = letter;
			letter.waitingToBeRemoved = true;
			Spend(PowerUpType.PINCER);
			crab.ExplodeBubble(letter.transform);
		}
	}

	void Choose(PowerUpView view) {
		// Tapping the slot already chosen only cancels it, and any tap here first drops a chosen
		// pincer.
		bool cancel = view == _pincer;
		SetPincer(null);
		if (cancel || !Singleton<PowerUpsManager>.Instance.PowerUpUnlocked(view.type)) {
			return;
		}
		// Extra letters open their popover whatever the stock. With an empty stock any other
		// power-up opens the gold store, whose callback redraws the bar. The last branch is the
		// shuffle.
		if (view.type == PowerUpType.EXTRA_LETTERS) {
			extraLettersPopover.Show();
		}
		else if (Singleton<PowerUpsManager>.Instance.PowerUpsAvailable(view.type) <= 0) {
			goldStore.Show("PowerUps", Refresh);
		}
		else if (view.type == PowerUpType.PINCER) {
			SetPincer(view);
		}
		else {
			Spend(PowerUpType.SHUFFLE);
			crab.Shuffle();
			Messenger.Broadcast("Shuffle");
		}
	}

	// While the pincer waits for a letter, taps on the grid don't select letters.
	void SetPincer(PowerUpView view) {
		if (view != _pincer) {
			gameManager.letterTapRecognizer.enabled = view == null;
		}
		_pincer = view;
		Refresh();
	}

	void Spend(PowerUpType type) {
		// Takes one off the stock with an id such as Level0007 for level 7.
		Singleton<PowerUpsManager>.Instance.AddPowerUps(type, -1, "ingame", "Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"));
	}

	void OnCrabExplodedBubble() {
		Messenger.Broadcast<Letter>("OnPowerUpRemovedLetter", _letterToRemove);
	}

	void OnCrabAnimationFinished() {
		_letterToRemove = null;
		gameManager.letterTapRecognizer.enabled = true;
	}
}
