/// <summary>
/// The buttons of the new day flow's "NewDay Failed" and "Update Client" views; each one calls the
/// flow's "NewDay" state.
/// </summary>
public class NewDayFailedMenu : MenuScript
{
	NewDayPopupState NewDayState
	{
		get { return (NewDayPopupState)menuState.machine.menuStates["NewDay"]; }
	}

	public void Retry()
	{
		NewDayState.Retry();
	}

	public void Cancel()
	{
		NewDayState.Cancel();
	}

	public void UpdateClient()
	{
		NewDayState.UpdateClient();
	}

	public void RetryDLC()
	{
		NewDayState.RetryDLC();
	}
}
