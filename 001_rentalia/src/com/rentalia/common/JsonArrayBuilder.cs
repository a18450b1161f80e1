/*
 * Declares a fluent builder for a JSON array; each add takes a value and returns a builder, so
 * calls can be chained before build produces the JsonArray.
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
	public interface JsonArrayBuilder
	{
	    JsonArrayBuilder add(string value);
	    JsonArrayBuilder add(int value);
	    JsonArrayBuilder add(long value);
	    JsonArrayBuilder add(bool value);
	    JsonArrayBuilder add(JsonObjectBuilder value);
	    JsonArrayBuilder add(JsonArrayBuilder value);
	    JsonArrayBuilder add(JsonObject value);
	    JsonArrayBuilder add(JsonArray value);
	    JsonArray build();
	}
}
