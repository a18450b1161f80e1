/// <summary>
/// The new day flow: "NewDay" sends what is pending and the new day, then goes on or to the
/// "NewDay Failed", "Update Client" or "Downloading" state.
/// </summary>
public class NewDayPopupMachine : MenuStateMachine
{
	public override void Start()
	{
		menuStates.Add("NewDay", new NewDayPopupState());
		menuStates.Add("NewDay Failed", new MenuState());
		menuStates.Add("Update Client", new MenuState());
		menuStates.Add("Downloading", new DownloadingState());
		menuName = "NewDay";
		base.Start();
	}

	/// <summary>
	/// Opens the flow; onSuccess is called when it ends well, replacing earlier callbacks or added to them.
	/// </summary>
	public static void LaunchNewDay(NewDayPopupState.OnSuccess onSuccess, bool replace)
	{
		if (replace)
		{
			NewDayPopupState.onSuccess = onSuccess;
		}
		else
		{
			NewDayPopupState.onSuccess += onSuccess;
		}
		UIManager.Instance.StartMenuState(new NewDayPopupMachine());
	}
}
