/*
 * Counts hits on a breakable letter. Each Break advances the sprite and replays the particles, and
 * once the hit count reaches the sprite count the sprite is cleared and the object is destroyed
 * timeToDie seconds later.
 */
using UnityEngine;
using System;

[Serializable]
public class BreakableLetterData {
	public LetterType type;
	public GameObject prefab;
}

public class BreakableLetter : MonoBehaviour {

	public float timeToDie = 1;

	public ParticleSystem particles;
	public Sprite[] sprites;

	public SpriteRenderer spriteRenderer;

	private int _breakCount = 0;

	public bool Break () {
		bool letterBroken = false; 

		_breakCount++;

		// Turning the object off and on again restarts the particle effect.
		particles.gameObject.SetActive (false);
		particles.gameObject.SetActive (true);

		// With three sprites, the first two calls show sprites[1] and sprites[2], and the third
		// call returns true.
		if (_breakCount >= sprites.Length) {
			letterBroken = true;

			spriteRenderer.sprite = null;

			Invoke ("Die", timeToDie);
		} else {
			spriteRenderer.sprite = sprites [_breakCount];
		}

		return letterBroken;
	}

	public void Destroy() {
		// Sets the count so the following Break always takes the broken branch.
		_breakCount = sprites.Length;
		Break ();
	}

	private void Die() {
		Destroy(this.gameObject);
	}
}
