/*
 * Declares a fluent builder for a JSON object; each add pairs a name with a value and returns a
 * builder for chaining until build yields the JsonObject.
 */
using System;
using System.Runtime.CompilerServices;
using com.rentalia;
using com.rentalia.common;
using UnityEngine;
using Object = System.Object;
using String = System.String;
namespace com.rentalia.common
{
	public interface JsonObjectBuilder
	{
	    JsonObjectBuilder add(string name, string value);

	    JsonObjectBuilder add(string name, int value);

	    JsonObjectBuilder add(string name, long value);

	    JsonObjectBuilder add(string name, bool value);

	    /// <summary>
	    /// Both unfinished builders and finished JsonObject or JsonArray values can be added, so
	    /// objects can nest to any depth.
	    /// </summary>
	    JsonObjectBuilder add(string name, JsonObjectBuilder value);

	    JsonObjectBuilder add(string name, JsonArrayBuilder value);

	    JsonObjectBuilder add(string name, JsonObject value);

	    JsonObjectBuilder add(string name, JsonArray value);
	    JsonObject build();
	}
}
