// The level-lost popup.
public class LevelFailedPopover : Popover
{
}
