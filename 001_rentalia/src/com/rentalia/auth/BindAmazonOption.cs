/*
 * Binds an Amazon login to the current account. A click signs out of Amazon, then reauthorizes;
 * after authorization it checks that the save has no primary login, fetches the server's accounts
 * and checks again, then asks the player to confirm binding under their Amazon name. Confirming
 * selects UserLoginResponse.BIND through SelectAccount; a conflict or a declined confirmation
 * signs out of Amazon again. Each callback detaches the LWAManager or auth handlers it was waiting
 * on before acting.
 */
using AdvancedInspector;

namespace com.rentalia.auth
{
	public class BindAmazonOption : UILoginOption
	{
		/// <summary>
		/// Set on click and cleared on every ending path before the confirmation, so clicks during
		/// the Amazon round trip are ignored.
		/// </summary>
		private bool waitingForResponse = false; // client-side prevention to not allow multiple requests at once

		public BindAmazonOption()
		{
		}

		public override bool ShowOption()
		{
			if ( auth == null )
			{
				return false;
			}
			
			return false;
		}
		
		override protected void OnClick()
		{	
			base.OnClick();
			
			if ( false == waitingForResponse )
			{
				// continue onto connecting to amazon
				waitingForResponse = true;
				
				LWAManager.LogoutSuccess += logoutSuccess;
				LWAManager.LogoutFailed += logoutFail;
				LWAManager.logout();
			}
		}
		
		private void logoutSuccess()
		{
			LWAManager.LogoutSuccess -= logoutSuccess;
			LWAManager.LogoutFailed -= logoutFail;
			
			LWAManager.AuthSuccess += checkForAccount;
			LWAManager.AuthFailed += authFailed;
			LWAManager.AuthCancelled += authCancelled;
			LWAManager.authorize();
		}
		
		private void logoutFail()
		{
			waitingForResponse = false;
			
			LWAManager.LogoutSuccess -= logoutSuccess;
			LWAManager.LogoutFailed -= logoutFail;
			
			string errorText = Localization.Get("ERROR_SOLVEDEX_AUTH_AMAZON_AUTH_FAILED");
			loginSelector.ShowNotification(errorText);
		}
		
		private void checkForAccount()
		{
			LWAManager.AuthSuccess -= checkForAccount;
			LWAManager.AuthFailed -= authFailed;
			LWAManager.AuthCancelled -= authCancelled;
			
			//test to see if we can bind to this account (make sure we aren't already bound to something)
			if ( auth.doesPrimaryLoginExistInSave() )
			{
				waitingForResponse = false;
				displayBindError();
			}
			else
			{
				auth.findAccounts(  );
				auth.RetrievedAuthAccounts += GameServerState_FindAuthAccounts;
			}
		}
		
		private void authFailed()
		{
			waitingForResponse = false;
			
			LWAManager.AuthSuccess -= checkForAccount;
			LWAManager.AuthFailed -= authFailed;
			LWAManager.AuthCancelled -= authCancelled;

			// Notify
			ShowNotification( "ERROR_SOLVEDEX_AUTH_AMAZON_AUTH_FAILED" );
		}
		
		private void authCancelled()
		{
			waitingForResponse = false;
			
			LWAManager.AuthSuccess -= checkForAccount;
			LWAManager.AuthFailed -= authFailed;
			LWAManager.AuthCancelled -= authCancelled;
		}

		private void GameServerState_FindAuthAccounts() 
		{
			waitingForResponse = false;
			auth.RetrievedAuthAccounts -= GameServerState_FindAuthAccounts;
			
			// Checked again once the server accounts have been retrieved, before the player is
			// asked to confirm.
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
			ShowNotification( "ERROR_SOLVEDEX_AUTH_BIND_CONFLICT" );
			
			LWAManager.logout();
		}
		
		private void displayConfirmation() 
		{
			GPManager.AuthSuccess -= displayConfirmation;
			
			string confirmText = Localization.Get( "CONFIRMATION_BIND_AMAZON_ACCOUNT" );
			System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("{AMAZON_ALIAS}");
			// Replaces the {AMAZON_ALIAS} token in the localized text with the Amazon player name.
			confirmText = regex.Replace( confirmText, LWAManager.playerName() );
			
			ShowConfirmation( confirmText, OnConfirmation );
		}
		
		private void OnConfirmation( bool confirmed )
		{
			if ( confirmed )
			{
				SOLVEDEXDebug.Log("confirm Amazon bind");

				Login.AccountSelectionInfo info = new Login.AccountSelectionInfo();
				info.loginResponse = UserLoginResponse.BIND;
				SelectAccount( info );
			}
			else 
			{
				// Declining signs out of Amazon, as the bind-conflict path does.
				LWAManager.logout();
			}
		}
	}
}
