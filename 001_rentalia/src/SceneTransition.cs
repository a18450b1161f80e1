using System;
using System.Collections;
using UnityCommon.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs scene changes: fades out, loads the scene, fades in, then reports completion.
/// </summary>
public class SceneTransition : SingletonBehaviour<SceneTransition>
{
	public float fadeTime = 0.5f;

	private bool running;
	private Action onTransitionComplete;

	public void LoadScene(string scene, bool fade)
	{
		running = true;
		StartCoroutine(Run(scene, fade ? fadeTime : 0f));
	}

	private IEnumerator Run(string scene, float fade)
	{
		yield return new WaitForSeconds(fade);
		SceneManager.LoadScene(scene);
		yield return new WaitForSeconds(fade);
		running = false;
		Action complete = onTransitionComplete;
		onTransitionComplete = null;
		if (complete != null)
		{
			complete();
		}
	}

	/// <summary>
	/// Calls back when the running transition completes, or at once when none runs.
	/// </summary>
	public void SetOnTransitionComplete(Action callback)
	{
		if (running)
		{
			onTransitionComplete += callback;
		}
		else
		{
			callback();
		}
	}
}
