/*
 * Two protected static methods with empty bodies; calling either does nothing.
 */
using UnityEngine;

public class BundleVersionBindings 
{
	protected static void GetVersionInfo()
	{
	}


	protected static void GetIdInfo()
	{
	}
}
