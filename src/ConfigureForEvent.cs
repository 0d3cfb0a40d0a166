/*
 * On start in the MapEvent scene, shows the title and subtitle, moves the button two units down
 * and dims the halo to 30% of its alpha; other scenes keep the prefab layout.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class ConfigureForEvent : MonoBehaviour {

	public TextMeshPro title;
	public TextMeshPro subTitle;
	public GameObject button;
	public SpriteRenderer halo;
	// Use this for initialization
	void Start () 
	{
		if (SceneManager.GetActiveScene().name == "MapEvent")
		{
			title.gameObject.SetActive (true);
			subTitle.gameObject.SetActive (true);

			button.transform.position += new Vector3(0f, -2f, 0f);

			halo.color = new Color(halo.color.r, halo.color.g, halo.color.b, halo.color.a * 0.3f);

		}
	}

	/// <summary>
	/// Only sets the text; the subtitle is visible only if Start enabled it.
	/// </summary>
	public void RenameDescription(string _subTitle) {
		subTitle.text = _subTitle;
	}
}
