using System;
using System.Collections.Generic;

/// <summary>
/// One buff item: what it does (AbilityType) and how much (AbilityStrength).
/// </summary>
[Serializable]
public class BuffItemInfo
{
	public int Id;
	public string Graphic;
	public BuffItems.ABILITY_TYPE AbilityType;
	public float AbilityStrength;
	public string DescriptionText;
}

/// <summary>
/// The buffs the player has active, kept in PlayerStats' save.
/// </summary>
[Serializable]
public class ActiveBuffData
{
	public List<int> buffs = new List<int>();

	public void activateBuff(int id, bool save)
	{
		buffs.Add(id);
		if (save)
		{
			PlayerStats.Save();
		}
	}
}

public class BuffItemsAsset : SingletonScriptableObjectWithPath<BuffItemsAsset>
{
	public List<BuffItemInfo> items;
}

public static class BuffItems
{
	public enum ABILITY_TYPE
	{
		LIFE_TIMER,
		ADD_LIFE,
		EXTRA_MOVES
	}

	public static ActiveBuffData activeBuffData
	{
		get { return PlayerStats.data.activeBuffs; }
	}

	public static BuffItemInfo getBuffItemInfo(int id)
	{
		return BuffItemsAsset.Instance.items.Find(i => i.Id == id);
	}
}
