using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Named sets of properties kept on the device, one file per key under the persistent data path.
/// </summary>
public static class SecureStorage
{
	private static string PathOf(string key)
	{
		return Path.Combine(Application.persistentDataPath, key + ".properties");
	}

	public static bool hasProperties(string key)
	{
		return File.Exists(PathOf(key));
	}

	public static void removeProperties(string key)
	{
		File.Delete(PathOf(key));
	}

	/// <summary>
	/// Empty when nothing is kept under the key.
	/// </summary>
	public static Dictionary<string, string> getProperties(string key)
	{
		Dictionary<string, string> properties = new Dictionary<string, string>();
		if (hasProperties(key))
		{
			foreach (string line in File.ReadAllLines(PathOf(key)))
			{
				int split = line.IndexOf('=');
				properties[line.Substring(0, split)] = line.Substring(split + 1);
			}
		}
		return properties;
	}

	public static void setProperties(string key, Dictionary<string, string> properties)
	{
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, string> pair in properties)
		{
			lines.Add(pair.Key + "=" + pair.Value);
		}
		File.WriteAllLines(PathOf(key), lines);
	}
}
