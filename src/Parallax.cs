/*
 * Moves each child sprite against a VScroll's scroll amount, scaled by a factor fixed per sprite
 * at Start, so the layers drift at different speeds.
 */
using UnityEngine;
using System.Collections.Generic;

public class Parallax : MonoBehaviour {
	
	public VScroll scroll;
	private List<ParallaxLayer> _layers;
	public float minimumFactor = 0.2f;
	public float maximumFactor = 1.0f;

	// Use this for initialization
	void Start () {
		scroll.Scrolled += HandleScrolled;
		_layers = new List<ParallaxLayer>();
		foreach (SpriteRenderer renderer in GetComponentsInChildren<SpriteRenderer>()) {
			ParallaxLayer layer = new ParallaxLayer();
			layer.transform = renderer.transform;
			// A random factor between the minimum and maximum; for example, factor 0.5 moves a
			// sprite 1 unit for a 2-unit scroll.
			layer.factor = UnityEngine.Random.Range(minimumFactor, maximumFactor);
			_layers.Add(layer);
		}
	}

	private void OnDestroy() {
		scroll.Scrolled -= HandleScrolled;
	}
	
	private void HandleScrolled (float amount)
	{
		foreach (ParallaxLayer layer in _layers) {
			layer.transform.localPosition -= new Vector3(0, amount * layer.factor, 0);
		}
	}
}
