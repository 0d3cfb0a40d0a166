/*
 * Holds the editingLetters flag that grid letter buttons read to choose letters or covers.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridEditorController : MonoBehaviour
{
	public Transform grid;
	public bool editingLetters;

	void Start()
	{
	
	}
	
	public void SetGridContent(LevelData data)
	{				
	}
}
