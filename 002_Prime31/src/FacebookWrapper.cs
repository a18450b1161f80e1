using UnityEngine;
using Prime31;

// Simple wrapper because I wanted to override some things and extend a little bit
public class FacebookWrapper: FacebookAndroid
{
	/// <summary>
	/// Runs once, before the first use of a static member declared in this class.
	/// </summary>
	static FacebookWrapper()
	{
		setSessionLoginBehavior( FacebookSessionLoginBehavior.SSO_WITH_FALLBACK );
	}
    
	/// <summary>
	/// Always false, and both composer overloads below do nothing.
	/// </summary>
	public static bool canUserUseFacebookComposer()
	{
		return false;
	}

    public static void enableFrictionlessRequests()
    {
    }

	public static void showFacebookComposer( string message )
    {
    }
	
	public static void showFacebookComposer( string message, string imagePath, string link )
	{
	}
}
