/*
 * Lists the possible login response choices; members take implicit values from 0, so NONE is 0 and
 * is the enum's default.
 */
using System;
using System.Runtime.CompilerServices;
using com.rentalia;
using com.rentalia.common;
using UnityEngine;
using Object = System.Object;
using String = System.String;
namespace com.rentalia.auth
{
	public enum UserLoginResponse
	{
	    NONE,
	    CREATE_NEW,
	    BIND,
	    CONTINUE_ANON,
	    CONTINUE_GC,
	    CONTINUE_GP,
	    CONTINUE_AMAZON
	}
}
