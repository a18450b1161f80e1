using UnityEngine;

/// <summary>
/// The client's settings, read from Resources/ClientData.json; a host or test may set them.
/// </summary>
public static class ClientData
{
	public class Settings : ScriptableObject
	{
		public string gameServerUrl;
		public string dlcUrl;
		public bool dlcComplete;
	}

	static Settings settings = Resources.Load<Settings>("ClientData");

	public static string GameServerUrl = settings.gameServerUrl;
	public static string DlcUrl = settings.dlcUrl;
	public static bool DlcComplete = settings.dlcComplete;

	public static string GetDlcUrl()
	{
		return DlcUrl;
	}

	public static void SetDlcComplete(bool complete)
	{
		DlcComplete = complete;
	}

	/// <summary>
	/// True while DLC is still missing: a DLC address is set and its download has not completed.
	/// </summary>
	public static bool DlcRequired()
	{
		return !string.IsNullOrEmpty(DlcUrl) && !DlcComplete;
	}
}
