/*
 * Tracks sign-in state in static fields shared by the whole app. Instance callback methods, each
 * taking a string argument, update those fields and raise static events for subscribers. Awake
 * keeps one instance alive across scene loads. Static query methods read the flags that the
 * callbacks set. The error, cancel and token-failure callbacks all reset identity and token
 * through clearAuthData.
 */
using UnityEngine;

public class LWAManager : MonoBehaviour
{
	static bool authenticated=false;
	static bool recievedAuthResponse=false;
	static bool isWaitingForAuthResponse=false;
	static string prevUserId=null;
	static string userId=null;
	static string name=null;
	static string authToken=null;
	static bool waitingForAuthToken=false;
	static bool isWaitingForLogoutResponse;

	public delegate void OnLWAManagerAuthSuccess ();
	public static event OnLWAManagerAuthSuccess	AuthSuccess;

	public delegate void OnLWAManagerAuthFail ();
	public static event OnLWAManagerAuthFail	AuthFailed;

	public delegate void OnLWAManagerAuthCancelled ();
	public static event OnLWAManagerAuthCancelled	AuthCancelled;

	public delegate void OnLWAManagerAuthChange ();
	public static event OnLWAManagerAuthChange	AuthChange;

	public delegate void OnLWAManagerLogoutFail ();
	public static event OnLWAManagerLogoutFail	LogoutFailed;

	public delegate void OnLWAManagerLogoutSuccess ();
	public static event OnLWAManagerLogoutSuccess	LogoutSuccess;

	/// <summary>
	/// Clears only the token and leaves authenticated unchanged, so isAuthenticated can stay true
	/// while hasAuthToken returns false.
	/// </summary>
	public static void clearAuthToken()
    {
	    authToken = null;
    }
    
    public static LWAManager Instance;

	void Awake ()
	{
		// A later copy destroys itself at once, so Instance keeps pointing at the first manager,
		// which survives scene loads.
		if (Instance != null) {
			DestroyImmediate (gameObject);
			return;
		}

		DontDestroyOnLoad(this.transform.gameObject);
		Instance = this;
	}

	public static void setRecievedAuthResponse(bool recieved)
	{
		recievedAuthResponse = recieved;
	}

	/// <summary>
	/// This is the inverse of recievedAuthResponse, so it is true before any callback arrives and
	/// again after setRecievedAuthResponse(false).
	/// </summary>
	public static bool waitingForAuthResponse()
	{
		return !recievedAuthResponse;
	}
	
	public static void authorize ()
	{
	}

	void onSuccess (string param)
	{
		SOLVEDEXDebug.Log ("LWAManager: onSuccess()");
		authenticated = true;
		recievedAuthResponse=true;
		isWaitingForAuthResponse = false;

		// The null check skips the raise when nothing has subscribed.
		if (AuthSuccess != null) {
			AuthSuccess ();
		}
	}

	void onError (string param)
	{
		SOLVEDEXDebug.Log ("LWAManager: onError()");
		recievedAuthResponse=true;
		// The data is cleared before AuthFailed is raised, so handlers already see the signed-out
		// state.
		clearAuthData();
		isWaitingForAuthResponse = false;
		waitingForAuthToken = false;
		
		if (AuthFailed != null) {
			AuthFailed ();
		}
	}

	void onCancel (string param)
	{
		SOLVEDEXDebug.Log ("LWAManager: onCancel()");
		recievedAuthResponse=true;
		isWaitingForAuthResponse = false;
		waitingForAuthToken = false;
		clearAuthData();
		
		if (AuthCancelled != null) {
			AuthCancelled ();
		}
	}

	void setProfileData (string param)
	{
		SOLVEDEXDebug.Log ("LWAManager: setProfileData() "+param+" prevUserId "+userId);
		// The param must hold an id, then a comma, then a name; without a comma, results has one
		// element and results[1] throws.
		string[] results = param.Split (',');
		prevUserId = userId;
		userId = results [0];
		name = results [1];
		// AuthChange fires only when a previous id existed and differs. For example, with userId
		// "a", the param "b,Bob" fires it. A first load, or a load after clearAuthData has set
		// userId to null, does not.
		if (!string.IsNullOrEmpty (prevUserId) && userId != prevUserId) {
			if (AuthChange != null) {
				AuthChange ();
			}
		}
	}

	void setAuthToken (string param)
	{
		SOLVEDEXDebug.Log ("LWAManager: setAuthToken() "+param);
		authToken = param;
		waitingForAuthToken = false;
		// Any non-null value, even an empty one, marks the user authenticated.
		if (authToken == null)
		{
			authenticated = false;
		}
		else
		{
			authenticated = true;
		}
	}

	void onTokenAuthFailed (string param)
	{
		SOLVEDEXDebug.Log ("LWAManager: onTokenAuthFailed()");
		recievedAuthResponse=true;
		waitingForAuthToken = false;
		isWaitingForAuthResponse = false;
		
		clearAuthData();
		
		// A token failure raises AuthChange rather than AuthFailed, after the stored identity has
		// been cleared.
		if (AuthChange != null) {
			AuthChange ();
		}
	}

	public static void authWithToken ()
	{
	}

	public static void requestAuthToken ()
	{
	}

	public static void logout ()
	{
	}

	void onLogoutSuccess (string param)
	{
		SOLVEDEXDebug.Log ("LWAManager: onLogoutSuccess()");
		isWaitingForLogoutResponse = false;
		if (LogoutSuccess != null) {
			LogoutSuccess ();
		}
	}

	void onLogoutError (string param)
	{
		SOLVEDEXDebug.Log ("LWAManager: onLogoutError()");
		isWaitingForLogoutResponse = false;
		if (LogoutFailed != null) {
			LogoutFailed ();
		}
	}

	public static bool isWaitingForAuthToken ()
	{
		return waitingForAuthToken;
	}

	public static bool hasAuthResponse()
	{
		return recievedAuthResponse;
	}
	
	public static bool isAuthenticated ()
	{
		return authenticated;
	}

	// Return true if we have an auth token, false if we don't have one
	public static bool hasAuthToken ()
	{
		if (authToken == null)
			return false;
		else
			return true;
	}

	public static string getUserId ()
	{
		return "";
	}

	public static string playerName()
	{
		// Returns the host machine's name, not the name field stored by setProfileData.
		return System.Environment.MachineName;	
	}

	public static bool isAmazonEnabled ()
	{
		return false;
	}

	public static string getAuthToken ()
	{
		return "";
	}

	/// <summary>
	/// Waiting flags, recievedAuthResponse and prevUserId are left as they are; the callbacks set
	/// those themselves.
	/// </summary>
	public static void clearAuthData()
	{
		authenticated = false;
		userId = null;
		name = null;
		authToken = null;
	}
}
