using com.rentalia.common;
using com.rentalia.game;

namespace com.rentalia.shared.command
{
	/// <summary>
	/// Adds diamonds (or takes them with a negative amount) on the server's account. The caller
	/// changes the local count itself.
	/// </summary>
	public class GameAddDiamonds : ServerCommand
	{
		public new const CommandCode commandCode = CommandCode.ADD_DIAMONDS;
		public const string AMOUNT = "amount";

		protected int amount;

		public GameAddDiamonds(int amount, ServerTime when) : base(when)
		{
			this.amount = amount;
		}

		public override int commandType()
		{
			return (int)commandCode;
		}

		public override string commandName()
		{
			return "add_diamonds";
		}

		public override JsonObjectBuilder buildJson()
		{
			JsonObjectBuilder ret = base.buildJson();
			ret.add(AMOUNT, amount);
			return ret;
		}

		public override void internalProcess(Player player, MetricsData additionalMetricsData)
		{
			GameServerState.debugPrintCommand("Adding {0} diamonds at time: {1}", amount, when.getLong());
		}
	}
}
