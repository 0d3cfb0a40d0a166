/*
 * Plain data holder for one purchasable item's ID, gold amount and prices.
 */
using UnityEngine;

public class InApp
{
	public string id;
	public int gold;
	public string formattedPrice;
	public string price;
	public string currency;

	public InApp()
	{}
}
