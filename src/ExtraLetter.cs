/*
 * A tile for one extra letter that shows how many of that letter the player holds. Setting letter
 * updates the label and calls Refresh, which reads the count from PowerUpsManager.
 */
using TMPro;
using UnityEngine;

public class ExtraLetter : MonoBehaviour
{
	public GameObject bubble;
	public GameObject more;

	private TextMeshPro _text;
	private TextMeshPro _amountText;
	private GameObject _plus;

	void Awake()
	{
		_text = GetComponentInChildren<TextMeshPro>();
		_amountText = more.GetComponentInChildren<TextMeshPro>();
		// The second SpriteRenderer under more, at index 1, is taken as the plus sign.
		_plus = more.GetComponentsInChildren<SpriteRenderer>()[1].gameObject;
	}


	public string letter
	{
		get { return _text.text; }
		set
		{
			_text.text = value;
			Refresh();
		}
	}



	public void Refresh()
	{
		int amount = Singleton<PowerUpsManager>.Instance.ExtraLetterAvailable(letter);
		
		bubble.SetActive(amount > 0);
		
		// With none left, the plus shows and the letter dims to half alpha. With some left, the
		// count shows and the plus turns transparent.
		_plus.GetComponent<SpriteRenderer>().color = amount <= 0 ? Color.white : new Color(0, 0, 0, 0);
		_amountText.text = amount > 0 ? amount.ToString() : string.Empty;
		_text.color = amount <= 0 ? new Color(1, 1, 1, 0.5f) : Color.white;
	}
}
