using UnityEngine;

/// <summary>
/// A popup opened by UIManager.CreatePopup; it holds touches below it until it closes.
/// </summary>
public class BasicPopup : MenuScript
{
	public UILabel title;

	public void Start()
	{
		UIManager.Instance.TouchScreen(true, TouchKey(), false);
	}

	public override void Close()
	{
		UIManager.Instance.TouchScreen(false, TouchKey(), false);
		Destroy(gameObject);
	}

	private string TouchKey()
	{
		return "Popup" + GetHashCode();
	}
}
