/*
 * Base for the login choices: Init takes the LoginItem on the same object and a selector, and
 * fills the title and description from localization keys. Subclasses override ShowOption and
 * OnClick and report a choice through SelectAccount, which raises AccountInfoSelected.
 * Notifications and confirmations are passed on to the selector.
 */
using AdvancedInspector;
using System;
using UnityEngine;
using com.rentalia.auth;
using metrics;

namespace com.rentalia.auth
{
    [AdvancedInspector(ShowScript = true)]
    public class UILoginOption : MonoBehaviour 
    {
        protected ILoginSelector loginSelector;
        public LoginItem loginItem { get; private set; }
        protected AuthManager auth { get { return AuthManager.Instance; } }
        public event Action<Login.AccountSelectionInfo> AccountInfoSelected;

        /// <summary>
        /// Must run before ShowNotification or ShowConfirmation, which use loginSelector, and needs
        /// a LoginItem component on this object.
        /// </summary>
        public virtual void Init(ILoginSelector loginSelector, string title, string desc)
        {
            loginItem = GetComponent<LoginItem>();
            this.loginSelector = loginSelector;
            loginItem.title.text = Localization.Get(title);
            loginItem.description.text = Localization.Get(desc);
        }

        public virtual bool ShowOption() 
        {
            return false;
        }
            
    	protected virtual void OnClick()
    	{
    		SOLVEDEXDebug.Log("Click!");
    	}

    	protected void SelectAccount(Login.AccountSelectionInfo info)
    	{
            // With no subscribers, the selection is dropped silently.
            if (AccountInfoSelected != null)
            {
                AccountInfoSelected(info);
            }
    	}

    	public void ShowNotification(string notificationText, Action onClose = null)
    	{
    		loginSelector.ShowNotification(notificationText, onClose);
    	}

    	public void ShowConfirmation(string confirmationText, Action<bool> onConfirmationSubmitted)
    	{
    		loginSelector.ShowConfirmation(confirmationText, onConfirmationSubmitted);
    	}
    }
}
