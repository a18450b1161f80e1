using com.rentalia.auth;
using metrics;
using System;
using UnityCommon;
using UnityEngine;

public class LoginPopup : BasicPopup, ILoginSelector {

	public GameObject loginButtonPrefab;
	public GameObject loginButtonGooglePrefab;

	public UITable content;
	private UIScrollView scrollView;

	// Use this for initialization
	void Start() {

		scrollView = content.GetComponentInParent<UIScrollView>();

		// The grid is built before base.Start runs, so the base setup sees the finished option
		// list.
		UpdateGrid();

		base.Start();
	}

	/// <summary>
	/// Refreshes the grid, to reflect the buttons we should have.
	/// </summary>
	void UpdateGrid()
	{
		// Reset before destroying children and again after Reposition, so the scroll view starts
		// at the top of the new content size.
		scrollView.ResetPosition();

		// Cleanup any buttons we did before.
		NGUITools.DestroyChildren(content.transform);

		AddLoginOption<ResumeAnonymousOption>("LOGIN_RESUME_ANON", "LOGIN_RESUME_ANON_DESC");
		AddLoginOption<NewAccountOption>("LOGIN_NEW_ACCOUNT", "LOGIN_NEW_ACCOUNT_DESC");
		AddLoginOption<ResumeAmazonOption>("LOGIN_RESUME_AMZ", "LOGIN_RESUME_AMZ_DESC");
		AddLoginOption<BindAmazonOption>("LOGIN_BIND_AMZ", "LOGIN_BIND_AMZ_DESC");
		AddLoginOption<ResumeGameCenterOption>("LOGIN_RESUME_GC", "LOGIN_RESUME_GC_DESC");
		AddLoginOption<BindGameCenterOption>("LOGIN_BIND_GC", "LOGIN_BIND_GC_DESC");
		// Google Play options use their own button prefab; every other option falls back to
		// loginButtonPrefab.
		AddLoginOption<ResumeGooglePlayOption>("LOGIN_RESUME_GP", "LOGIN_RESUME_GP_DESC", loginButtonGooglePrefab);
		AddLoginOption<BindGooglePlayOption>("LOGIN_BIND_GP", "LOGIN_BIND_GP_DESC", loginButtonGooglePrefab);

		// Reposition and resize our scrollview.
		content.Reposition();
		scrollView.ResetPosition();
	}

	/// <summary>
	/// Adds one button of type T to the table; options whose ShowOption returns false stay in the
	/// table but are deactivated.
	/// </summary>
	private void AddLoginOption<T>(string title="", string desc="", GameObject prefab=null) where T:Component
	{
		// Create a UI Object for this option.
		var button = NGUITools.AddChild(content.gameObject, prefab ?? loginButtonPrefab);
		
		// Force the type to a UILoginOption.
		var option = button.AddComponent<T>() as UILoginOption;

		// ShowOption is called before the null check below, so a T that isn't a UILoginOption
		// throws here rather than reaching the hide branch.
		bool shouldShow = option.ShowOption();
		
		// Add the option, so that this prefab has its proper functionality.
		if (option != null && shouldShow)
		{
			// Initialize it.
			option.Init(this, title, desc);

			// Add our observer.
			option.AccountInfoSelected -= UILoginOption_AccountInfoSelected;
			// Removing before adding keeps exactly one subscription if the same option is
			// initialised again.
			option.AccountInfoSelected += UILoginOption_AccountInfoSelected;
		}
		else
		{
			// Hide it.
			option.gameObject.SetActive(false);
		}
	}

	public void ShowNotification(string notificationText, Action onClose = null)
	{
		Debug.LogFormat("Show Notification: {0}", notificationText);
		AuthManager.Instance.showNotification(notificationText, string.Empty, onClose);
	}

	public void ShowConfirmation(string confirmationText, Action<bool> onConfirmationSubmitted)
	{
		Debug.LogFormat("Show Confirmation: {0}", confirmationText);

		var popupObj = UIManager.Instance.CreatePopup("ConfirmPopup");
		var popup = popupObj.GetComponent<ConfirmPopup>();
		// Each confirmation creates a new popup, and the callback runs once with true on confirm
		// or false on cancel.
		popup.Init(confirmationText, string.Empty);
		popup.PopupConfirmed += () =>
		{
			onConfirmationSubmitted.Invoke(true);
		};
		popup.PopupCancelled += () =>
		{
			onConfirmationSubmitted.Invoke(false);
		};
	}

	private void UILoginOption_AccountInfoSelected(Login.AccountSelectionInfo info)
	{
		// Show the touch screen.
		UIManager.Instance.TouchScreen(true, "LoginSelected", true);

		// We have an account we would like to log into.
		SOLVEDEXDebug.Log ("Got account info selection. AAA");

		// Log this to the metric.
		string metricToLog = "select_login_method";
		var extraMetricParams = new System.Collections.Generic.Dictionary<string, string>();
		extraMetricParams.Add("login_hash", AuthManager.Instance.getLoginHash());
		// The chosen login method is sent as the enum name, not its number.
		extraMetricParams.Add("login_method", info.loginResponse.ToString());
		UnityMetricsManager.LogEvent(metricToLog, extraMetricParams);

		// Set the user response.
		AuthManager.Instance.setUserLoginResponse(info.loginResponse);

		// Observe the result of the login operation.
		AuthManager.Instance.LoginSuccessful -= Instance_LoginSuccessful;
		// Each selection re-subscribes; the -= first stops a second selection from closing or
		// notifying twice.
		AuthManager.Instance.LoginSuccessful += Instance_LoginSuccessful;
		AuthManager.Instance.LoginFailed -= Instance_LoginFailed;
		AuthManager.Instance.LoginFailed += Instance_LoginFailed;
	}

	private void Instance_LoginFailed(string reason, bool allowOffline)
	{
		// Hide the touch screen.
		UIManager.Instance.TouchScreen(false, "LoginSelected", false);

		SOLVEDEXDebug.Log ("======================= Login Failed!!!!!!!");

		// Show a courteous meesage.
		ShowNotification(String.IsNullOrEmpty(reason)?"LOGIN_ERROR":reason);
	}

	private void Instance_LoginSuccessful()
	{

		// Hide the touch screen.
		UIManager.Instance.TouchScreen(false, "LoginSelected", false);

		// Remove observers.
		AuthManager.Instance.LoginSuccessful -= Instance_LoginSuccessful;
		// Only success unsubscribes, so after a failure the handlers stay attached and a later
		// retry still reaches this popup.
		AuthManager.Instance.LoginFailed -= Instance_LoginFailed;
		
		// We successfully logged in, so we should go and close this window.
		Close();
	}

	public class AccountSelectionInfo
	{
		public UserLoginResponse loginResponse;
	}

}
