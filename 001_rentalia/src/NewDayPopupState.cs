/*
 * Drives the new-day popup. When the menu appears, it first sends any queued server commands, then
 * runs the new-day request. On success it checks for a level-download component before moving to a
 * level or the game map. Each server step subscribes a one-shot handler to CommandRequestComplete
 * and removes it when the handler runs. Failures and forced updates switch to named states, and
 * UpdateClient, Retry, Cancel and RetryDLC lead out of them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.rentalia.game;

public class NewDayPopupState : MenuState
{
	public delegate void OnSuccess();
	/// <summary>
	/// Static so the popup script can fire it from OnTransOut without a state reference; Cancel
	/// clears it.
	/// </summary>
	public static OnSuccess onSuccess;

	public NewDayPopupState()
	{

	}

	public override void Init() 
	{	
		PushMenu("NewDayPopup");
	}

	public void MenuIn()
	{
		// Removing both handlers first keeps a repeated MenuIn from stacking duplicate
		// subscriptions.
		GameServerState.Instance.CommandRequestComplete -= RequestResponse;
		GameServerState.Instance.CommandRequestComplete -= NewDayComplete;

		if (GameServerState.Instance.hasUnprocessedCommands())
		{
			GameServerState.Instance.CommandRequestComplete += RequestResponse;
			GameServerState.Instance.processUnprocessedCommands();
		}
		else
		{
			HandleNewDay();
		}
	}

	public static void Success()
	{
		if (onSuccess != null)
		{
			onSuccess();
		}
	}

	private void RequestResponse(GameServerState.CommandRequestEventArgs args)
	{
		GameServerState.Instance.CommandRequestComplete -= RequestResponse;
		
		if (args.success)
		{
			if (!GameServerState.Instance.forceUpdate)
			{
				HandleNewDay();
			}
			else
			{
				ChangeState("Update Client");
			}
		}
		else
		{
			ChangeState("NewDay Failed");	
		}
	}

	private void HandleNewDay()
	{
		GameServerState.Instance.CommandRequestComplete += NewDayComplete;
		NewDay.Instance.HandleNewDay();
	}

	private IEnumerator WaitForDLCToStart()
	{
		DownloadLevels downloadLevels = GameObject.FindObjectOfType(typeof(DownloadLevels)) as DownloadLevels;

		// If no download component exists yet, waits a single frame and searches once more, with
		// no further retries.
		if (downloadLevels == null)
		{
			yield return null;
			downloadLevels = GameObject.FindObjectOfType(typeof(DownloadLevels)) as DownloadLevels;
		}

		if (downloadLevels != null)
		{
			ChangeState("Downloading");
		}
		else if (ClientData.DlcRequired())
		{
			ChangeState("NewDay Failed");
		}
		else
		{
			// Jumps straight into the first level only when it has no stars and the player has
			// infinite lives or at least one life; otherwise opens the map.
			if (LevelData.currentLevelCode.Level == 1 &&
				LevelData.GetStars(LevelData.currentLevelCode) == 0 &&
				(PlayerStats.InfiniteLives || PlayerStats.Lives > 0))
			{
				CurrentMenuScript.StartTransOut("Level:" + LevelData.currentLevelCode.Hex);
			}
			else
			{
				CurrentMenuScript.StartTransOut("Scene:GameMap");
			}
		}
	}

	private void NewDayComplete(GameServerState.CommandRequestEventArgs args)
	{
		GameServerState.Instance.CommandRequestComplete -= NewDayComplete;

		if (args.success)
		{
			if (!GameServerState.Instance.forceUpdate)
			{
				// The DLC check needs a one-frame wait, so it runs as a coroutine hosted by
				// UIManager.
				UIManager.Instance.StartCoroutine(WaitForDLCToStart());
			}
			else
			{
				ChangeState("Update Client");
			}
		}
		else
		{
			metrics.UnityMetricsManager.LogEvent("game_request_init_failed", new Dictionary<string, string>() {{ "login_hash", com.rentalia.auth.AuthManager.Instance.getLoginHash() }});
			ChangeState("NewDay Failed");	
		}
	}

	public void UpdateClient()
	{
		Application.OpenURL(GameServerState.Instance.updateClientURL);
		ChangeState("Update Client");
	}

	public void Retry()
	{
		ChangeState("NewDay");
	}

	public void Cancel()
	{
		com.rentalia.auth.AuthManager.Instance.clearAuthSession();
		// With the callback cleared, a later transition out after cancelling notifies no one.
		onSuccess = null;

		Close();
	}

	public void RetryDLC()
	{
		DownloadLevels downloadLevels = GameObject.FindObjectOfType(typeof(DownloadLevels)) as DownloadLevels;
		if (downloadLevels == null)
		{
			// Creates the download component from its prefab if none exists, then enters the
			// Downloading state.
			downloadLevels = (GameObject.Instantiate(Resources.Load("Prefabs/Startup/Download Levels")) as GameObject).GetComponent<DownloadLevels>();
		}

		ChangeState("Downloading");
	}
}
