namespace com.rentalia.shared.command
{
	/// <summary>
	/// Each command's number, which commandType returns; the numbers must not change.
	/// </summary>
	public enum CommandCode
	{
		UNKNOWN = 0,
		ADD_DIAMONDS = 1,
		NOTIFICATION_TOKEN = 2,
		WIPE_SAVE_DATA = 35
	}
}
