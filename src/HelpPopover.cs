/*
 * Help popover that shows one page at a time with a matching indicator and wraps around in both
 * directions.
 */
using UnityEngine;

public class HelpPopover : Popover
{
	public GameObject[] pages;
	public GameObject[] indicators;
	
	private int _currentIndex;
	
	public override void Start ()
	{
		base.Start ();
		
		ShowPage(0);
		_currentIndex =  0;
	}
	public void ShowPage(int pageNumber)
	{
		// Each index of pages also indexes indicators, so indicators needs at least as many
		// entries as pages.
		for (int i=0; i < pages.Length; ++i) 
		{
			pages[i].SetActive(i==pageNumber);
			indicators[i].SetActive (i==pageNumber);
		}
		
		_currentIndex = pageNumber;
	}
	public void Next()
	{
		// Wraps forward: from the last page of three (index 2), Next goes to index 0.
		int index = (_currentIndex+1) % pages.Length;
		ShowPage (index);
	}
	public void Prev()
	{
		int index = _currentIndex -1 < 0 ? pages.Length-1 : _currentIndex-1;
		ShowPage (index);
	}
}
