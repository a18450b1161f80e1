using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Asks Android for a runtime permission, prompting the user when it is not granted yet.
/// </summary>
public static class SOLVEDEXPermissionHandler
{
	public enum Permission
	{
		WRITE_EXTERNAL_STORAGE
	}

	/// <summary>
	/// Calls granted or denied (either may be null) once the answer is known.
	/// </summary>
	public static IEnumerator promptPermission(Permission permission, Action granted, Action denied)
	{
		string name = "android.permission." + permission;
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass context = new AndroidJavaClass("android.support.v4.content.ContextCompat");
		if (context.CallStatic<int>("checkSelfPermission", activity, name) != 0)
		{
			new AndroidJavaClass("android.support.v4.app.ActivityCompat").CallStatic("requestPermissions", activity, new string[] { name }, 0);
			// The user answers the system prompt before the app resumes.
			yield return null;
		}
		Action answer = context.CallStatic<int>("checkSelfPermission", activity, name) == 0 ? granted : denied;
		if (answer != null)
		{
			answer();
		}
	}
}
