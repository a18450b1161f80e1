/*
 * Buffers metric events in memory until flush writes each one as a debug log line and empties the
 * buffer. LogEvent keeps the caller's dictionary itself, so later changes to it appear in the
 * output.
 */
using System.Collections.Generic;
using UnityEngine;

namespace metrics
{
	/// <summary>
	/// Keeps the logged events with their fields until flush writes them out.
	/// </summary>
	public static class UnityMetricsManager
	{
		private static List<KeyValuePair<string, Dictionary<string, string>>> events = new List<KeyValuePair<string, Dictionary<string, string>>>();

		public static void LogEvent(string eventName, Dictionary<string, string> fields)
		{
			events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, fields));
		}

		public static void flush()
		{
			foreach (KeyValuePair<string, Dictionary<string, string>> e in events)
			{
				List<string> fields = new List<string>();
				foreach (KeyValuePair<string, string> field in e.Value)
				{
					fields.Add(field.Key + "=" + field.Value);
				}
				// For event "buy" with fields item=7 and qty=2, this logs "metrics buy item=7
				// qty=2", with fields in the dictionary's enumeration order.
				Debug.Log("metrics " + e.Key + " " + string.Join(" ", fields.ToArray()));
			}
			events.Clear();
		}
	}
}
