using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using com.rentalia.common;
using com.rentalia.game;
using com.rentalia.shared;
using UnityCommon.Singleton;
using UnityEngine;

namespace com.rentalia.auth
{
	/// <summary>
	/// Signs the player in with the game server: the account saved on this device, or the one the
	/// player picks in the login menus, and binds platform logins (Google Play, Amazon, Game Center)
	/// to it. Results come as LoginSuccessful or LoginFailed(reason key, allowOffline).
	/// </summary>
	public class AuthManager : SingletonBehaviour<AuthManager>
	{
		public event Action RetrievedAuthAccounts;
		public event Action LoginSuccessful;
		public event Action<string, bool> LoginFailed;

		private bool authenticated;
		private bool waitingForDefaultLogin;
		private bool waitingForUserInput;
		private GameObject loginPrompt;

		public bool isAuthenticated()
		{
			return authenticated;
		}

		public bool hasSaveData()
		{
			return getCurrentAccount() != null;
		}

		public bool isWaitingForDefaultLoginAuthResponse()
		{
			return waitingForDefaultLogin;
		}

		public bool isWaitingForUserLoginInput()
		{
			return waitingForUserInput;
		}

		public AccountInfo getCurrentAccount()
		{
			return AccountInfo.Load();
		}

		public string getCurrentUserId()
		{
			AccountInfo account = getCurrentAccount();
			return account != null ? account.userId : string.Empty;
		}

		/// <summary>
		/// Tells players apart in metrics without giving their account id away.
		/// </summary>
		public string getLoginHash()
		{
			string userId = getCurrentUserId();
			return userId.Length == 0 ? userId : Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(userId)));
		}

		public bool doesPrimaryLoginExistInSave()
		{
			return SecureStorage.hasProperties(AccountInfo.PRIMARY_LOGIN);
		}

		/// <summary>
		/// An account is saved that no platform login on this device is bound to, so only this
		/// device can resume it.
		/// </summary>
		public bool hasUnboundAnonAccount()
		{
			AccountInfo account = getCurrentAccount();
			return account != null && getPrimaryLogin("userId") != account.userId;
		}

		public IEnumerable<string> getUsernames(string platform)
		{
			List<string> usernames = new List<string>();
			if (getPrimaryLogin("platform") == platform)
			{
				usernames.Add(getPrimaryLogin("id"));
			}
			return usernames;
		}

		private void savePrimaryLogin(string[] login, string userId)
		{
			SecureStorage.setProperties(AccountInfo.PRIMARY_LOGIN, new Dictionary<string, string> {
				{ "platform", login[0] }, { "id", login[1] }, { "userId", userId } });
		}

		private string getPrimaryLogin(string property)
		{
			string value;
			SecureStorage.getProperties(AccountInfo.PRIMARY_LOGIN).TryGetValue(property, out value);
			return value;
		}

		/// <summary>
		/// The platform login signed in on this device, as { platform, id }, or null.
		/// </summary>
		private string[] platformLogin(UserLoginResponse response)
		{
			if (response == UserLoginResponse.CONTINUE_AMAZON || (response == UserLoginResponse.BIND && LWAManager.isAuthenticated()))
			{
				return LWAManager.isAuthenticated() ? new string[] { "amazon", LWAManager.getUserId() } : null;
			}
			if (response == UserLoginResponse.CONTINUE_GP || (response == UserLoginResponse.BIND && GPManager.isAuthenticated()))
			{
				return GPManager.isAuthenticated() ? new string[] { "gp", GPManager.playerId() } : null;
			}
			return GCManager.isAuthenticated() ? new string[] { "gc", GCManager.playerIdentifier() } : null;
		}

		/// <summary>
		/// Signs in the saved account, or opens the Login menu when none is saved.
		/// </summary>
		public void reauthenticate()
		{
			if (authenticated || waitingForDefaultLogin || waitingForUserInput)
			{
				return;
			}
			AccountInfo account = getCurrentAccount();
			if (account == null)
			{
				waitingForUserInput = true;
				UIManager.Instance.StartMenuState(new LoginMenuStateMachine());
				return;
			}
			waitingForDefaultLogin = true;
			StartCoroutine(SignIn("account_resume", AccountJson(account), null));
		}

		/// <summary>
		/// Acts on the player's choice in a login menu.
		/// </summary>
		public void setUserLoginResponse(UserLoginResponse response)
		{
			AccountInfo account = getCurrentAccount();
			string[] login = platformLogin(response);
			if (response == UserLoginResponse.CREATE_NEW)
			{
				StartCoroutine(SignIn("account_create", GameServerStateBase.getJsonFactory().createObjectBuilder(), null));
			}
			else if (response == UserLoginResponse.CONTINUE_ANON)
			{
				StartCoroutine(SignIn("account_resume", AccountJson(account), null));
			}
			else if (response == UserLoginResponse.BIND && account != null && login != null)
			{
				StartCoroutine(SignIn("account_bind", AccountJson(account).add("platform", login[0]).add("platform_id", login[1]), login));
			}
			else if (response != UserLoginResponse.BIND && login != null)
			{
				StartCoroutine(SignIn("account_resume", LoginJson(login), login));
			}
			else
			{
				StartCoroutine(SignIn(null, null, null));
			}
		}

		private JsonObjectBuilder AccountJson(AccountInfo account)
		{
			return GameServerStateBase.getJsonFactory().createObjectBuilder().add("user_id", account.userId).add("secret", account.secret);
		}

		private JsonObjectBuilder LoginJson(string[] login)
		{
			return GameServerStateBase.getJsonFactory().createObjectBuilder().add("platform", login[0]).add("platform_id", login[1]);
		}

		/// <summary>
		/// Sends an account command; an answer with the account saves it (with the platform login
		/// it is bound to) and signs it in. No command fails at once.
		/// </summary>
		private IEnumerator SignIn(string command, JsonObjectBuilder json, string[] login)
		{
			JsonObject answer = null;
			if (command != null)
			{
				yield return StartCoroutine(Send(command, json, (JsonObject a) => answer = a));
			}
			else
			{
				yield return null;
			}
			bool wasDefaultLogin = waitingForDefaultLogin;
			waitingForDefaultLogin = false;
			if (answer == null || answer.getInt(ResponseData.RESPONSE_TYPE_KEY) != ResponseID.RESPONSE_OK)
			{
				// With no answer at all a saved account can still play offline.
				bool offline = command != null && answer == null && hasSaveData();
				waitingForUserInput |= wasDefaultLogin && !offline;
				fail(answer == null ? string.Empty : answer.getString(ResponseError.RESPONSE_ERROR_MSG_KEY), offline);
				yield break;
			}
			AccountInfo previous = getCurrentAccount();
			string userId = answer.getString("user_id");
			new AccountInfo(userId, answer.getString("secret"), previous != null && (previous.userId != userId || previous.ClearSaveData)).Save();
			if (login != null)
			{
				savePrimaryLogin(login, userId);
			}
			authenticated = true;
			waitingForUserInput = false;
			GameServerState.Instance.accountId = userId;
			if (LoginSuccessful != null)
			{
				LoginSuccessful();
			}
		}

		/// <summary>
		/// Looks up the account bound to the signed-in platform login and keeps it as the primary
		/// login; RetrievedAuthAccounts tells when the lookup is done.
		/// </summary>
		public void findAccounts()
		{
			StartCoroutine(FindAccounts(platformLogin(UserLoginResponse.BIND)));
		}

		private IEnumerator FindAccounts(string[] login)
		{
			JsonObject answer = null;
			if (login != null)
			{
				yield return StartCoroutine(Send("account_find", LoginJson(login), (JsonObject a) => answer = a));
			}
			else
			{
				yield return null;
			}
			if (answer != null && answer.containsKey("accounts") && answer.getJsonArray("accounts").size() > 0)
			{
				savePrimaryLogin(login, answer.getJsonArray("accounts").getString(0));
			}
			if (RetrievedAuthAccounts != null)
			{
				RetrievedAuthAccounts();
			}
		}

		/// <summary>
		/// Sends one command to the game server; done gets the first entry of its answer, or null
		/// when none came.
		/// </summary>
		private IEnumerator Send(string command, JsonObjectBuilder json, Action<JsonObject> done)
		{
			bool answered = false;
			GameServerState.Instance.send(command, json.build().toString(), false, delegate(JsonArray entries)
			{
				done(entries != null && entries.size() > 0 ? entries.getJsonObject(0) : null);
				answered = true;
			});
			while (!answered)
			{
				yield return null;
			}
		}

		private void fail(string reason, bool allowOffline)
		{
			if (LoginFailed != null)
			{
				LoginFailed(reason, allowOffline);
			}
		}

		/// <summary>
		/// Ends the session and reports it as a failed login.
		/// </summary>
		public void kickUser(string reason, bool allowOffline)
		{
			clearAuthSession();
			fail(reason, allowOffline);
		}

		public void clearAuthSession()
		{
			authenticated = false;
			GameServerState.Instance.accountId = null;
		}

		/// <summary>
		/// Forgets the session and what it waited for; signOut also signs out of the platform logins.
		/// </summary>
		public void clearState(bool signOut)
		{
			clearAuthSession();
			waitingForDefaultLogin = false;
			waitingForUserInput = false;
			if (signOut)
			{
				GPManager.signOut();
				LWAManager.logout();
			}
		}

		/// <summary>
		/// Opens the login popup, once, and waits for the player's choice.
		/// </summary>
		public void showLoginPrompt()
		{
			waitingForUserInput = true;
			if (loginPrompt == null)
			{
				loginPrompt = UIManager.Instance.CreatePopup("LoginPopup");
			}
		}

		public void showNotification(string text, string title, Action onClose)
		{
			ConfirmPopup popup = UIManager.Instance.CreatePopup("ConfirmPopup").GetComponent<ConfirmPopup>();
			popup.Init(text, title);
			popup.PopupConfirmed += onClose;
			popup.PopupCancelled += onClose;
		}

		public void showErrorMessage(string message, Action onClose)
		{
			showNotification(message, "ERROR", onClose);
		}
	}
}
