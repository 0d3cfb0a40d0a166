// Which look a rescue item has.
public enum RescueSprite
{
	SPRITE1, SPRITE2
}
