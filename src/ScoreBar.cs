using UnityEngine;

// A score bar; width is its fill from 0 to 1, drawn as its x scale.
public class ScoreBar : MonoBehaviour
{
	public float width
	{
		get { return transform.localScale.x; }
		set { transform.localScale = new Vector3(value, transform.localScale.y, transform.localScale.z); }
	}
}
