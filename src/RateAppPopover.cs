// The popup asking to rate the app.
public class RateAppPopover : Popover
{
}
