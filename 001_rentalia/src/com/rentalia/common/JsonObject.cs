/*
 * Wraps a Hashtable of decoded JSON members with typed getters and put overloads keyed by name.
 * Nested wrappers share the stored Hashtable or ArrayList, and put stores a wrapper's inner
 * collection, so toString can hand the whole tree to JsonSerializer.Encode.
 */
using System.Collections;
using HTTP;

namespace com.rentalia.common
{
	public class JsonObject
	{
		public Hashtable obj = null;

		public JsonObject (Hashtable h = null)
		{
            if(h == null) h = new Hashtable();
			obj = h;
		}
		
		public string getString(string key)
		{
			// Convert.ToString turns a missing key into an empty string rather than null.
			return System.Convert.ToString(obj[key]);
		}
		
		public JsonNumber getJsonNumber(string key)
		{
			return new JsonNumber(obj[key]);
		}
		
		public int getInt(string key)
		{
			return System.Convert.ToInt32(obj[key], System.Globalization.CultureInfo.InvariantCulture);
		}
		
		public long getLong(string key)
		{
			// This is an unboxing cast, so it throws for a missing key or for any value that is
			// not a boxed long.
			return (long)obj[key];
		}
		
		public bool getBoolean(string key)
		{
			return System.Convert.ToBoolean(obj[key]);
		}
		
		public JsonObject getJsonObject(string key)
		{
			return new JsonObject((Hashtable)obj[key]);
		}

		public JsonArray getJsonArray(string key)
		{
			return new JsonArray((ArrayList)obj[key]);
		}

		public void put(string key, string value)
		{
			// Hashtable.Add throws ArgumentException if the key already exists, so remove the key
			// first to overwrite it.
			obj.Add(key, value);
		}

		public void put(string key, int value)
		{
			obj.Add(key, value);
		}

		public void put(string key, long value)
		{
			obj.Add(key, value);
		}

		public void put(string key, bool value)
		{
			obj.Add(key, value);
		}

		public void put(string key, JsonObject value)
		{
			obj.Add(key, value.obj);
		}

		public void put(string key, JsonArray value)
		{
			obj.Add(key, value.obj);
		}
		
		public bool containsKey(string key)
		{
			return obj.ContainsKey(key);
		}
		
		public void remove(string key)
		{
			obj.Remove(key);
		}
		
		public string toString()
		{
			return JsonSerializer.Encode(obj);
		}
        /// <summary>
        /// Marked as an error, so any direct call to ToString on a JsonObject fails to compile;
        /// callers use toString.
        /// </summary>
        [System.Obsolete("this can't be called cause of cross language stuff", true)]
        public override string ToString()
        {
            return toString();
        }
	}
}
