using System.Collections.Generic;

namespace com.rentalia.auth
{
	/// <summary>
	/// The account saved on this device: its id, the secret that resumes it, and whether the
	/// local game data still has to be cleared for it.
	/// </summary>
	public class AccountInfo
	{
		private const string KEY = "accountInfo";
		/// <summary>
		/// The platform login known on this device and the account it is bound to.
		/// </summary>
		public const string PRIMARY_LOGIN = "primaryLogin";

		public string userId;
		public string secret;
		private bool clearSaveData;

		public bool ClearSaveData
		{
			get { return clearSaveData; }
			set { clearSaveData = value; Save(); }
		}

		public AccountInfo(string userId, string secret, bool clearSaveData)
		{
			this.userId = userId;
			this.secret = secret;
			this.clearSaveData = clearSaveData;
		}

		/// <summary>
		/// Null when no account is saved.
		/// </summary>
		public static AccountInfo Load()
		{
			if (!SecureStorage.hasProperties(KEY))
			{
				return null;
			}
			Dictionary<string, string> p = SecureStorage.getProperties(KEY);
			return new AccountInfo(p["userId"], p["secret"], p["clearSaveData"] == "True");
		}

		public void Save()
		{
			SecureStorage.setProperties(KEY, new Dictionary<string, string> {
				{ "userId", userId }, { "secret", secret }, { "clearSaveData", clearSaveData.ToString() } });
		}

		public static void Delete()
		{
			SecureStorage.removeProperties(KEY);
			SecureStorage.removeProperties(PRIMARY_LOGIN);
		}
	}
}
