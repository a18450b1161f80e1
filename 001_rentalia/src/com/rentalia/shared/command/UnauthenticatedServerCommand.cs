using com.rentalia.common;

namespace com.rentalia.shared.command
{
	/// <summary>
	/// A command the server takes without an account: GameServerState sends it without one.
	/// </summary>
	public abstract class UnauthenticatedServerCommand : ServerCommand
	{
		public UnauthenticatedServerCommand()
		{
		}

		public UnauthenticatedServerCommand(ServerTime when) : base(when)
		{
		}
	}
}
