/*
 * Reads the installed Android package's version name and version code through JNI, and exposes a
 * build revision number kept in a ScriptableObject asset. Both version methods walk the same
 * chain: the Unity player's current activity, its package manager and package name, then the
 * package info. They dispose every Java handle, newest first, before returning. The revision asset
 * is loaded from Resources on first access to Instance and cached in a static field.
 */
using UnityEngine;

[AdvancedInspector.AdvancedInspector( ShowScript = false )]
public class ClientVersion : ScriptableObject
{
  static ClientVersion instance;

  const string VERSION_FILE = "version";

  [AdvancedInspector.Inspect]
  [AdvancedInspector.FieldEditor("SVNRevisionFieldEditor")]
  public int revision = 0;

  public static string GetClientVersionString()
  {
    AndroidJavaClass UnityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    AndroidJavaObject activity = UnityClass.GetStatic<AndroidJavaObject>("currentActivity");
    AndroidJavaObject pm = activity.Call<AndroidJavaObject>("getPackageManager");
    AndroidJavaObject packageName = activity.Call<AndroidJavaObject>("getPackageName");
    // The flags argument 0 asks for the basic package info only, which is enough for versionName
    // and versionCode.
    AndroidJavaObject packageInfo = pm.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);

    string s = packageInfo.Get<string>("versionName");

    packageInfo.Dispose();
    packageName.Dispose();
    pm.Dispose();
    activity.Dispose();
    UnityClass.Dispose();

    return s;
  }

  public static string GetClientBuild()
  {
    AndroidJavaClass UnityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    AndroidJavaObject activity = UnityClass.GetStatic<AndroidJavaObject>("currentActivity");
    AndroidJavaObject pm = activity.Call<AndroidJavaObject>("getPackageManager");
    AndroidJavaObject packageName = activity.Call<AndroidJavaObject>("getPackageName");
    AndroidJavaObject packageInfo = pm.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);

    int code = packageInfo.Get<int>("versionCode");

    packageInfo.Dispose();
    packageName.Dispose();
    pm.Dispose();
    activity.Dispose();
    UnityClass.Dispose();

    // The integer versionCode is formatted as a plain decimal string, so a code of 42 returns
    // "42".
    return string.Format("{0}", code);
  }

  public static ClientVersion Instance
  {
    get
    {
      // ReferenceEquals checks only the C# reference and bypasses Unity's overloaded null test.
      if( object.ReferenceEquals( instance, null ) )
      {
        // If no asset named "version" exists under Resources, Load returns null and the field
        // stays null. The next access tries again, and Revision then throws a
        // NullReferenceException.
        instance = Resources.Load<ClientVersion>(VERSION_FILE);
      }
      return instance;
    }
  }

  public static int Revision
  {
    get
    {
      return Instance.revision;
    }
  }
}
