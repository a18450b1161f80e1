using System.Collections;
using UnityEngine;

/// <summary>
/// The script of a menu view, run by the MenuState that pushed it.
/// </summary>
public class MenuScript : MonoBehaviour
{
	public MenuState menuState;

	public virtual void Close()
	{
		menuState.Close();
	}

	public virtual void OnTransIn()
	{
	}

	public virtual void OnTransOut()
	{
	}

	/// <summary>
	/// Waits one frame, so the menu's Start has run, then plays the transition in.
	/// </summary>
	public IEnumerator TransIn()
	{
		yield return null;
		OnTransIn();
	}

	/// <summary>
	/// Leaves the menu for "Scene:name", or for "Level:hex", which plays that level in the Game scene.
	/// </summary>
	public void StartTransOut(string target)
	{
		OnTransOut();
		string[] parts = target.Split(':');
		UIManager.Instance.levelHex = parts[0] == "Level" ? parts[1] : null;
		UIManager.Instance.LoadScene(parts[0] == "Level" ? "Game" : parts[1], true);
	}
}
