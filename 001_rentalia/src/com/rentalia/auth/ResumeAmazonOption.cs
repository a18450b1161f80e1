/*
 * Login option that, on click, logs out of Login with Amazon and then authorizes again, selecting
 * the CONTINUE_AMAZON account on success. The events are chained: the logout-success handler
 * subscribes the auth handlers, and each final handler unsubscribes its own set and clears
 * waitingForResponse. A failure in either step shows the same localized error.
 */
using UnityEngine;

namespace com.rentalia.auth
{
    public class ResumeAmazonOption : UILoginOption
    {
        /// <summary>
        /// Blocks repeat clicks through the whole logout-then-authorize round trip; logoutSuccess
        /// leaves it set, and only the final outcomes clear it.
        /// </summary>
        private bool waitingForResponse = false;

        public override bool ShowOption()
        {
            return false;
        }

        protected override void OnClick()
        {
            base.OnClick();

            if (!waitingForResponse)
            {
                waitingForResponse = true;
                LWAManager.LogoutSuccess += logoutSuccess;
                LWAManager.LogoutFailed += logoutFail;
                LWAManager.logout();
            }
        }

        private void logoutSuccess()
        {
            // The logout handlers are removed before the auth handlers are added, so a later
            // logout event cannot start authorization a second time.
            LWAManager.LogoutSuccess -= logoutSuccess;
            LWAManager.LogoutFailed -= logoutFail;

            LWAManager.AuthSuccess += loginSuccess;
            LWAManager.AuthFailed += loginFail;
            LWAManager.AuthCancelled += loginCancelled;
            LWAManager.authorize();
        }

        private void logoutFail()
        {
            waitingForResponse = false;
            LWAManager.LogoutSuccess -= logoutSuccess;
            LWAManager.LogoutFailed -= logoutFail;

            string notifText = Localization.Get("ERROR_SOLVEDEX_AUTH_AMAZON_AUTH_FAILED");
            ShowNotification(notifText);
        }
            
        private void loginSuccess()
        {
            waitingForResponse = false;
            removeAuthDelegates();

			Login.AccountSelectionInfo info = new Login.AccountSelectionInfo();
			info.loginResponse = UserLoginResponse.CONTINUE_AMAZON ;
			SelectAccount(info);
        }

        private void loginFail()
        {
            waitingForResponse = false;
            removeAuthDelegates();

            string notifText = Localization.Get("ERROR_SOLVEDEX_AUTH_AMAZON_AUTH_FAILED");
            ShowNotification(notifText);
        }

        /// <summary>
        /// Cancelling only resets state and shows no notification.
        /// </summary>
        private void loginCancelled()
        {
            waitingForResponse = false;
            removeAuthDelegates();
        }

        private void removeAuthDelegates()
        {
            LWAManager.AuthFailed -= loginFail;
            LWAManager.AuthSuccess -= loginSuccess;
            LWAManager.AuthCancelled -= loginCancelled;
        }
    }
}
