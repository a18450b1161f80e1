// Stands in for the game's server: an HttpListener on 127.0.0.1 that takes each command as
// POST /<command name> with its JSON and answers a JSON array of response entries
// ({"type": 1, ...} for ok, {"type": 2, "errorId", "errorMsg"} for an error).
using System.Collections.Generic;
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Servers
{
	public class GameServer : LocalServer
	{
		public const int ERROR_UNKNOWN_COMMAND = 1;
		public const int ERROR_NO_ACCOUNT = 2;
		public const int ERROR_BIND_CONFLICT = 3;

		public class Account
		{
			public string id;
			public long diamonds;
			/// <summary>
			/// Resumes the account from the device that made it.
			/// </summary>
			public string secret;
		}

		public class Command
		{
			public string name;
			public string account;
			public JsonNode json;
		}

		public readonly List<Account> accounts = new List<Account>();
		public readonly List<Command> commands = new List<Command>();
		/// <summary>
		/// Platform logins ("platform:id") and the account each is bound to.
		/// </summary>
		public readonly Dictionary<string, Account> logins = new Dictionary<string, Account>();
		/// <summary>
		/// When set, each new day tells the client to update from this address first.
		/// </summary>
		public string updateUrl;
		public string Url { get; private set; }

		public void Start(int port)
		{
			Url = "http://127.0.0.1:" + port;
			Listen(port);
		}

		public Account AddAccount()
		{
			lock (this)
			{
				Account account = new Account { id = "account" + (accounts.Count + 1) };
				accounts.Add(account);
				return account;
			}
		}

		protected override string Answer(HttpListenerRequest request, string body)
		{
			lock (this)
			{
				Command command = new Command { name = request.Url.AbsolutePath.Trim('/'), account = request.Headers["Account"], json = JsonNode.Parse(body) };
				commands.Add(command);
				return JsonSerializer.Serialize(new[] { Answer(command, accounts.Find(a => a.id == command.account)) });
			}
		}

		Dictionary<string, object> Answer(Command command, Account account)
		{
			Dictionary<string, object> ok = new Dictionary<string, object> { { "type", 1 } };
			switch (command.name)
			{
				case "notification_token":
					return ok;
				case "add_diamonds":
					if (account == null) return Error(ERROR_NO_ACCOUNT, "no account");
					account.diamonds += (long)command.json["amount"];
					return ok;
				case "new_day":
					if (account == null) return Error(ERROR_NO_ACCOUNT, "no account");
					ok["diamonds"] = account.diamonds;
					if (updateUrl != null) ok["update_url"] = updateUrl;
					return ok;
				case "wipe_save_data":
					if (account == null) return Error(ERROR_NO_ACCOUNT, "no account");
					account.diamonds = 0;
					return ok;
			}
			return AccountAnswer(command.name, command.json) ?? Error(ERROR_UNKNOWN_COMMAND, "unknown command " + command.name);
		}

		/// <summary>
		/// The account commands: create one, resume one by its secret or by a platform login bound
		/// to it, bind a platform login to one, find the accounts bound to a platform login.
		/// </summary>
		Dictionary<string, object> AccountAnswer(string name, JsonNode json)
		{
			string login = json["platform"] + ":" + json["platform_id"];
			Account account = json["platform"] != null && name != "account_bind" ? logins.GetValueOrDefault(login)
				: accounts.Find(a => a.id == (string)json["user_id"] && a.secret == (string)json["secret"]);
			switch (name)
			{
				case "account_create":
					account = AddAccount();
					account.secret = System.Guid.NewGuid().ToString("N");
					break;
				case "account_find":
					return new Dictionary<string, object> { { "type", 1 }, { "accounts", account == null ? new string[0] : new[] { account.id } } };
				case "account_bind":
					if (account != null && logins.GetValueOrDefault(login, account) != account) return Error(ERROR_BIND_CONFLICT, "ERROR_SOLVEDEX_AUTH_BIND_CONFLICT");
					if (account != null) logins[login] = account;
					break;
				case "account_resume":
					break;
				default:
					return null;
			}
			if (account == null) return Error(ERROR_NO_ACCOUNT, "ERROR_SOLVEDEX_AUTH_NO_ACCOUNT");
			return new Dictionary<string, object> { { "type", 1 }, { "user_id", account.id }, { "secret", account.secret } };
		}

		static Dictionary<string, object> Error(int id, string message)
		{
			return new Dictionary<string, object> { { "type", 2 }, { "errorId", id }, { "errorMsg", message } };
		}
	}
}
