using System.Collections.Generic;

/// <summary>
/// A menu flow: named states, one of them current. Start enters the state named menuName.
/// </summary>
public class MenuStateMachine
{
	public Dictionary<string, MenuState> menuStates = new Dictionary<string, MenuState>();
	public string menuName;
	public MenuState currentState;

	public virtual void Start()
	{
		ChangeState(menuName);
	}

	/// <summary>
	/// Leaves the current state (its menus go) and enters the named one.
	/// </summary>
	public void ChangeState(string name)
	{
		if (currentState != null)
		{
			currentState.Leave();
		}
		currentState = menuStates[name];
		currentState.machine = this;
		currentState.name = name;
		currentState.Init();
	}

	public virtual void Stop()
	{
		if (currentState != null)
		{
			currentState.Leave();
			currentState = null;
		}
	}
}
