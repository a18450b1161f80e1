/*
 * Game Center login option: a click selects CONTINUE_GC when Game Center is authenticated, and
 * otherwise shows a notification asking the player to log in.
 */
using UnityEngine;

namespace com.rentalia.auth
{
    public class ResumeGameCenterOption : UILoginOption
    {
        public override bool ShowOption()
        {
            return false;
        }

        protected override void OnClick()
        {
            // The known-account check and the plain authentication check lead to the same
            // selection, so any authenticated Game Center player reaches it.
            if (usingKnowGCAccount())
            {
				Login.AccountSelectionInfo info = new Login.AccountSelectionInfo();
				info.loginResponse = UserLoginResponse.CONTINUE_GC ;
				SelectAccount(info);
                return;
            }

            if (GCManager.isAuthenticated())
            {
				Login.AccountSelectionInfo info = new Login.AccountSelectionInfo();
				info.loginResponse = UserLoginResponse.CONTINUE_GC ;
				SelectAccount(info);
				return;
            }

            ShowNotification("LABEL_LOG_INTO_GAMECENTER");
        }

        /// <summary>
        /// True when Game Center is authenticated and its player identifier equals one of the
        /// usernames stored for "gc".
        /// </summary>
        private bool usingKnowGCAccount()
        {
            if (GCManager.isAuthenticated())
                foreach (string solvedexUsername in auth.getUsernames("gc"))
                    if (GCManager.playerIdentifier() == solvedexUsername)
                        return true;
            return false;
        }
    }
}
