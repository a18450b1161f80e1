/*
 * Binds a Google Play login to the current account. A click blocks touch, signs out of Google Play
 * and starts a delayed reauthentication; either auth result releases touch and detaches both
 * handlers. After success the save and then the retrieved server accounts are checked for an
 * existing primary login: a conflict kicks the user and reopens the login prompt, otherwise the
 * player confirms binding under their Google Play name. Confirming selects BIND; declining signs
 * out.
 */
using AdvancedInspector;

namespace com.rentalia.auth
{
	public class BindGooglePlayOption : UILoginOption
	{
		public BindGooglePlayOption()
		{
		}

		public override bool ShowOption()
		{
			return false;
		}
		
		override protected void OnClick()
		{
			UIManager.Instance.TouchScreen(true, "BindGooglePlayOption", true);
			GPManager.AuthSuccess += authSuccess;
			GPManager.AuthFailed += authFail;
			GPManager.signOut();
			// Authentication runs in a coroutine on this component after a 0.1 second delay rather
			// than straight after signOut.
			StartCoroutine( GPManager.delayAuthenticate( .1f ) );
		}
		
		private void authFail()
		{
			SOLVEDEXDebug.Log("BindGooglePlayOption: authFail");
			UIManager.Instance.TouchScreen(false, "BindGooglePlayOption", false);
			GPManager.AuthSuccess -= authSuccess;
			GPManager.AuthFailed -= authFail;
		}
		
		private void authSuccess()
		{
			SOLVEDEXDebug.Log("BindGooglePlayOption: authSuccess");
			UIManager.Instance.TouchScreen(false, "BindGooglePlayOption", false);
			GPManager.AuthSuccess -= authSuccess;
			GPManager.AuthFailed -= authFail;
			
			//test to see if we can bind to this account (make sure we aren't already bound to something)
			if ( auth.doesPrimaryLoginExistInSave() )
			{
				displayBindError();
			}
			else
			{
				// Attached before findAccounts is called, so the handler is in place even if the
				// event is raised during that call.
				auth.RetrievedAuthAccounts += GameServerState_FindAuthAccounts;
				auth.findAccounts(  );
			}
		}
		
		private void GameServerState_FindAuthAccounts() 
		{
			auth.RetrievedAuthAccounts -= GameServerState_FindAuthAccounts;
			
			if ( false == auth.doesPrimaryLoginExistInSave() )
			{ 
				displayConfirmation(); 
			} 
			else 
			{ 
				displayBindError();
			}
		}
		
		private void displayBindError()
		{
			AuthManager.Instance.kickUser(string.Empty, false);
			
			string errorText = Localization.Get( "ERROR_SOLVEDEX_AUTH_BIND_CONFLICT" );
			// The login prompt is shown when the player closes the notification.
			ShowNotification( errorText, AuthManager.Instance.showLoginPrompt );
		}
		
		private void displayConfirmation() 
		{
			string confirmText = Localization.Get("CONFIRMATION_BIND_GP_ACCOUNT");
			System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("{GOOGLEPLAY_ALIAS}");
			confirmText = regex.Replace( confirmText, GPManager.playerName() );
			ShowConfirmation( confirmText, ( bool confirmed ) =>
			                 {
				if ( confirmed )
				{
					Login.AccountSelectionInfo info = new Login.AccountSelectionInfo();
					info.loginResponse = UserLoginResponse.BIND;
					SelectAccount( info );
				}
				else 
				{
					GPManager.signOut();
				}
			} );
		}
	}
}
