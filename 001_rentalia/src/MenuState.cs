using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One state of a MenuStateMachine, showing the menus it pushes.
/// </summary>
public class MenuState
{
	public MenuStateMachine machine;
	public string name;
	private List<MenuScript> menus = new List<MenuScript>();

	public MenuScript CurrentMenuScript
	{
		get { return menus.Count > 0 ? menus[menus.Count - 1] : null; }
	}

	/// <summary>
	/// A plain state shows the menu named like the state.
	/// </summary>
	public virtual void Init()
	{
		PushMenu(name);
	}

	/// <summary>
	/// Shows the view Menus/name under the UI, run by this state; its transition in plays once it has started.
	/// </summary>
	public void PushMenu(string name)
	{
		GameObject go = NGUITools.AddChild(UIManager.Instance.gameObject, Resources.Load<GameObject>("Menus/" + name));
		MenuScript menu = go.GetComponent<MenuScript>();
		menu.menuState = this;
		menus.Add(menu);
		menu.StartCoroutine(menu.TransIn());
	}

	public void ChangeState(string name)
	{
		machine.ChangeState(name);
	}

	/// <summary>
	/// Closing a state ends its machine's flow.
	/// </summary>
	public virtual void Close()
	{
		machine.Stop();
	}

	public void Leave()
	{
		foreach (MenuScript menu in menus)
		{
			Object.Destroy(menu.gameObject);
		}
		menus.Clear();
	}
}
