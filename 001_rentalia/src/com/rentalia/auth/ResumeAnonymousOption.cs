/*
 * Login option offered only when an unbound anonymous account exists; a click selects it with
 * CONTINUE_ANON.
 */
using UnityEngine;

namespace com.rentalia.auth
{
    public class ResumeAnonymousOption : UILoginOption
    {
        public override bool ShowOption()
        {
            return auth.hasUnboundAnonAccount();
        }

		protected override void OnClick()
		{
			Login.AccountSelectionInfo info = new Login.AccountSelectionInfo();
			info.loginResponse = UserLoginResponse.CONTINUE_ANON ;
			SelectAccount(info);
		}
    }
}
