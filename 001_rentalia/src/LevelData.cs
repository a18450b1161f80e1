using System;
using UnityEngine;

/// <summary>
/// One level of the map: its place in the level list, its number, the branch it sits on ("" for
/// the main path) and the hex code that names it.
/// </summary>
[Serializable]
public class LevelCode
{
	public int Index;
	public int Level;
	public string Branch;
	public string Hex;

	/// <summary>
	/// The level's number with its branch, after the prefix, e.g. "12b".
	/// </summary>
	public string BranchLabel(string prefix)
	{
		return prefix + Level + Branch;
	}
}

public class LevelDataAsset : SingletonScriptableObjectWithPath<LevelDataAsset>
{
	public LevelCode[] levelCodes;
}

/// <summary>
/// The level list and the player's progress on it (kept in PlayerStats' save).
/// </summary>
public static class LevelData
{
	public static LevelDataAsset Asset
	{
		get { return LevelDataAsset.Instance; }
	}

	/// <summary>
	/// Index of the furthest level the player may play.
	/// </summary>
	public static int MaxLevel
	{
		get { return PlayerStats.data.maxLevel; }
		set { PlayerStats.data.maxLevel = value; }
	}

	public static LevelCode CurrentLevelCode
	{
		get { return Asset.levelCodes[Mathf.Clamp(MaxLevel, 0, Asset.levelCodes.Length - 1)]; }
	}

	public static LevelCode currentLevelCode
	{
		get { return CurrentLevelCode; }
	}

	public static int GetStars(LevelCode levelCode)
	{
		int stars;
		PlayerStats.data.stars.TryGetValue(levelCode.Index, out stars);
		return stars;
	}

	public static void SetInfoForLevelCode(LevelCode levelCode, int stars, int score, bool save)
	{
		PlayerStats.data.stars[levelCode.Index] = stars;
		PlayerStats.data.scores[levelCode.Index] = score;
		if (save)
		{
			PlayerStats.Save();
		}
	}
}
