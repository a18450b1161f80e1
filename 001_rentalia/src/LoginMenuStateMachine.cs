/*
 * Registers the single Login state and sets menuName before base.Start runs; that state's Init
 * pushes the Login menu.
 */
using UnityEngine;

public class LoginMenuStateMachine : MenuStateMachine 
{
	override public void Start()
	{
		menuStates.Add("Login", new LoginMenuState());

		menuName = "Login";

		base.Start();
	}
}

public class LoginMenuState : MenuState 
{
	public override void Init()
	{
		PushMenu("Login");
	}
}
