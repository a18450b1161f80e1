/*
 * Builds the login menu: a scrolling NGUI table filled with one button per login option, each a
 * UILoginOption component added to a prefab instance. Options whose ShowOption is false stay in
 * the table as inactive objects. Login passes itself to each visible option through Init and
 * listens for its AccountInfoSelected event. A selection blocks touch, records a metric, hands the
 * chosen UserLoginResponse to AuthManager, then waits for AuthManager's LoginSuccessful or
 * LoginFailed. Success releases touch, detaches both handlers and closes the menu; failure
 * releases touch and shows a notification.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.rentalia.auth;
using UnityCommon.Singleton;

public class Login : MenuScript, ILoginSelector
{
	public class AccountSelectionInfo
	{
		public UserLoginResponse loginResponse;
	}

	private LoginMenuState 	loginState;

	public GameObject loginButtonPrefab;
	public GameObject loginButtonGooglePrefab;
	public UITable content;
	private UIScrollView scrollView;
	
	void Start() 
	{
		// The cast throws if the menu was opened with any state other than LoginMenuState.
		loginState = (LoginMenuState)menuState;

		// content must sit under a UIScrollView; UpdateGrid uses scrollView without a null check.
		scrollView = content.GetComponentInParent<UIScrollView>();

		UpdateGrid();
	}

	private void UpdateGrid()
	{
		// Reset scroll view back to top before destroying children, because it will mess
		// with NGUI's math for determining what we can see.
		scrollView.ResetPosition ();
		
		// Populate List of available login options
		NGUITools.DestroyChildren(content.transform);

		AddLoginOption<ResumeAnonymousOption>("LOGIN_RESUME_ANON", "LOGIN_RESUME_ANON_DESC" );
		AddLoginOption<NewAccountOption>("LOGIN_NEW_ACCOUNT", "LOGIN_NEW_ACCOUNT_DESC" );
		AddLoginOption<ResumeAmazonOption>("LOGIN_RESUME_AMZ", "LOGIN_RESUME_AMZ_DESC" );
		AddLoginOption<BindAmazonOption>("LOGIN_BIND_AMZ", "LOGIN_BIND_AMZ_DESC" );
		AddLoginOption<ResumeGameCenterOption>("LOGIN_RESUME_GC", "LOGIN_RESUME_GC_DESC" );
		AddLoginOption<BindGameCenterOption>("LOGIN_BIND_GC", "LOGIN_BIND_GC_DESC" );
		AddLoginOption<ResumeGooglePlayOption>("LOGIN_RESUME_GP", "LOGIN_RESUME_GP_DESC", loginButtonGooglePrefab );
		AddLoginOption<BindGooglePlayOption>("LOGIN_BIND_GP", "LOGIN_BIND_GP_DESC", loginButtonGooglePrefab );

		content.Reposition();
		// Reset again after Reposition so the scroll view measures the freshly laid out children.
		scrollView.ResetPosition ();
	}

	private void AddLoginOption<T>( string title = "", string desc = "", GameObject prefab = null ) where T : Component
	{
		// The Google Play options pass their own prefab; every other option falls back to
		// loginButtonPrefab.
		GameObject go = NGUITools.AddChild( content.gameObject, prefab ?? loginButtonPrefab );

		// The generic constraint only requires a Component, so the as-cast is what ties T to
		// UILoginOption.
		UILoginOption option = go.AddComponent<T>() as UILoginOption;
		bool shouldShow = option.ShowOption();
		
		if ( option != null && shouldShow )
		{
			option.Init(this, title, desc );
			
			// We don't want to add these multiple times...
			option.AccountInfoSelected -= this.UILoginOption_AccountInfoSelected;
			option.AccountInfoSelected += this.UILoginOption_AccountInfoSelected;
		}
		else
		{
			// We still want to add them, because it makes animation easier, but we want
			// them to be invisible and disabled.
			option.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// UI Button action for displaying an in-game info notification
	/// </summary>
	public void ShowNotification(string notificationText, Action onClose = null) 
	{
		Debug.LogFormat("Show Notification: {0}", notificationText);
		AuthManager.Instance.showNotification(notificationText, string.Empty, onClose);
	}
	
	/// <summary>
	/// UI Button action for displaying an in-game confirmation / notification
	/// </summary>
	public void ShowConfirmation(string confirmationText, Action<bool> onConfirmationSubmitted)
	{	
		Debug.LogFormat ("Show Confirmation: {0}", confirmationText);
		ConfirmPopup popup = UIManager.Instance.CreatePopup( "ConfirmPopup" ).GetComponent<ConfirmPopup>();
		popup.Init( confirmationText, string.Empty );

		// Exactly one of the two popup events is expected, giving the callback true for confirm
		// and false for cancel.
		popup.PopupConfirmed += delegate {
			onConfirmationSubmitted(true);
		};

		popup.PopupCancelled += delegate {
			onConfirmationSubmitted(false);
		};
	}

	private void UILoginOption_AccountInfoSelected(AccountSelectionInfo info)
	{
		// Blocks touch under the key LoginSelected; both AuthManager handlers below release it
		// with the same key.
		UIManager.Instance.TouchScreen(true, "LoginSelected", true);
		SOLVEDEXDebug.Log("Got account info selection. AAA");
		
		metrics.UnityMetricsManager.LogEvent( "select_login_method", new Dictionary<string, string>() {
			{ "login_hash", AuthManager.Instance.getLoginHash() },
			{ "login_method", info.loginResponse.ToString() }
		});
		
		AuthManager.Instance.setUserLoginResponse( info.loginResponse );
		
		// Detach before attach so choosing an option several times still leaves one subscription
		// per event.
		AuthManager.Instance.LoginSuccessful -= this.Instance_LoginSuccessful;
		AuthManager.Instance.LoginSuccessful += this.Instance_LoginSuccessful;
		
		AuthManager.Instance.LoginFailed -= this.Instance_LoginFailed;
		AuthManager.Instance.LoginFailed += this.Instance_LoginFailed;
	}

	/// <summary>
	/// Leaves both AuthManager subscriptions attached, so only a later success detaches them.
	/// </summary>
	private void Instance_LoginFailed( string reason, bool allowOffline )
	{
		UIManager.Instance.TouchScreen(false, "LoginSelected", false);
		SOLVEDEXDebug.Log("======================= Login Failed!!!!!!!");
		
		// An empty or null reason falls back to the LOGIN_ERROR key.
		ShowNotification(string.IsNullOrEmpty(reason) ? "LOGIN_ERROR" : reason);
	}

	private void Instance_LoginSuccessful()
	{
		UIManager.Instance.TouchScreen(false, "LoginSelected", false);
		AuthManager.Instance.LoginSuccessful -= this.Instance_LoginSuccessful;
		AuthManager.Instance.LoginFailed -= this.Instance_LoginFailed;
		Close();
	}
}
