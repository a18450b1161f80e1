using UnityEngine;

/// <summary>
/// A set of sprites looked up by name.
/// </summary>
public class SpriteList : ScriptableObject
{
	public Sprite[] sprites;

	public Sprite GetSpriteByName(string name)
	{
		foreach (Sprite sprite in sprites)
		{
			if (sprite.name == name)
			{
				return sprite;
			}
		}
		return null;
	}
}
