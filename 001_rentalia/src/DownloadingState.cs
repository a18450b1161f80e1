/// <summary>
/// Shows the DLC download; when its menu closes, a good download goes to the map and a failed one to "NewDay Failed".
/// </summary>
public class DownloadingState : MenuState
{
	public bool success;

	public override void Close()
	{
		if (!success)
		{
			ChangeState("NewDay Failed");
			return;
		}
		NewDayPopupState.Success();
		CurrentMenuScript.StartTransOut("Scene:GameMap");
	}
}
