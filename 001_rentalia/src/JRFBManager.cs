using System;

/// <summary>
/// The game's Facebook session, over the Facebook plug-in.
/// </summary>
public class JRFBManager
{
	private static JRFBManager instance;

	public static JRFBManager Instance
	{
		get { return instance ?? (instance = new JRFBManager()); }
	}

	public bool ValidSession()
	{
		return FacebookStub.isSessionValid();
	}

	/// <summary>
	/// onComplete gets whether a session is open afterwards; source names where the login started.
	/// </summary>
	public void Login(Action<object> onComplete, string source)
	{
		SOLVEDEXDebug.Log("JRFBManager: login from " + source);
		FacebookStub.loginWithReadPermissions(new string[] { "public_profile" });
		onComplete(FacebookStub.isSessionValid());
	}

	public void Logout()
	{
		FacebookStub.logout();
	}
}
