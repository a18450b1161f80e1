/*
 * Static session calls that do no real work: the three login methods set one shared flag and
 * logout clears it, isSessionValid reports that flag, the getters return an empty string or a
 * fresh empty list, and the dialog, setting and request methods ignore their arguments.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Prime31;

public class FacebookStub
{
    /// <summary>
    /// Starts false, so isSessionValid returns false until any login call runs.
    /// </summary>
    static bool connected;
    public static void init(bool printKeyHash=true){}
    public static string getAppLaunchUrl(){return string.Empty;}
	public static void setSessionLoginBehavior( FacebookSessionLoginBehavior loginBehavior ){}
	public static void setDefaultAudience( FacebookSessionDefaultAudience defaultAudience ){}

	public static bool isSessionValid() { return connected;}
	public static string getAccessToken() {return string.Empty;}
    public static List<object> getSessionPermissions(){return new List<object>();}
	public static void login() {connected=true;}
	public static void loginWithReadPermissions( string[] permissions ) { connected=true;}
	public static void loginWithPublishPermissions( string[] permissions ) {connected=true;}
	public static void logout(){connected=false;}
    public static void showFacebookShareDialog(Dictionary<string,object> parameters){}
	public static void showAppInviteDialog( string appLinkUrl, string previewImageUrl = null ){}
	public static void showGameRequestDialog( FacebookGameRequestContent content ){}
	public static void graphRequest( string graphPath, string httpMethod, Hashtable keyValueHash ){}
}
