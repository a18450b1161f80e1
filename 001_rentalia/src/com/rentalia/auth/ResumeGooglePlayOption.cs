/*
 * Google Play login option, offered only when Google Play is enabled. A click signs out, then
 * authenticates again after a short coroutine delay. userAuthenticated, subscribed once through
 * callbackSet, detaches itself and selects CONTINUE_GP.
 */
using UnityEngine;

namespace com.rentalia.auth
{
    public class ResumeGooglePlayOption : UILoginOption
    {
        /// <summary>
        /// Guards the one-time userAuthenticated subscription; it is cleared when that handler
        /// fires, so the next click subscribes again.
        /// </summary>
        private bool callbackSet = false;

        public override bool ShowOption()
        {
            if (!GPManager.GooglePlayEnabled())
            {
                return false;
            }

            return true;
        }

        protected override void OnClick()
        {
            if (!callbackSet)
            {
                callbackSet = true;
                GPManager.AuthSuccess += userAuthenticated;
            }

            GPManager.AuthSuccess += loginSuccess;
            GPManager.AuthFailed += loginFail;
            GPManager.signOut();
            StartCoroutine(GPManager.delayAuthenticate(0.1f));
        }

        /// <summary>
        /// The success and failure handlers only detach both per-click subscriptions; the account
        /// selection itself happens in userAuthenticated.
        /// </summary>
        private void loginSuccess()
        {
            GPManager.AuthSuccess -= loginSuccess;
            GPManager.AuthFailed -= loginFail;
        }

        private void loginFail()
        {
            GPManager.AuthFailed -= loginFail;
            GPManager.AuthSuccess -= loginSuccess;
        }

        private void userAuthenticated()
        {
            if (callbackSet)
            {
                callbackSet = false;
                GPManager.AuthSuccess -= userAuthenticated;
            }

			Login.AccountSelectionInfo info = new Login.AccountSelectionInfo();
			info.loginResponse = UserLoginResponse.CONTINUE_GP ;
			SelectAccount(info);
        }
    }
}
