// Stands in for NGUI's NGUITools helpers.
using UnityEngine;

public static class NGUITools
{
	static AudioSource audioSource;

	/// <summary>Makes a copy of the prefab as the parent's child.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		return (GameObject)Object.Instantiate(prefab, parent.transform);
	}

	public static void DestroyChildren(Transform t)
	{
		while (t.childCount != 0)
		{
			Transform child = t.GetChild(0);
			child.SetParent(null);
			Object.Destroy(child.gameObject);
		}
	}

	/// <summary>Plays the clip on the one UI AudioSource.</summary>
	public static AudioSource PlaySound(AudioClip clip)
	{
		if (audioSource == null)
		{
			audioSource = new GameObject("NGUI Sound").AddComponent<AudioSource>();
		}
		audioSource.PlayOneShot(clip);
		return audioSource;
	}

	internal static void Lay(Transform t, Vector3 step)
	{
		int i = 0;
		foreach (Transform child in t)
		{
			if (child.gameObject.activeSelf)
			{
				child.localPosition = step * i++;
			}
		}
	}
}
