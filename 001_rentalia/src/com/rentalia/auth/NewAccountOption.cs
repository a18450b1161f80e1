/*
 * Offers creating a new account, shown whenever auth is set. A click selects
 * UserLoginResponse.CREATE_NEW at once unless an unbound anonymous account exists; then a popup
 * warns about overwriting it and only its confirm event selects, so cancelling does nothing.
 */
using UnityCommon.Singleton;

namespace com.rentalia.auth 
{
	[AdvancedInspector.AdvancedInspector(ShowScript = true)]
	public class NewAccountOption : UILoginOption
	{
		public NewAccountOption()
		{
		}
		
		public override bool ShowOption()
		{
			if ( auth == null )
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		override protected void OnClick()
		{
			base.OnClick();

			Login.AccountSelectionInfo info = new Login.AccountSelectionInfo();
			info.loginResponse = UserLoginResponse.CREATE_NEW;
			
			if( false == auth.hasUnboundAnonAccount() )
			{
				SelectAccount( info );
			}
			else
			{
				ConfirmPopup popup = UIManager.Instance.CreatePopup( "ConfirmPopup" ).GetComponent<ConfirmPopup>();
				popup.Init( "NEW_ACCOUNT_OVERWRITE_DESC", "LOGIN_NEW_ACCOUNT" );
				popup.PopupConfirmed += delegate {
					SelectAccount( info );
				};
			}
		} 
	}
}
