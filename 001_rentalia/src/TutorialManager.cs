using UnityCommon.Singleton;

/// <summary>
/// Holds the tutorial's asset bundle while a tutorial shows it.
/// </summary>
public class TutorialManager : SingletonBehaviour<TutorialManager>
{
	BundleLoader tutorialBundle;

	public void unloadAssetBundle()
	{
		if (tutorialBundle != null)
		{
			AssetBundleManager.DisposeAssetBundle(ref tutorialBundle);
		}
	}
}
