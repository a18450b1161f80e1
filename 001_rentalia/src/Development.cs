/*
 * Destroys its own GameObject as soon as it wakes, then unloads assets nothing references.
 */
using UnityEngine;

public class Development : MonoBehaviour 
{	
	void Awake()
	{
		DestroyImmediate(this.gameObject);
		Resources.UnloadUnusedAssets();
	}	
}
