using System;
using System.Collections;
using UnityCommon.Singleton;
using UnityEngine;

/// <summary>
/// Plays music tracks; one source has focus, the others fade out.
/// </summary>
public class Music : SingletonBehaviour<Music>
{
	public MusicSource musicSourceFocus;

	/// <summary>
	/// One track on its own AudioSource.
	/// </summary>
	public class MusicSource
	{
		public AudioSource source;
		/// <summary>
		/// Set when the source goes away once it has faded out.
		/// </summary>
		public bool removeFlag;

		public void Play(bool loop)
		{
			source.loop = loop;
			source.Play();
		}
	}

	/// <summary>
	/// Loads the clip Resources/name and hands back a source for it.
	/// </summary>
	public void GetMusic(string name, Action<MusicSource> callback)
	{
		MusicSource music = new MusicSource();
		music.source = gameObject.AddComponent<AudioSource>();
		music.source.clip = Resources.Load<AudioClip>(name);
		callback(music);
	}

	/// <summary>
	/// Fades the focused source out and this one in; without crossFade it comes in after the other is out.
	/// </summary>
	public void Focus(MusicSource music, float fadeOut, float fadeIn, bool crossFade)
	{
		if (musicSourceFocus != null && musicSourceFocus != music)
		{
			StartCoroutine(Fade(musicSourceFocus, 0f, fadeOut, 0f));
		}
		musicSourceFocus = music;
		music.source.volume = 0f;
		StartCoroutine(Fade(music, 1f, fadeIn, crossFade ? 0f : fadeOut));
	}

	private IEnumerator Fade(MusicSource music, float to, float time, float delay)
	{
		yield return new WaitForSeconds(delay);
		float from = music.source.volume;
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			music.source.volume = from + (to - from) * t / time;
			yield return null;
		}
		music.source.volume = to;
		if (to == 0f && music.removeFlag && music != musicSourceFocus)
		{
			Destroy(music.source);
		}
	}
}
