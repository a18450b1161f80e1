using UnityEngine;

namespace UnityCommon.Util
{
  public static class Utils
  {
    /// <summary>
    /// The folder shipped files are read from, ending in a slash so names can be appended.
    /// </summary>
    public static string GetResourceDir()
    {
      return Application.streamingAssetsPath + "/";
    }
  }
}
