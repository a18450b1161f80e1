/*
 * Sends a notification token and its platform string as a server command that needs no
 * authentication, writing both beside the base command fields in JSON, and only logs a debug line
 * when processed.
 */
using com.rentalia.common;
using com.rentalia.game;
using com.rentalia.shared;

namespace com.rentalia.shared.command
{
	public class GameNotificationToken : UnauthenticatedServerCommand
	{
		public new const CommandCode commandCode = CommandCode.NOTIFICATION_TOKEN;
		
		protected string token;
		protected string platform;
		
		public GameNotificationToken(ServerTime when, string t, string p) : base(when)
		{
			token = t;
			platform = p;
		}
		
		/// <summary>
		/// Leaves token and platform null until fromJson fills them.
		/// </summary>
		public GameNotificationToken() {}
		
		public override int commandType()
		{
			return (int)commandCode;
		}
		
		public override string commandName()
		{
			return "notification_token";
		}
		
		public override JsonObjectBuilder buildJson()
		{
			JsonObjectBuilder ret = base.buildJson();
			// fromJson reads these two values back under the same keys, so the keys must stay in
			// step.
			ret.add(NOTIFICATION_TOKEN, token);
			ret.add(PURCHASE_PLATFORM, platform);
			return ret;
		}
		
		public override void fromJson(JsonObject json)
		{
			base.fromJson(json);
			token = json.getString(NOTIFICATION_TOKEN);
			platform = json.getString(PURCHASE_PLATFORM);
		}
			
		public override void internalProcess(Player player, MetricsData additionalMetricsData)
		{
			// Only logs the command time; the token, player and metrics data go unused here.
			GameServerState.debugPrintCommand("Sending Notifcation Token command at time: {0}", when.getLong());
		}
	}
}
