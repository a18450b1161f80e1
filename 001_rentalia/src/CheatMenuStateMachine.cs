/*
 * Registers the Cheat and UserLevels menu states, starting on Cheat, before base.Start runs;
 * CheatMenuState.DLC switches to UserLevels.
 */
using UnityEngine;

public class CheatMenuStateMachine : MenuStateMachine
{
	public override void Start()
	{
		menuStates.Add("Cheat", new CheatMenuState());
		menuStates.Add("UserLevels", new UserLevelMenuScriptState());
		menuName = "Cheat";

		base.Start();
	}
}

public class CheatMenuState : MenuState
{
	public override void Init()
	{
		PushMenu("Cheat Menu");
	}
	
	public void DLC()
	{
		ChangeState("UserLevels");
	}
}
