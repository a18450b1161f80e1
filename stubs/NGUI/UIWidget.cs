// Stands in for NGUI's widgets: each holds the values the game sets.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width;
}

public class UILabel : UIWidget
{
	public string text;
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;

	/// <summary>Sizes the widget to its sprite; the blank sprites here have no pixel size, so it keeps its own.</summary>
	public void MakePixelPerfect()
	{
	}
}
