/*
 * A popover that sets its message text before showing itself.
 */
using UnityEngine;

public class ErrorPopover : Popover
{
	public TMPro.TextMeshPro text;

	public void Show(string message)
	{
		text.text = message;
		Show();
	}
}
