/*
 * Declares a collector of metric fields; overloaded add methods attach a named number, string,
 * flag or JSON value, and setPlayerLevelAfter sets a player level apart from those fields.
 */
using System;
using System.Runtime.CompilerServices;
using com.rentalia;
using com.rentalia.common;
using UnityEngine;
using Object = System.Object;
using String = System.String;
namespace com.rentalia.shared.command
{
	public interface MetricsData
	{
	    void add(string field, int number);
	    void add(string field, long number);
	    void add(string field, float number);
	    void add(string field, double number);
	    void add(string field, string value);
	    void add(string field, bool value);
	    void add(string field, JsonObject json);
	    void add(string field, JsonArray json);
	    void setPlayerLevelAfter(int playerLevelAfter);
	}
}
