/*
 * Drives the title screen: it shows a spinner and re-authenticates until login succeeds or offline
 * play is allowed, then reveals the play and Facebook buttons. OnEnable picks the spinner or the
 * play button from the current auth status and starts the title music. Update keeps retrying
 * authentication every frame and turns the Escape key into a quit popup. EnableSpinner subscribes
 * to AuthManager login events, whose handlers lead into PostLogin, and OnDestroy unsubscribes
 * them. Play asks for storage permission; continuePlayLogic then starts a new day, shows a DLC
 * error or loads the map, and logs a metrics event.
 */
using System.Collections.Generic;
using UnityEngine;
using socialmanager;
using com.rentalia.auth;
using com.rentalia.game;
using metrics;

public class MainMenu : MonoBehaviour 
{
	public SocialCenter socialCenter;
	public GameObject btnPlay;
    public GameObject facebookButton;
	public GameObject spinner;
	public string menuMusicName;

    /// <summary>
    /// Set once play logic runs, which turns PostLogin into a no-op; EnableSpinner clears it again.
    /// </summary>
    private bool playPressed = false;
    /// <summary>
    /// Set from LoginFailed's allowOffline; while true, Update stops forcing the spinner back on.
    /// </summary>
    private bool continueOffline;

	void OnEnable()
	{
		SOLVEDEXDebug.Log("==============Main Menu Enabled===================");
        btnPlay.SetActive(true);

		if (!AuthManager.Instance.isAuthenticated())
		{
			SOLVEDEXDebug.Log("==============Main Menu Enabled - not isAuthenticated===================");
			EnableSpinner();
		}
		else
		{
			SOLVEDEXDebug.Log("==============Main Menu Enabled - isAuthenticated===================");
			EnablePlayBtn();
		}

		Music.Instance.GetMusic("music_title", MusicLoaded);
	}

	void Update()
	{
		// Escape opens the quit popup only while UIManager reports CanTouchThrough; confirming
		// quits the application.
		if (UIManager.Instance.CanTouchThrough && Input.GetKeyDown(KeyCode.Escape))
		{
			ConfirmPopup popup = UIManager.Instance.CreatePopup("ConfirmPopup").GetComponent<ConfirmPopup>();
			popup.Init("QUIT_CONFIRMATION", string.Empty);
			popup.PopupConfirmed += () =>
			{
				onConfirmQuit(true);
			};
		}

		// Try to restore auth session if needed
		if (AuthManager.Instance.hasSaveData() &&
			!AuthManager.Instance.isWaitingForDefaultLoginAuthResponse() &&
			!AuthManager.Instance.isAuthenticated() &&
			AuthManager.Instance.isWaitingForUserLoginInput())
		{
			// Saved credentials, no pending default login and a manager waiting for user input
			// bring up the login prompt; this check repeats every frame.
			AuthManager.Instance.showLoginPrompt();
		}
		else if (!AuthManager.Instance.isAuthenticated() && !spinner.activeSelf && !continueOffline)
		{
			// An unauthenticated menu with no visible spinner restarts the spinner and
			// reauthentication, unless offline play was granted.
			EnableSpinner();
		}
	}

    public void onConfirmQuit(bool result)
    {
        if (result)
            Application.Quit();
    }

	private void OnLoginSuccessful()
	{
		SOLVEDEXDebug.Log("Main Menu: Login Success");
		PostLogin();
	}

	private void OnLoginFailed(string reason, bool allowOffline)
	{
		string currentAccountId = AuthManager.Instance.getCurrentUserId();
		SOLVEDEXDebug.Log("current account id: " + currentAccountId);
		continueOffline = allowOffline;

		// An offline-capable failure continues as if logged in; otherwise the error message's
		// close callback restarts the spinner, which re-subscribes and reauthenticates.
		if(continueOffline)
        {
			PostLogin();
		}
		else
		{
			AuthManager.Instance.showErrorMessage(Localization.Get(reason), EnableSpinner);
		}
    }

	private void PostLogin()
	{
		// Once play has started, later login results leave the buttons alone.
		if(playPressed) return;

		spinner.SetActive(false);
		btnPlay.SetActive(true);

		// A pending new day hides play again and runs Play when the scene transition completes.
		if (GameServerState.Instance.requestNewDay)
		{
            btnPlay.SetActive(false);
			SceneTransition.Instance.SetOnTransitionComplete(Play);
		}

		SetFBButtons();

		// activeInHierarchy is checked, so only buttons actually shown get the fade-in.
		if (btnPlay.activeInHierarchy)
		{
			btnPlay.GetComponent<TweenAlpha>().PlayForward();
		}
		if (facebookButton.activeInHierarchy)
		{
			facebookButton.GetComponent<TweenAlpha>().PlayForward();
		}
	}

	private void MusicLoaded(Music.MusicSource source)
	{
		if (Music.Instance.musicSourceFocus != null)
        {
			Music.Instance.musicSourceFocus.removeFlag = true;
		}
		source.Play(true);
		source.removeFlag = true;
		Music.Instance.Focus(source, 2.0f, 2.0f, true);
	}

	public void Play()
	{
		// continuePlayLogic runs only as the permission prompt's callback.
		StartCoroutine(SOLVEDEXPermissionHandler.promptPermission(SOLVEDEXPermissionHandler.Permission.WRITE_EXTERNAL_STORAGE,
			continuePlayLogic,
			null
		));
	}

	private void continuePlayLogic()
	{
		playPressed = true;

		GameServerState.Instance.pressedPlay = true;
		// Clearing requestNewDay stops EnablePlayBtn and PostLogin from scheduling Play on a later
		// transition.
		GameServerState.Instance.requestNewDay = false;

		// A pending ClearSaveData flag resets PlayerStats and is then cleared, so the reset
		// happens once.
		if (AuthManager.Instance.getCurrentAccount().ClearSaveData)
		{
            PlayerStats.reset(true);
            AuthManager.Instance.getCurrentAccount().ClearSaveData = false;
		}
		// Authenticated players launch the new day; others get the DLC error, whose close restarts
		// the spinner, or go straight to the GameMap scene.
		if (AuthManager.Instance.isAuthenticated())
		{
            NewDayPopupMachine.LaunchNewDay(null, true);
		}
		else if(ClientData.DlcRequired())
		{
			AuthManager.Instance.showErrorMessage(Localization.Get("MISSING_DLC"), EnableSpinner);
		}
		else
		{
			UIManager.Instance.LoadScene("GameMap", false);
		}

		UnityMetricsManager.LogEvent("menu_main_play_click", new Dictionary<string, string>{
			{"login_hash", AuthManager.Instance.getLoginHash()},
			{"max_level_number", PlayerStats.Level.ToString()}
		});
		// Only this click event is flushed right away; the Facebook and privacy events are just
		// logged.
		UnityMetricsManager.flush();
	}

	private void SetFBButtons()
	{
        // The Facebook button is visible only while there is no valid session.
        facebookButton.SetActive(!JRFBManager.Instance.ValidSession());
	}

	public void FacebookConnect()
	{
		if (!JRFBManager.Instance.ValidSession())
		{
			// Both colliders stay disabled during the Facebook login, so neither button can be
			// pressed until OnLoginComplete turns them back on.
			btnPlay.GetComponentInChildren<BoxCollider>().enabled = false;
			facebookButton.GetComponentInChildren<BoxCollider>().enabled = false;
			JRFBManager.Instance.Login(OnLoginComplete, "main_menu");
		}
		else
		{
			JRFBManager.Instance.Logout();
			SetFBButtons();
		}

		UnityMetricsManager.LogEvent("menu_main_facebook_click", new Dictionary<string, string>{
			{"login_hash", AuthManager.Instance.getLoginHash()},
			{"max_level_number", PlayerStats.Level.ToString()}
		});
	}

	private void OnLoginComplete(object result)
	{
		btnPlay.GetComponentInChildren<BoxCollider>().enabled = true;
		facebookButton.GetComponentInChildren<BoxCollider>().enabled = true;
		SetFBButtons();
	}

	private void Instance_LoginSuccessful()
	{
		if (playPressed) 
        {
			Play();
		}

	}

	public void Settings() 
    {
		SettingsStateMachine settingsStateMachine = new SettingsStateMachine();
		settingsStateMachine.socialCenter = this.socialCenter;
		UIManager.Instance.StartMenuState(settingsStateMachine);
	}

	public void EnableSpinner()
	{
		playPressed = false;
		btnPlay.SetActive(false);
		facebookButton.SetActive(false);
		spinner.SetActive(true);

		// Removing the handlers before adding them leaves one subscription each, because this runs
		// on enable, on failure retries and on Update restarts; removing an unsubscribed handler
		// does nothing.
		AuthManager.Instance.LoginSuccessful -= OnLoginSuccessful;
		AuthManager.Instance.LoginFailed -= OnLoginFailed;

		AuthManager.Instance.LoginSuccessful += OnLoginSuccessful;
		AuthManager.Instance.LoginFailed += OnLoginFailed;

		AuthManager.Instance.reauthenticate();
	}

	void OnDestroy()
	{
		AuthManager.Instance.LoginSuccessful -= OnLoginSuccessful;
		AuthManager.Instance.LoginFailed -= OnLoginFailed;
	}

	/// <summary>
	/// Used when already authenticated; unlike PostLogin it neither re-shows btnPlay nor fades the
	/// buttons in, and relies on OnEnable having activated play.
	/// </summary>
	public void EnablePlayBtn()
	{
		spinner.SetActive(false);
		
		if (GameServerState.Instance.requestNewDay)
		{
			btnPlay.SetActive(false);
			SceneTransition.Instance.SetOnTransitionComplete(Play);
		}

		SetFBButtons();
	}

	public void PrivacyPolicy()
	{
		Application.OpenURL(Localization.Get("PRIVACY_POLICY_URL"));

		UnityMetricsManager.LogEvent("menu_main_policy_click", new Dictionary<string, string>{
			{"login_hash", AuthManager.Instance.getLoginHash()},
			{"max_level_number", PlayerStats.Level.ToString()}
		});
	}
}
