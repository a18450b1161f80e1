using System;
using System.Collections.Generic;

public class Sticker
{
	[Serializable]
	public class StickerData
	{
		public int staticDataId;
	}
}

[Serializable]
public class StickerPage
{
	public Sticker.StickerData[] stickers;
}

[Serializable]
public class AllStickerPages
{
	public List<StickerPage> stickerPages;
}

/// <summary>
/// The game's shared data asset: the sticker album's pages.
/// </summary>
public class AllData : SingletonScriptableObjectWithPath<AllData>
{
	public AllStickerPages StickerPages;
}
