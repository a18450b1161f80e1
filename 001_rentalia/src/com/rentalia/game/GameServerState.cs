using System;
using System.Collections.Generic;
using System.Text;
using com.rentalia.common;
using com.rentalia.shared;
using com.rentalia.shared.command;

namespace com.rentalia.game
{
	/// <summary>
	/// The client's side of the game server: commands are processed on the local Player at once and
	/// kept until processUnprocessedCommands sends them, one POST server/commandName() each, in
	/// order. The answer is a JSON array of response entries; any error entry fails the request.
	/// </summary>
	public class GameServerState : GameServerStateBase
	{
		public class CommandRequestEventArgs : EventArgs
		{
			public bool success;
		}

		public delegate void CommandRequestCompleteHandler(CommandRequestEventArgs args);

		public static readonly GameServerState Instance = new GameServerState();

		public event Action<ServerCommand> OnCommandExecuted;
		public event CommandRequestCompleteHandler CommandRequestComplete;

		public bool requestNewDay;
		public bool pressedPlay;
		public bool forceUpdate;
		public string updateClientURL;
		/// <summary>
		/// The signed-in account, sent with every command that needs one; null when signed out.
		/// </summary>
		public string accountId;

		private IWebRequestFactory webRequestFactory = new SOLVEDEXWebRequestFactory();
		private Player player = new Player();
		private List<ServerCommand> unprocessedCommands = new List<ServerCommand>();

		public Player getPlayer()
		{
			return player;
		}

		public void commandExecute(ServerCommand command)
		{
			command.internalProcess(player, null);
			unprocessedCommands.Add(command);
		}

		public bool hasUnprocessedCommands()
		{
			return unprocessedCommands.Count > 0;
		}

		/// <summary>
		/// Sends the kept commands one after another; a command leaves the list once the server took
		/// it, so after a failure the rest are sent again next time.
		/// </summary>
		public void processUnprocessedCommands()
		{
			if (unprocessedCommands.Count == 0)
			{
				requestComplete(true);
				return;
			}
			ServerCommand command = unprocessedCommands[0];
			send(command.commandName(), command.buildJson().build().toString(), !(command is UnauthenticatedServerCommand), delegate(JsonArray answer)
			{
				if (failed(answer))
				{
					requestComplete(false);
					return;
				}
				unprocessedCommands.Remove(command);
				if (OnCommandExecuted != null)
				{
					OnCommandExecuted(command);
				}
				processUnprocessedCommands();
			});
		}

		/// <summary>
		/// Forgets the signed-in account: its pending commands and what the server said about it.
		/// </summary>
		public void ClearAccountData()
		{
			unprocessedCommands.Clear();
			accountId = null;
			forceUpdate = false;
			updateClientURL = null;
		}

		public static void debugPrintCommand(string format, params object[] args)
		{
			SOLVEDEXDebug.Log(string.Format(format, args));
		}

		internal void requestComplete(bool success)
		{
			if (CommandRequestComplete != null)
			{
				CommandRequestComplete(new CommandRequestEventArgs { success = success });
			}
		}

		/// <summary>
		/// Posts the JSON to the game server and hands back the answer's entries, or null when the
		/// request failed.
		/// </summary>
		internal void send(string name, string json, bool withAccount, Action<JsonArray> onAnswer)
		{
			IWebRequest request = webRequestFactory.Create("POST", ClientData.GameServerUrl + "/" + name, Encoding.UTF8.GetBytes(json));
			request.headers.Add("Content-Type", "application/json");
			if (withAccount && accountId != null)
			{
				request.headers.Add("Account", accountId);
			}
			request.Send(delegate(IWebRequest done)
			{
				if (done.exception != null || done.response.status != 200)
				{
					SOLVEDEXDebug.LogError("Game server request failed");
					onAnswer(null);
					return;
				}
				onAnswer(JsonReader.createReader(Encoding.UTF8.GetString(done.response.Bytes)).readArray());
			});
		}

		/// <summary>
		/// True when there is no answer or the server answered with an error entry.
		/// </summary>
		internal static bool failed(JsonArray answer)
		{
			for (int i = 0; answer != null && i < answer.size(); ++i)
			{
				JsonObject entry = answer.getJsonObject(i);
				if (entry.getInt(ResponseData.RESPONSE_TYPE_KEY) == ResponseID.RESPONSE_ERROR)
				{
					ResponseError error = new ResponseError();
					error.fromJson(entry);
					SOLVEDEXDebug.LogError("Game server error " + error.errorId + ": " + error.message);
					return true;
				}
			}
			return answer == null;
		}
	}
}
