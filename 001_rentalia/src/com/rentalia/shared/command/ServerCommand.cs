using com.rentalia.common;
using com.rentalia.game;

namespace com.rentalia.shared.command
{
	/// <summary>
	/// One action the client takes and the server repeats: the client processes it on its Player at
	/// once, and GameServerState sends its JSON to the server as POST server/commandName().
	/// </summary>
	public abstract class ServerCommand
	{
		public const CommandCode commandCode = CommandCode.UNKNOWN;

		public const string NOTIFICATION_TOKEN = "notification_token";
		public const string PURCHASE_PLATFORM = "purchase_platform";

		public ServerTime when;

		public ServerCommand()
		{
		}

		public ServerCommand(ServerTime when)
		{
			this.when = when;
		}

		public abstract int commandType();

		public abstract string commandName();

		public virtual JsonObjectBuilder buildJson()
		{
			JsonObjectBuilder json = GameServerStateBase.getJsonFactory().createObjectBuilder();
			json.add(ServerTime.TIME_KEY, when.getLong());
			return json;
		}

		public virtual void fromJson(JsonObject json)
		{
			when = new ServerTime(json.getJsonNumber(ServerTime.TIME_KEY).longValue());
		}

		public abstract void internalProcess(Player player, MetricsData additionalMetricsData);
	}
}
