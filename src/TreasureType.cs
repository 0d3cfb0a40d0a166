// What a treasure content gives.
public enum TreasureType
{
	GOLD, UNLOCK_POWERUP_1, UNLOCK_POWERUP_2, UNLOCK_POWERUP_3, RANK_UP
}
