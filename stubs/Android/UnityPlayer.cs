// Stand-in for the Android device as Unity's player reaches it: UnityPlayer.currentActivity, its
// PackageManager and the running program's PackageInfo. The installed package is the running program:
// its name is the entry assembly's name, versionName its informational version (else its version),
// and versionCode is major*10000 + minor*100 + build of the assembly version.
using System;
using System.Reflection;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static readonly android.app.Activity currentActivity = new android.app.Activity();
    }
}

namespace android.app
{
    public class Activity
    {
        public android.content.pm.PackageManager getPackageManager() { return new android.content.pm.PackageManager(); }
        public string getPackageName() { return Assembly.GetEntryAssembly().GetName().Name; }
    }
}

namespace android.content.pm
{
    public class PackageManager
    {
        public PackageInfo getPackageInfo(string packageName, int flags)
        {
            Assembly program = Assembly.GetEntryAssembly();
            if (packageName != program.GetName().Name)
                throw new ArgumentException("NameNotFoundException: " + packageName);
            Version v = program.GetName().Version;
            return new PackageInfo
            {
                versionName = program.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? v.ToString(),
                versionCode = v.Major * 10000 + v.Minor * 100 + v.Build
            };
        }
    }

    public class PackageInfo
    {
        public string versionName;
        public int versionCode;
    }
}
