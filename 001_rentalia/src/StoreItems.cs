using System;
using System.Collections.Generic;

/// <summary>
/// One item of the store. Type says what it grants (see StoreRewardItem); a BUNDLE_PACK's Bundle
/// is a JSON object of store item ids to amounts. Title and Description are localization keys.
/// </summary>
[Serializable]
public class StoreItemInfo
{
	public int Id;
	public string Name;
	public string Type;
	public int Amount;
	public string Image;
	public string Title;
	public string Description;
	public string Bundle;
}

public class StoreItemsAsset : SingletonScriptableObjectWithPath<StoreItemsAsset>
{
	public List<StoreItemInfo> items;
}

/// <summary>
/// Looks up store items in the data asset; an unknown id or name gives null.
/// </summary>
public static class StoreItems
{
	public static StoreItemInfo getStoreItemInfo(int id)
	{
		return StoreItemsAsset.Instance.items.Find(i => i.Id == id);
	}

	public static StoreItemInfo getStoreItemInfoByName(string name)
	{
		return StoreItemsAsset.Instance.items.Find(i => i.Name == name);
	}
}
