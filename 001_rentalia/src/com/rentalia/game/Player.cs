namespace com.rentalia.game
{
	/// <summary>
	/// The player that rewards and commands apply to; everything it changes is PlayerStats' state.
	/// </summary>
	public class Player
	{
		public void adjustPowerupCount(string type, int amount)
		{
			PlayerStats.AdjustPowerupCount(type, amount);
		}

		public void addAvatar(int id)
		{
			JammerData.UnlockJammer(id, true);
		}

		public void addSticker(int id)
		{
			PlayerStats.AddSticker(id);
		}

		public void addDiamonds(long amount)
		{
			PlayerStats.Diamonds += amount;
		}

		public void addCoins(long amount)
		{
			PlayerStats.Coins += (int)amount;
		}

		public void refillLives()
		{
			PlayerStats.SetEndTimeFromNow(0);
		}

		/// <summary>
		/// Sets how many lives the player has above the default maximum.
		/// </summary>
		public void setMaxLives(int extraLives)
		{
			PlayerStats.data.maxLives = PlayerStats.DEFAULT_MAX_LIVES + extraLives;
		}

		/// <summary>
		/// Each level of faster refill divides the refill time: 1 halves it, 2 makes it a third.
		/// </summary>
		public void purchaseFasterRefill(int level)
		{
			PlayerStats.data.refillSeconds = PlayerStats.DEFAULT_REFILL_SECONDS / (level + 1);
		}
	}
}
