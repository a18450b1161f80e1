/*
 * Delayed Google Play Games sign-in and pass-through queries of the local player.
 * delayAuthenticate is run as a coroutine: it waits the given seconds, then authenticates and
 * raises one event from the callback.
 */
using System;
using System.Collections;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Google Play Games sign-in for the auth flows; AuthSuccess or AuthFailed reports each authentication.
/// </summary>
public static class GPManager
{
	public static event Action AuthSuccess;
	public static event Action AuthFailed;

	public static bool GooglePlayEnabled()
	{
		return PlayGamesPlatform.Supported;
	}

	public static IEnumerator delayAuthenticate(float delay)
	{
		yield return new WaitForSeconds(delay);
		PlayGamesPlatform.Instance.Authenticate((bool success) =>
		{
			SOLVEDEXDebug.Log("GPManager: authenticated " + success);
			// The chosen event is copied to a local before the null check, so an event with no
			// handlers is skipped and the outcome is only logged.
			Action result = success ? AuthSuccess : AuthFailed;
			if (result != null)
			{
				result();
			}
		});
	}

	public static void signOut()
	{
		PlayGamesPlatform.Instance.SignOut();
	}

	public static bool isAuthenticated()
	{
		return PlayGamesPlatform.Instance.localUser.authenticated;
	}

	public static string playerId()
	{
		return PlayGamesPlatform.Instance.localUser.id;
	}

	public static string playerName()
	{
		return PlayGamesPlatform.Instance.localUser.userName;
	}
}
