/*
 * Binds a Game Center login to the current account: a click shows a confirmation naming the Game
 * Center alias, and confirming selects UserLoginResponse.BIND, while declining does nothing.
 * ShowOption returns false, so Login keeps its button inactive.
 */
using AdvancedInspector;

namespace com.rentalia.auth
{
	public class BindGameCenterOption : UILoginOption
	{
		public BindGameCenterOption()
		{
		}

		public override bool ShowOption()
		{
			return false;
		}
		
		override protected void OnClick()
		{	
			base.OnClick();

			string confirmText = Localization.Get( "CONFIRMATION_BIND_GC_ACCOUNT" );
			System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("{GAMECENTER_ALIAS}");
			confirmText = regex.Replace( confirmText, GCManager.playerAlias() );
			
			ShowConfirmation( confirmText, OnConfirmation );
		}
		
		private void OnConfirmation( bool confirmed )
		{
			if ( confirmed )
			{
				Login.AccountSelectionInfo info = new Login.AccountSelectionInfo();
				info.loginResponse = UserLoginResponse.BIND;
				SelectAccount( info );
			}
		}
	}
}
