/// <summary>
/// The user levels (DLC) menu; as a plain state it shows the menu named like its state.
/// </summary>
public class UserLevelMenuScriptState : MenuState
{
}
