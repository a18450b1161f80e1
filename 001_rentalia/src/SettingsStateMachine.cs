using socialmanager;

/// <summary>
/// The settings menu, opened from the main menu with its social center.
/// </summary>
public class SettingsStateMachine : MenuStateMachine
{
	public SocialCenter socialCenter;

	public override void Start()
	{
		menuStates.Add("Settings", new MenuState());
		menuName = "Settings";
		base.Start();
	}
}
