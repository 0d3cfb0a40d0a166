// What the friends list popover is for.
public enum FacebookRequestsPopoverType
{
	INVITE, LIVES, ASK_FOR_LIVES
}
