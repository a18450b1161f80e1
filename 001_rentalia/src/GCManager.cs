/// <summary>
/// Game Center exists only on iOS; on this platform no player is ever signed in.
/// </summary>
public static class GCManager
{
	public static bool isAuthenticated()
	{
		return false;
	}

	public static string playerIdentifier()
	{
		return string.Empty;
	}

	public static string playerAlias()
	{
		return string.Empty;
	}
}
