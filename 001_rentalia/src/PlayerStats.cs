using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The player's state: lives, currencies, level progress, stickers, avatars, power-ups and buffs.
/// It is kept in one SaveData, written to persistentDataPath by Save and read back at start.
/// Times are in seconds except the infinite lives end time, which is in milliseconds.
/// </summary>
public static class PlayerStats
{
	public const int DEFAULT_MAX_LIVES = 5;
	public const long DEFAULT_REFILL_SECONDS = 1800;

	[Serializable]
	public class SaveData
	{
		public long diamonds;
		public int coins;
		public int maxLives = DEFAULT_MAX_LIVES;
		public long refillSeconds = DEFAULT_REFILL_SECONDS;
		/// <summary>
		/// When all lives are back; each missing life is one refill period before it.
		/// </summary>
		public long livesEndTime;
		public long infiniteLivesEndTime;
		public bool unlockInfiniteLives;
		public int maxLevel;
		public Dictionary<int, int> stars = new Dictionary<int, int>();
		public Dictionary<int, int> scores = new Dictionary<int, int>();
		public List<int> stickers = new List<int>();
		public List<int> newStickers = new List<int>();
		public Dictionary<string, int> powerups = new Dictionary<string, int>();
		public JammerLevelData jammers = new JammerLevelData();
		public ActiveBuffData activeBuffs = new ActiveBuffData();
		public List<string> tutorialsSeen = new List<string>();
	}

	static System.Text.Json.JsonSerializerOptions jsonOptions = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };

	public static SaveData data = Load();

	static string SavePath
	{
		get { return Path.Combine(Application.persistentDataPath, "PlayerStats.json"); }
	}

	static SaveData Load()
	{
		return File.Exists(SavePath) ? System.Text.Json.JsonSerializer.Deserialize<SaveData>(File.ReadAllText(SavePath), jsonOptions) : new SaveData();
	}

	public static void Save()
	{
		File.WriteAllText(SavePath, System.Text.Json.JsonSerializer.Serialize(data, jsonOptions));
	}

	public static void reset(bool save)
	{
		data = new SaveData();
		if (save)
		{
			Save();
		}
	}

	public static long Now()
	{
		return com.rentalia.game.NewDay.NowTime().getLong() / 1000;
	}

	public static long Diamonds
	{
		get { return data.diamonds; }
		set { data.diamonds = value; }
	}

	public static int Coins
	{
		get { return data.coins; }
		set { data.coins = value; }
	}

	public static int Level
	{
		get { return LevelData.CurrentLevelCode.Level; }
	}

	#region Lives
	public static long LivesEndTime
	{
		get { return data.livesEndTime; }
	}

	public static int Lives
	{
		get
		{
			long missing = (data.livesEndTime - Now() + data.refillSeconds - 1) / data.refillSeconds;
			return (int)Math.Max(0, data.maxLives - Math.Max(0, missing));
		}
	}

	public static void SetEndTimeFromNow(long seconds)
	{
		data.livesEndTime = Now() + seconds;
	}

	/// <summary>
	/// Each life brings the refill end one period closer; lives never go above the maximum.
	/// </summary>
	public static void AddLives(int amount)
	{
		data.livesEndTime = Math.Max(Now(), data.livesEndTime - amount * data.refillSeconds);
	}

	public static void GainLife(int amount)
	{
		AddLives(amount);
	}

	/// <summary>
	/// Takes one life unless lives are infinite or none are left; the refill end moves one period
	/// later.
	/// </summary>
	public static void LoseLife(object source, bool save)
	{
		if (InfiniteLives || Lives == 0)
		{
			return;
		}
		data.livesEndTime = Math.Max(Now(), data.livesEndTime) + data.refillSeconds;
		if (save)
		{
			Save();
		}
	}

	/// <summary>
	/// Shows the lives, and while some are missing the time to the next one, e.g. "3 12:05".
	/// </summary>
	public static void SetLivesTimeLabel(UILabel label)
	{
		int lives = Lives;
		if (InfiniteLives || lives == data.maxLives)
		{
			label.text = InfiniteLives ? "INF" : lives.ToString();
			return;
		}
		long next = data.livesEndTime - Now() - (data.maxLives - lives - 1) * data.refillSeconds;
		label.text = string.Format("{0} {1}:{2:D2}", lives, next / 60, next % 60);
	}

	public static bool UnlockInfiniteLives
	{
		get { return data.unlockInfiniteLives; }
		set { data.unlockInfiniteLives = value; }
	}

	public static bool InfiniteLives
	{
		get { return data.unlockInfiniteLives || data.infiniteLivesEndTime == -1 || data.infiniteLivesEndTime > Now() * 1000; }
	}

	/// <summary>
	/// Adds the milliseconds to what is left of infinite lives (or starts them now); -1 is for good.
	/// </summary>
	public static void SetInfiniteLivesEndTime(long milliseconds)
	{
		data.infiniteLivesEndTime = (milliseconds == -1) ? -1 : Math.Max(data.infiniteLivesEndTime, Now() * 1000) + milliseconds;
	}
	#endregion

	public static void AdjustPowerupCount(string type, int amount)
	{
		int count;
		data.powerups.TryGetValue(type, out count);
		data.powerups[type] = count + amount;
	}

	#region Stickers
	public static bool HasSticker(int id)
	{
		return data.stickers.Contains(id);
	}

	/// <summary>
	/// An owned sticker is also marked new until the player has seen it.
	/// </summary>
	public static void AddSticker(int id)
	{
		if (!HasSticker(id))
		{
			data.stickers.Add(id);
		}
		AddNewSticker(id);
	}

	public static void AddNewSticker(int id)
	{
		if (!data.newStickers.Contains(id))
		{
			data.newStickers.Add(id);
		}
	}
	#endregion

	/// <summary>
	/// Unlocks what the level progress has earned and saves.
	/// </summary>
	public static void forceUpdateUnlocks()
	{
		JammerData.SyncUnlocks();
		Save();
	}
}
