/// <summary>
/// The store, opened from another state of the same machine; closing it goes back there.
/// </summary>
public class StoreMenuState : MenuState
{
	private string returnState;

	public StoreMenuState(string returnState)
	{
		this.returnState = returnState;
	}

	public override void Close()
	{
		ChangeState(returnState);
	}
}
