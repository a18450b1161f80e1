/// <summary>
/// Power-up kinds; the names are the store item types and the keys of the player's counts.
/// </summary>
public static class PowerupHelper
{
	public enum PowerupType
	{
		RANDOM,
		BOMB,
		CROSS,
		PAINT_BOMB
	}
}
