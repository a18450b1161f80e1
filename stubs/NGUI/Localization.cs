// Stands in for NGUI's Localization: English text by key from Resources/Localization.txt ("KEY,English" lines).
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string> texts;

	/// <summary>The key itself when it has no text.</summary>
	public static string Get(string key)
	{
		if (texts == null)
		{
			texts = new Dictionary<string, string>();
			foreach (string line in Resources.Load<TextAsset>("Localization").text.Split('\n'))
			{
				int comma = line.IndexOf(',');
				if (comma > 0)
				{
					texts[line.Substring(0, comma)] = line.Substring(comma + 1).TrimEnd('\r');
				}
			}
		}
		string text;
		return texts.TryGetValue(key, out text) ? text : key;
	}
}
