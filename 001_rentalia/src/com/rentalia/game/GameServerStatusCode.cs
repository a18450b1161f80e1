/*
 * Names a game server's status as UNKNOWN, GOOD, WARNING or ERROR, with implicit values 0 to 3.
 */
using System;
using System.Runtime.CompilerServices;
using com.rentalia;
using com.rentalia.common;
using UnityEngine;
using Object = System.Object;
using String = System.String;
namespace com.rentalia.game
{
	public enum GameServerStatusCode
	{
	    UNKNOWN,
	    GOOD,
	    WARNING,
	    ERROR
	}
}
