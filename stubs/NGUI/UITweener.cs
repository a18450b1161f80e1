// Stands in for NGUI's tweens: UITweener and TweenAlpha.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float factor;

	/// <summary>Plays the tween from its start.</summary>
	public void PlayForward()
	{
		factor = 0f;
		enabled = true;
		OnUpdate(factor);
	}

	protected void Update()
	{
		factor = System.Math.Min(1f, factor + Time.deltaTime / duration);
		OnUpdate(factor);
		if (factor >= 1f)
		{
			enabled = false;
		}
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener
{
	public float from = 0f;
	public float to = 1f;
	public float value;

	protected override void OnUpdate(float factor)
	{
		value = from + (to - from) * factor;
	}
}
