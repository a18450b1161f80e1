// Stand-in for Android's runtime permissions as the support library reaches them (ContextCompat,
// ActivityCompat): a permission is granted once the user allows it in the system prompt; the host (or
// a test) gives the user's answer.
using System.Collections.Generic;

namespace android.support.v4.content
{
    public static class ContextCompat
    {
        public const int PERMISSION_GRANTED = 0, PERMISSION_DENIED = -1;

        public static int checkSelfPermission(android.app.Activity activity, string permission)
        {
            return android.support.v4.app.ActivityCompat.granted.Contains(permission) ? PERMISSION_GRANTED : PERMISSION_DENIED;
        }
    }
}

namespace android.support.v4.app
{
    public static class ActivityCompat
    {
        /// <summary>Host hook: the user's answer when the system prompt asks for a permission.</summary>
        public static bool userAllows = true;
        internal static readonly HashSet<string> granted = new HashSet<string>();

        public static void requestPermissions(android.app.Activity activity, string[] permissions, int requestCode)
        {
            if (userAllows)
                granted.UnionWith(permissions);
        }
    }
}
