using System;

// The gold-pack store.
public class GoldStorePopover : Popover
{
	public void Show(string origin, Action onPurchased)
	{
	}
}
