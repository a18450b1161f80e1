using com.rentalia.common;
using com.rentalia.game;

namespace com.rentalia.shared.command
{
	/// <summary>
	/// Wipes the player's save; whoever listens to OnCommandExecuted clears the account data.
	/// </summary>
	public class GameWipeSaveData : ServerCommand
	{
		public new const CommandCode commandCode = CommandCode.WIPE_SAVE_DATA;

		public GameWipeSaveData(ServerTime when) : base(when)
		{
		}

		public override int commandType()
		{
			return (int)commandCode;
		}

		public override string commandName()
		{
			return "wipe_save_data";
		}

		public override void internalProcess(Player player, MetricsData additionalMetricsData)
		{
			GameServerState.debugPrintCommand("Wiping save data at time: {0}", when.getLong());
		}
	}
}
