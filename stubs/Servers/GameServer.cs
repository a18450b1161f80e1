// Stands in for the game's server: an HttpListener on 127.0.0.1 that takes each command as
// POST /<command name> with its JSON and answers a JSON array of response entries
// ({"type": 1, ...} for ok, {"type": 2, "errorId", "errorMsg"} for an error).
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace Servers
{
	public class GameServer
	{
		public const int ERROR_UNKNOWN_COMMAND = 1;
		public const int ERROR_NO_ACCOUNT = 2;

		public class Account
		{
			public string id;
			public long diamonds;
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
		/// When set, each new day tells the client to update from this address first.
		/// </summary>
		public string updateUrl;
		public string Url { get; private set; }

		HttpListener listener;

		public void Start(int port)
		{
			Url = "http://127.0.0.1:" + port;
			listener = new HttpListener();
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Close();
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

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (HttpListenerException) { return; }
				catch (System.ObjectDisposedException) { return; }
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				string answer;
				lock (this)
				{
					Command command = new Command { name = context.Request.Url.AbsolutePath.Trim('/'), account = context.Request.Headers["Account"], json = JsonNode.Parse(body) };
					commands.Add(command);
					answer = JsonSerializer.Serialize(new[] { Answer(command, accounts.Find(a => a.id == command.account)) });
				}
				byte[] bytes = Encoding.UTF8.GetBytes(answer);
				context.Response.ContentType = "application/json";
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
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
			}
			return Error(ERROR_UNKNOWN_COMMAND, "unknown command " + command.name);
		}

		static Dictionary<string, object> Error(int id, string message)
		{
			return new Dictionary<string, object> { { "type", 2 }, { "errorId", id }, { "errorMsg", message } };
		}
	}
}
