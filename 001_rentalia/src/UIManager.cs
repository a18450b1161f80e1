using System;
using System.Collections.Generic;
using UnityCommon.Singleton;
using UnityEngine;

/// <summary>
/// The UI root: runs one menu state machine at a time, opens popups, blocks touches and changes scenes.
/// </summary>
public class UIManager : SingletonBehaviour<UIManager>
{
	public HUD HUD = new HUD();
	public MapHUD mapHUD = new MapHUD();
	/// <summary>
	/// The level the Game scene plays, set when a menu leaves for "Level:hex".
	/// </summary>
	public string levelHex;

	private MenuStateMachine menuStateMachine;
	/// <summary>
	/// Keys of everything holding touches; the busy spinner that "show" asks for has no view here.
	/// </summary>
	private HashSet<string> touchBlocks = new HashSet<string>();

	public bool CanTouchThrough
	{
		get { return touchBlocks.Count == 0; }
	}

	public void StartMenuState(MenuStateMachine machine)
	{
		if (menuStateMachine != null)
		{
			menuStateMachine.Stop();
		}
		menuStateMachine = machine;
		machine.Start();
	}

	public GameObject CreatePopup(string name)
	{
		return NGUITools.AddChild(gameObject, Resources.Load<GameObject>("Popups/" + name));
	}

	public void TouchScreen(bool on, string key, bool show)
	{
		if (on)
		{
			touchBlocks.Add(key);
		}
		else
		{
			touchBlocks.Remove(key);
		}
	}

	/// <summary>
	/// Closes the running menus and changes scene through the scene transition, fading or not.
	/// </summary>
	public void LoadScene(string scene, bool fade)
	{
		if (menuStateMachine != null)
		{
			menuStateMachine.Stop();
		}
		SceneTransition.Instance.LoadScene(scene, fade);
	}
}

/// <summary>
/// The level's HUD: views showing the powerup buttons listen to ButtonsChanged.
/// </summary>
public class HUD
{
	public event Action ButtonsChanged;

	public void UpdatePowerupButtons()
	{
		if (ButtonsChanged != null)
		{
			ButtonsChanged();
		}
	}
}

/// <summary>
/// The map's HUD: views showing the new sticker and avatar counts listen to its events.
/// </summary>
public class MapHUD
{
	public event Action StickerCountChanged;
	public event Action AvatarCountChanged;

	public void UpdateNewStickerCount()
	{
		if (StickerCountChanged != null)
		{
			StickerCountChanged();
		}
	}

	public void UpdateNewAvatarCount()
	{
		if (AvatarCountChanged != null)
		{
			AvatarCountChanged();
		}
	}
}
