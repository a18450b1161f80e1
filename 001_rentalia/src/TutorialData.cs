/// <summary>
/// The tutorials the player has seen, kept in the player's save.
/// </summary>
public static class TutorialData
{
	public static void ClearTutorialSave()
	{
		PlayerStats.data.tutorialsSeen.Clear();
		PlayerStats.Save();
	}
}
