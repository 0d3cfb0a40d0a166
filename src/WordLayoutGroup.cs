/*
 * Shows a list of best-word letters as a row of child views sized to the item height. Existing
 * children are reused, missing ones are made from the prefab and extra ones are destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

public class WordLayoutGroup : MonoBehaviour {
	public GameObject bestWordScoreViewPrefab;
	
	public void LayoutWord(List<BestWordLetter> letters) {
		float totalWidth = transform.parent.GetComponent<RectTransform>().rect.width;
		totalWidth = 500;
		float itemHeight = GetComponent<RectTransform>().rect.height;
		// The width used is 500. At an item height of 100, eight letters would need 800, so the
		// row is 500 wide and each view is scaled by 500 / 8 / 100 = 0.625.
		float width = Mathf.Min(itemHeight * letters.Count, totalWidth);
		
		GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
		
		float itemScale = 1f;
		if (itemHeight * letters.Count > totalWidth) {
			itemScale = totalWidth / letters.Count / itemHeight;
		}
		for (int i=0; i < Mathf.Max(letters.Count, transform.childCount); i++) {
			BestWordLetterView letterView = null;
			if (i < transform.childCount) {
				if (i >= letters.Count) {
					// Destroy takes effect after the frame, so childCount and the child indices
					// stay fixed for the rest of the loop.
					Destroy(transform.GetChild(i).gameObject);
				}
				else
					letterView = transform.GetChild(i).GetComponent<BestWordLetterView>();
			}
			else {
				letterView = Instantiate(bestWordScoreViewPrefab).GetComponent<BestWordLetterView>();
				letterView.transform.SetParent(transform);
			}
			
			if (letterView != null) {
				BestWordLetter letter = letters[i];
				letterView.UpdateLayout(letter);
				letterView.GetComponent<RectTransform>().localScale = Vector3.one * itemScale;
			}
		}
	}
}
