/*
 * Exercises the asset bundle manager and the level downloader against bundle maps and bundle files
 * written into a fresh temporary tree. The constructor resets the engine, points the save and
 * streaming-assets paths into that tree, and clears the static DLC settings. It then writes a
 * streaming map (a in StreamingAssets, b as DLC version 2), a DLC map (b version 3, c version 1)
 * and the matching bundle files. Dispose restores the save path and deletes the tree. Each test
 * starts a manager, runs engine frames through TestHost until the downloads settle, and checks
 * what was fetched, cached, shared and released.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using UnityEngine.SceneManagement;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in one xUnit collection never run in parallel, which matters because every test here
/// rewrites static engine and client state.
/// </summary>
[Collection("Engine")]
public class DlcTests : IDisposable
{
    /// <summary>
    /// Two distinct values for the fourth field of a map entry; the maps are read as repeating
    /// name;location;version;hash; groups.
    /// </summary>
    const string H1 = "0123456789abcdef0123456789abcdef", H2 = "fedcba9876543210fedcba9876543210";
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own directory under the
    /// temp path.
    /// </summary>
    readonly string root = Path.Combine(Path.GetTempPath(), "dlc-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Field initializers run before the constructor body, so saved holds the save path from before
    /// the constructor replaces it.
    /// </summary>
    readonly string dlc, saved = Application.persistentDataPath;

    public DlcTests()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = Path.Combine(root, "save");
        Application.streamingAssetsPath = Path.Combine(root, "streaming");
        dlc = Path.Combine(root, "dlc");
        AssetBundleManager.DlcConfigUrl = null;
        ClientData.DlcUrl = null;
        ClientData.DlcComplete = false;
        // The streaming map lists b at version 2 while the DLC map lists it at 3;
        // BundleMapsAddressesAndCache expects version 3 to be fetched.
        Write(Application.streamingAssetsPath + "/bundles/android/AssetBundleMap.SA.android.txt", "a;StreamingAssets;1;" + H1 + ";b;DLC;2;" + H1 + ";");
        Write(Application.streamingAssetsPath + "/bundles/android/a.android", "A");
        Write(dlc + "/AssetBundleMap.DLC.android.txt", "b;DLC;3;" + H2 + ";c;DLC;1;" + H1 + ";");
        // Bundle files sit at <dlc>/android/<version>/<name>.android, the shape the expected URLs
        // end with.
        Write(dlc + "/android/3/b.android", "B3");
        Write(dlc + "/android/1/c.android", "C1");
    }

    public void Dispose()
    {
        Application.persistentDataPath = saved;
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

    /// <summary>
    /// The URLs are read and sorted before waiting, so the comparison does not depend on request
    /// order; each request is disposed once all are done.
    /// </summary>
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
        // Places a copy of the DLC map in the save folder, as a map kept from an earlier download.
        Write(Application.persistentDataPath + "/file/AssetBundleMap.DLC.android.txt", File.ReadAllText(dlc + "/AssetBundleMap.DLC.android.txt"));
        StartManager();
        string sa = "file://" + Application.streamingAssetsPath.Replace('\\', '/');
        // With no DLC URL set, only a is fetched, and from its plain streaming path.
        Assert.Equal(new[] { Application.streamingAssetsPath + "/bundles/android/a.android" }, Urls(AssetBundleManager.CacheBundles()));

        ClientData.DlcUrl = DlcConfig;
        AssetBundleManager.Init();
        // After sorting, ".../1/c.android" comes before ".../3/b.android".
        string[] urls = Urls(AssetBundleManager.CacheBundles());
        Assert.Equal(2, urls.Length);
        Assert.EndsWith("/dlc/android/1/c.android", urls[0]);
        Assert.EndsWith("/dlc/android/3/b.android", urls[1]);
        Assert.True(AssetBundleManager.Cached("b") && AssetBundleManager.Cached("c", 1) && !AssetBundleManager.Cached("c", 2));
        // Every listed bundle is now cached, so a second call starts no request.
        Assert.Empty(AssetBundleManager.CacheBundles());

        // An entry with only three fields throws IndexOutOfRangeException instead of being
        // skipped.
        Assert.Throws<IndexOutOfRangeException>(() => AssetBundleManager.AddAssetBundles("d;DLC;1"));
    }

    [Fact]
    public void LoadedBundleIsSharedAndANewEntryWaitsForItsRelease()
    {
        ClientData.DlcUrl = DlcConfig;
        Write(Application.persistentDataPath + "/file/AssetBundleMap.DLC.android.txt", "c;DLC;1;" + H1 + ";");
        StartManager();
        // Two requests for one name share one loader, whose count is the number of holders.
        BundleLoader first = AssetBundleManager.GetAssetBundle("c"), second = AssetBundleManager.GetAssetBundle("c");
        Assert.Same(first, second);
        Assert.Equal(2, first.count);
        TestHost.StepUntil(() => first.www.isDone);
        Assert.Null(first.Error);
        WWW www = first.www;

        Write(dlc + "/android/2/c.android", "C2");
        // A newer c arrives while version 1 is held; it must not be cached until both holders
        // release.
        AssetBundleManager.AddAssetBundles("c;DLC;2;" + H2 + ";");
        Assert.False(AssetBundleManager.Cached("c", 2));
        AssetBundleManager.DisposeAssetBundle(ref first);
        Assert.Null(first);
        // Releasing one holder nulls the caller's reference but keeps the bundle loaded for the
        // other.
        Assert.NotNull(www.assetBundle);
        AssetBundleManager.DisposeAssetBundle(ref second);
        Assert.Null(www.assetBundle);
        // Version 2 is cached in later frames once the last holder has gone.
        TestHost.StepUntil(() => AssetBundleManager.Cached("c", 2));
        Assert.Null(AssetBundleManager.GetAssetBundle("missing"));

        // Version 5 of d has no file, so its load ends with an error.
        AssetBundleManager.AddAssetBundles("d;DLC;5;" + H1 + ";");
        BundleLoader failed = AssetBundleManager.GetAssetBundle("d"), held = AssetBundleManager.GetAssetBundle("c");
        TestHost.StepUntil(() => failed.www.isDone && held.www.isDone);
        // Destroying the manager while a failed and a loaded bundle are still held must raise no
        // engine exception and must unload the held bundle.
        UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<AssetBundleManager>().gameObject);
        EngineLoop.Step(0.01f);
        Assert.Empty(EngineLoop.exceptions);
        Assert.Null(held.www.assetBundle);
    }

    /// <summary>
    /// Creates the manager first, then the downloader prefab, and logs each downloadComplete so
    /// tests can check it fires exactly once.
    /// </summary>
    static DownloadLevels StartDownload(List<string> log)
    {
        StartManager();
        DownloadLevels download = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Startup/Download Levels"))).GetComponent<DownloadLevels>();
        download.downloadComplete += () => log.Add("complete");
        return download;
    }

    [Fact]
    public void DownloadLevelsFetchesTheMapAndEveryUncachedBundle()
    {
        ClientData.DlcUrl = DlcConfig;
        List<string> log = new List<string>();
        DownloadLevels download = StartDownload(log);
        InitialPackageGet get = download.GetComponent<InitialPackageGet>();
        // The downloader destroys itself when done; Unity's == reports a destroyed object as null,
        // while its fields stay readable below.
        TestHost.StepUntil(() => download == null, 0.1f);
        Assert.Equal(DlcConfig, get.initialUrl);
        Assert.Equal(new[] { "complete" }, log);
        Assert.Equal(3, download.totalBundles);
        // The counter ends one above totalBundles here; the test pins both values.
        Assert.Equal(4, download.bundlesDownloaded);
        Assert.False(download.dlcError);
        Assert.False(ClientData.DlcRequired());
        Assert.True(File.Exists(Application.persistentDataPath + "/file/AssetBundleMap.DLC.android.txt"));
        Assert.True(AssetBundleManager.Cached("a") && AssetBundleManager.Cached("b") && AssetBundleManager.Cached("c"));
    }

    [Fact]
    public void AFailedBundleStopsTheDownloadWithAnError()
    {
        ClientData.DlcUrl = DlcConfig;
        // Without c's file one bundle fails; downloadComplete still fires, with the error flag set
        // and DLC still required.
        File.Delete(dlc + "/android/1/c.android");
        List<string> log = new List<string>();
        DownloadLevels download = StartDownload(log);
        TestHost.StepUntil(() => download == null, 0.1f);
        Assert.Equal(new[] { "complete" }, log);
        Assert.True(download.dlcError);
        Assert.True(ClientData.DlcRequired());
    }

    [Fact]
    public void AStalledDownloadTimesOut()
    {
        string url = "http://127.0.0.1:" + Program.FreePort() + "/";
        HttpListener server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        server.BeginGetContext(Serve, server);
        ClientData.DlcUrl = url + "AssetBundleMap.DLC.android.txt";
        // Removing the streaming map leaves the served map's single bundle s as the only one to
        // fetch.
        File.Delete(Application.streamingAssetsPath + "/bundles/android/AssetBundleMap.SA.android.txt");
        List<string> log = new List<string>();
        DownloadLevels download = StartDownload(log);
        TestHost.StepUntil(() => download.totalBundles == 1, 0.1f);
        // Nineteen one-second frames pass after the bundle request starts without the download
        // ending, so the stall limit is longer than that.
        for (int i = 0; i < 19; i++) EngineLoop.Step(1);
        Assert.Empty(log);
        TestHost.StepUntil(() => download == null, 1);
        Assert.True(download.dlcError);
        Assert.Equal(new[] { "complete" }, log);
        server.Close();
    }

    /// <summary>
    /// Accept loop for the stall test: map requests get a one-entry map, while any other request is
    /// promised 100 bytes, receives one and is never closed.
    /// </summary>
    static void Serve(IAsyncResult result)
    {
        HttpListener server = (HttpListener)result.AsyncState;
        HttpListenerContext context;
        // After server.Close, EndGetContext throws, and returning here ends the loop.
        try { context = server.EndGetContext(result); } catch (Exception) { return; }
        // Re-armed before handling, so the next request is accepted while this response stays
        // open.
        server.BeginGetContext(Serve, server);
        if (context.Request.Url.AbsolutePath.EndsWith(".txt"))
        {
            byte[] map = Encoding.UTF8.GetBytes("s;DLC;1;" + H1 + ";");
            context.Response.OutputStream.Write(map, 0, map.Length);
            context.Response.Close();
        }
        else
        {
            context.Response.ContentLength64 = 100;
            context.Response.OutputStream.Write(new byte[1], 0, 1);
            context.Response.OutputStream.Flush();
        }
    }

    [Fact]
    public void DownloadingShowsProgressAndClosesWhenTheDownloadEnds()
    {
        ClientData.DlcUrl = DlcConfig;
        List<string> log = new List<string>();
        DownloadLevels download = StartDownload(log);
        MenuStateMachine machine = Machine();
        UILabel progress = machine.currentState.CurrentMenuScript.GetComponent<DownloadingAdditional>().progress;
        HashSet<string> shown = new HashSet<string>();
        // The label is sampled every frame, so every text it passes through is recorded.
        TestHost.StepUntil(() => { shown.Add(progress.text); return SceneManager.GetActiveScene().name == "GameMap"; });
        Assert.Contains("Checking for downloads...", shown);
        Assert.Contains("Downloading 1 of 3", shown);
        Assert.Equal(new[] { "complete" }, log);

        // With DlcComplete cleared after this download has ended, a new Downloading state must end
        // in NewDay Failed.
        ClientData.DlcComplete = false;
        machine = Machine();
        TestHost.StepUntil(() => machine.currentState.name == "NewDay Failed");
    }

    /// <summary>
    /// The test reads the machine's current state right after StartMenuState, so the state named by
    /// menuName is entered at once.
    /// </summary>
    static MenuStateMachine Machine()
    {
        MenuStateMachine machine = new MenuStateMachine { menuName = "Downloading" };
        machine.menuStates.Add("Downloading", new DownloadingState());
        machine.menuStates.Add("NewDay Failed", new MenuState());
        UIManager.Instance.StartMenuState(machine);
        return machine;
    }
}
