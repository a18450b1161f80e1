using com.rentalia.common;
using com.rentalia.shared;

namespace com.rentalia.game
{
	/// <summary>
	/// Starts the player's day with the server: the answer brings the account's diamonds and, when
	/// the client must update first, the address to update from.
	/// </summary>
	public class NewDay
	{
		public static readonly NewDay Instance = new NewDay();

		public static ServerTime NowTime()
		{
			return new ServerTime(SystemTime.GetTimeInMs());
		}

		/// <summary>
		/// Raises GameServerState.CommandRequestComplete with the outcome.
		/// </summary>
		public void HandleNewDay()
		{
			GameServerState state = GameServerState.Instance;
			JsonObjectBuilder json = GameServerStateBase.getJsonFactory().createObjectBuilder();
			json.add(ServerTime.TIME_KEY, NowTime().getLong());
			state.send("new_day", json.build().toString(), true, delegate(JsonArray answer)
			{
				bool success = !GameServerState.failed(answer);
				if (success)
				{
					JsonObject day = answer.getJsonObject(0);
					PlayerStats.Diamonds = day.getJsonNumber("diamonds").longValue();
					state.forceUpdate = day.containsKey("update_url");
					state.updateClientURL = state.forceUpdate ? day.getString("update_url") : null;
				}
				state.requestComplete(success);
			});
		}
	}
}
