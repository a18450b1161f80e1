/*
 * Wraps an ArrayList of decoded JSON values with typed getters and adders that work by index.
 * Nested objects and arrays are read back as new wrappers around the stored Hashtable or
 * ArrayList. Adding a wrapper stores its inner collection, so the list keeps plain collections
 * that JsonSerializer.Encode can write.
 */
using System;
using System.Collections;
using System.Globalization;
using HTTP;

namespace com.rentalia.common
{
	public class JsonArray
	{
		public ArrayList obj;

		public JsonArray (ArrayList a)
		{
			obj = a;
		}
		
		public string getString(int index)
		{
			return (string)obj[index];
		}
		
		public JsonNumber getJsonNumber(int index)
		{
			return new JsonNumber(obj[index]);
		}
		
		public int getInt(int index)
		{
			return Convert.ToInt32(obj[index], CultureInfo.InvariantCulture);
		}
		
		public long getLong(int index)
		{
			// This is an unboxing cast, so it throws unless the element is a boxed long; getInt
			// and JsonNumber convert any numeric type instead.
			return (long)obj[index];
		}
		
		public bool getBoolean(int index)
		{
			return (bool)obj[index];
		}
		
		public JsonObject getJsonObject(int index)
		{
			return new JsonObject((Hashtable)obj[index]);
		}

		public JsonArray getJsonArray(int index)
		{
			return new JsonArray((ArrayList)obj[index]);
		}

		public void add(string value)
		{
			obj.Add(value);
		}

		public void add(int value)
		{
			obj.Add(value);
		}

		public void add(long value)
		{
			obj.Add(value);
		}

		public void add(bool value)
		{
			obj.Add(value);
		}

		public void add(JsonObject value)
		{
			obj.Add(value.obj);
		}

		public void add(JsonArray value)
		{
			obj.Add(value.obj);
		}

		public int size()
		{
			// A wrapper built over null reports size 0 instead of throwing.
			if(obj == null) return 0;
			return obj.Count;
		}

		public string toString()
		{
			return JsonSerializer.Encode(obj);
		}

        public void sort(int column) 
        {
            // Every element must be an IList, and rows are ordered by their entry at column:
            // [[3,"b"],[1,"a"]] sorted on 0 becomes [[1,"a"],[3,"b"]].
            obj.Sort(System.Collections.Generic.Comparer<object>.Create((a, b) => Comparer.Default.Compare(((IList)a)[column], ((IList)b)[column])));
	    }
	 
	    public void remove(int index) 
        {
		    obj.RemoveAt(index);
	    }
    }
}
