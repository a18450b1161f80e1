using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class DlcTests : IDisposable
{
    const string H1 = "0123456789abcdef0123456789abcdef", H2 = "fedcba9876543210fedcba9876543210";
    readonly string root = Path.Combine(Path.GetTempPath(), "dlc-" + Guid.NewGuid().ToString("N"));
    readonly string dlc;

    public DlcTests()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = Path.Combine(root, "save");
        Application.streamingAssetsPath = Path.Combine(root, "streaming");
        Caching.cachePath = null;
        dlc = Path.Combine(root, "dlc");
        AssetBundleManager.DlcConfigUrl = null;
        ClientData.DlcUrl = null;
        ClientData.DlcComplete = false;
        Write(Application.streamingAssetsPath + "/bundles/android/AssetBundleMap.SA.android.txt", "a;StreamingAssets;1;" + H1 + ";b;DLC;2;" + H1 + ";");
        Write(Application.streamingAssetsPath + "/bundles/android/a.android", "A");
        Write(dlc + "/AssetBundleMap.DLC.android.txt", "b;DLC;3;" + H2 + ";c;DLC;1;" + H1 + ";");
        Write(dlc + "/android/3/b.android", "B3");
        Write(dlc + "/android/1/c.android", "C1");
    }

    public void Dispose()
    {
        Application.persistentDataPath = null;
        Application.streamingAssetsPath = null;
        ClientData.DlcUrl = null;
        Directory.Delete(root, true);
    }

    static void Write(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
    }

    string DlcConfig { get { return new Uri(dlc + "/AssetBundleMap.DLC.android.txt").ToString(); } }

    static void StartManager()
    {
        new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
        AssetBundleManager.Init();
    }

    static string[] Urls(List<WWW> wwws)
    {
        string[] urls = wwws.Select(w => w.url).OrderBy(u => u).ToArray();
        TestHost.StepUntil(() => wwws.All(w => w.isDone));
        wwws.ForEach(w => w.Dispose());
        return urls;
    }

    [Fact]
    public void BundleMapsAddressesAndCache()
    {
        Write(Application.persistentDataPath + "/file/AssetBundleMap.DLC.android.txt", File.ReadAllText(dlc + "/AssetBundleMap.DLC.android.txt"));
        StartManager();
        string sa = "file://" + Application.streamingAssetsPath.Replace('\\', '/');
        Assert.Equal(new[] { Application.streamingAssetsPath + "/bundles/android/a.android" }, Urls(AssetBundleManager.CacheBundles()));

        ClientData.DlcUrl = DlcConfig;
        AssetBundleManager.Init();
        string[] urls = Urls(AssetBundleManager.CacheBundles());
        Assert.Equal(2, urls.Length);
        Assert.EndsWith("/dlc/android/1/c.android", urls[0]);
        Assert.EndsWith("/dlc/android/3/b.android", urls[1]);
        Assert.True(AssetBundleManager.Cached("b") && AssetBundleManager.Cached("c", 1) && !AssetBundleManager.Cached("c", 2));
        Assert.Empty(AssetBundleManager.CacheBundles());

        Assert.Throws<IndexOutOfRangeException>(() => AssetBundleManager.AddAssetBundles("d;DLC;1"));
    }

    [Fact]
    public void LoadedBundleIsSharedAndANewEntryWaitsForItsRelease()
    {
        ClientData.DlcUrl = DlcConfig;
        Write(Application.persistentDataPath + "/file/AssetBundleMap.DLC.android.txt", "c;DLC;1;" + H1 + ";");
        StartManager();
        BundleLoader first = AssetBundleManager.GetAssetBundle("c"), second = AssetBundleManager.GetAssetBundle("c");
        Assert.Same(first, second);
        Assert.Equal(2, first.count);
        TestHost.StepUntil(() => first.www.isDone);
        Assert.Null(first.Error);
        WWW www = first.www;

        Write(dlc + "/android/2/c.android", "C2");
        AssetBundleManager.AddAssetBundles("c;DLC;2;" + H2 + ";");
        Assert.False(AssetBundleManager.Cached("c", 2));
        AssetBundleManager.DisposeAssetBundle(ref first);
        Assert.Null(first);
        Assert.NotNull(www.assetBundle);
        AssetBundleManager.DisposeAssetBundle(ref second);
        Assert.Null(www.assetBundle);
        TestHost.StepUntil(() => AssetBundleManager.Cached("c", 2));
        Assert.Null(AssetBundleManager.GetAssetBundle("missing"));
    }
}
