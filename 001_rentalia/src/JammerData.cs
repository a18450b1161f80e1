using System;
using System.Collections.Generic;

/// <summary>
/// The player's unlocked jammers (the avatars), kept in PlayerStats' save.
/// </summary>
[Serializable]
public class JammerLevelData
{
	public List<int> unlocked = new List<int>();

	public void save()
	{
		PlayerStats.Save();
	}
}

public class JammerAsset : SingletonScriptableObjectWithPath<JammerAsset>
{
	public List<JammerData.JammerIndividualData> jammers;
}

/// <summary>
/// The jammers from the data asset and which of them the player has unlocked. A jammer with an
/// unlock level comes with reaching that level; the others only as rewards.
/// </summary>
public static class JammerData
{
	[Serializable]
	public class JammerIndividualData
	{
		public int id_;
		public string name;
		public int unlockLevel;

		public string getName()
		{
			return name;
		}
	}

	public static JammerLevelData jammerLevelData
	{
		get { return PlayerStats.data.jammers; }
	}

	public static IEnumerable<JammerIndividualData> GetJammers()
	{
		return JammerAsset.Instance.jammers;
	}

	public static JammerIndividualData GetJammerFromID(int id)
	{
		return JammerAsset.Instance.jammers.Find(j => j.id_ == id);
	}

	/// <summary>
	/// With sync, the level unlocks are brought up to date and saved at once.
	/// </summary>
	public static void UnlockJammer(int id, bool sync)
	{
		if (!jammerLevelData.unlocked.Contains(id))
		{
			jammerLevelData.unlocked.Add(id);
		}
		if (sync)
		{
			SyncUnlocks();
			jammerLevelData.save();
		}
	}

	public static void SyncUnlocks()
	{
		foreach (JammerIndividualData jammer in GetJammers())
		{
			if (jammer.unlockLevel > 0 && jammer.unlockLevel <= PlayerStats.Level && !jammerLevelData.unlocked.Contains(jammer.id_))
			{
				jammerLevelData.unlocked.Add(jammer.id_);
			}
		}
	}
}
