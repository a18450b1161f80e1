// Stands in for NGUI's layout components: UITable, UIGrid and UIScrollView.
using UnityEngine;

public class UITable : MonoBehaviour
{
	public float cellHeight = 100f;

	/// <summary>Stacks the active children top down in their order.</summary>
	public void Reposition()
	{
		NGUITools.Lay(transform, new Vector3(0f, -cellHeight, 0f));
	}
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	/// <summary>Puts the active children side by side in their order.</summary>
	public void Reposition()
	{
		NGUITools.Lay(transform, new Vector3(cellWidth, 0f, 0f));
	}
}

public class UIScrollView : MonoBehaviour
{
	/// <summary>Scrolls back to the start of the content.</summary>
	public void ResetPosition()
	{
		transform.localPosition = Vector3.zero;
	}
}
