/*
 * Keeps a name-keyed table of asset bundle locations, versions and hashes, filled from
 * semicolon-separated map text, and hands out reference-counted loaders that fetch bundles through
 * Unity's download cache. Every static member goes through the instance that Awake sets, so Init
 * or Import must run after Awake. GetAssetBundle creates or shares a BundleLoader, and
 * DisposeAssetBundle releases it. When the last holder releases a bundle, it is unloaded, and any
 * map entry that arrived while it was loaded is promoted and cached again in a coroutine.
 * CacheBundles starts downloads for every entry that is not yet cached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityCommon;

using Object = UnityEngine.Object;
using Hash128 = UnityEngine.Hash128;

public class AssetBundleManager : MonoBehaviour
{
    /// <summary>
    /// These are marker values for an entry's url field, which URL turns into the local bundle
    /// directory or a versioned path under DlcConfigUrl.
    /// </summary>
    public const string STREAMING_ASSETS = "StreamingAssets";
    public const string DLC_ASSETS = "DLC";
    private static AssetBundleManager instance;
	
	/// <summary>
	/// While this is null, URL returns null for DLC entries, so those entries can be neither loaded
	/// nor cached.
	/// </summary>
	public static Uri DlcConfigUrl { get; set; }
    /// <summary>
    /// Holds the active entries that every lookup reads; a later map line with the same name
    /// overwrites the earlier one.
    /// </summary>
    private Dictionary<string, AssetBundleInfo> assetBundleDB = new Dictionary<string, AssetBundleInfo>();
    /// <summary>
    /// Holds newer entries for bundles that were loaded when their map line arrived;
    /// DisposeAssetBundle moves them into assetBundleDB after the last release.
    /// </summary>
    private Dictionary<string, AssetBundleInfo> tempDB = new Dictionary<string, AssetBundleInfo>();

    // wwwLock is to prevent unloading bundle.www as soon as it gets created
    //  while still downloading the AssetBundle.
    private Dictionary<string, BundleLoader> loadedBundles = new Dictionary<string, BundleLoader>();
    /// <summary>
    /// Import, GetAssetBundle and DisposeAssetBundle all lock this, so map updates and loader
    /// counts change one caller at a time.
    /// </summary>
    private Object wwwLock = new Object();

    /// <summary>
    /// The version field is compared in Cached and forms part of DLC paths; the hash is the key
    /// Unity's cache checks.
    /// </summary>
    class AssetBundleInfo
    {
        public string url;
        public int version;
        public Hash128 hash;
    }

    private void Awake()
    {
        // Static calls made before this runs dereference a null instance.
        instance = this;
    }

    public static void Init()
    {
        // An empty result leaves DlcConfigUrl as it was, whether null or an earlier value.
        string dlcUrl = ClientData.GetDlcUrl();
        if (!String.IsNullOrEmpty(dlcUrl))
        {
            DlcConfigUrl = new Uri(dlcUrl);
        }

        Import();
    }

    /// <summary>
    /// Unloads every open bundle whatever its count, including objects loaded from it, but reads
    /// assetBundle only when the download had no error.
    /// </summary>
    private void OnDestroy()
    {
        foreach (var bundle in loadedBundles.Values)
        {
            if (string.IsNullOrEmpty(bundle.www.error))
                bundle.www.assetBundle.Unload(true);
            bundle.www.Dispose();
        }

        instance = null;
    }

    public static void Import()
    {
        instance.Import(Platform());
    }

    /// <summary>
    /// The on-disk map is applied first and the save-storage DLC map second, so a DLC entry
    /// overrides a same-named disk entry; a null stream skips that map.
    /// </summary>
    public void Import(string buildTarget)
    {
        lock (wwwLock)
        {
            string bundleMapContent = string.Empty;
            string dlcbundleMapContent = string.Empty;

            // Load On Disk Asset Bundle Map Data

            Stream assetBundleMapFile = UnityCommon.VFS.OpenFile(string.Format("bundles/{0}/AssetBundleMap.SA.{0}.txt", buildTarget), FileMode.Open);
            if (assetBundleMapFile != null)
            {
                var reader = new StreamReader(assetBundleMapFile);
                bundleMapContent = reader.ReadToEnd();
                reader.Close();
                if (!string.IsNullOrEmpty(bundleMapContent))
                    AddAssetBundles(bundleMapContent);
            }
            string dlcPath = string.Format("save:file/AssetBundleMap.DLC.{0}.txt", buildTarget);
            assetBundleMapFile = UnityCommon.VFS.OpenFile(dlcPath, FileMode.Open);
            if (assetBundleMapFile != null)
            {
                var dlcreader = new StreamReader(assetBundleMapFile);
                dlcbundleMapContent = dlcreader.ReadToEnd();
                dlcreader.Close();
                if (!string.IsNullOrEmpty(dlcbundleMapContent))
                    AddAssetBundles(dlcbundleMapContent);
            }
        }
    }

    /// <summary>
    /// For example, a bundle "ui" with url StreamingAssets gives resource dir +
    /// "bundles/android/ui.android"; with DLC and version 3 it gives DlcConfigUrl joined with
    /// "android/3", then "/ui.android".
    /// </summary>
    private static string URL(AssetBundleInfo info, string bundleName)
    {
        string url = info.url;
        if (url == STREAMING_ASSETS)
        {
            url = UnityCommon.Util.Utils.GetResourceDir() + "bundles/" + Platform();
        }
        else if (url == DLC_ASSETS)
        {
            if (DlcConfigUrl == null)
            {
                return null;
            }

            url = new Uri(DlcConfigUrl, String.Format("{0}/{1}", Platform(), info.version)).ToString();
        }

        return string.Format("{0}/{1}.{2}",
            url,
            bundleName,
            Platform());
    }

    public static void AddAssetBundles(string data)
    {
        // Each entry takes four fields, name;url;version;hash, and RemoveEmptyEntries stops a
        // trailing ';' from adding an empty field; a non-numeric version makes int.Parse throw.
        string[] s = data.Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);
        for (int i=0; i < s.Length; i++)
        {
            AssetBundleInfo bi = new AssetBundleInfo();
            string name = s[i];
            ++i;
            bi.url = s[i];
            ++i;
            bi.version = int.Parse(s[i]);
            ++i;
            bi.hash = Hash128.Parse(s[i]);

            if (instance.loadedBundles.ContainsKey(name))
            {
                // delay adding this bundle info until current load session completes
                // this prevents the app from downloading incoming version while
                // the old version is still loading
                instance.tempDB[name] = bi;
            }
            else
            {
                instance.assetBundleDB[name] = bi;
            }
        }
    }

    public static bool Cached(string bundleName, int version=0)
    {
        if (instance.assetBundleDB.ContainsKey(bundleName))
        {
            AssetBundleInfo bundleInfo = instance.assetBundleDB[bundleName];
            // The default version 0 passes for any entry with a non-negative recorded version, so
            // only the cache lookup decides.
            if (version <= bundleInfo.version) 
            {
                string url = URL(bundleInfo, bundleName);
                if (string.IsNullOrEmpty(url))
                {
                    return false;
                }

                return Caching.IsVersionCached(url, bundleInfo.hash);
            }
        }
        return false;
    }

    // Creates a WWW instance to cache downloaded bundle
    private System.Collections.IEnumerator CacheBundle(string bundleName)
    {
        // The load goes through the shared path, so it raises the count; releasing it afterwards
        // unloads the bundle only if nothing else holds it, leaving just the cached copy.
        BundleLoader bundle = GetAssetBundle(bundleName);
        yield return bundle.Wait;
        if (!string.IsNullOrEmpty(bundle.Error))
        {
            SOLVEDEXDebug.Log(bundle.Error);
        }
        DisposeAssetBundle(ref bundle);
    }

    /// <summary>
    /// The returned WWW handles are not entered in loadedBundles; the caller owns them, and entries
    /// whose URL is null are skipped.
    /// </summary>
    public static List<WWW> CacheBundles()
    {
        List<WWW> result = new List<WWW>();
        foreach (KeyValuePair<string, AssetBundleInfo> pair in instance.assetBundleDB)
        {
            if (!Cached(pair.Key, pair.Value.version))
            {
                string url = URL(pair.Value, pair.Key);
                if (url != null)
                {
                    result.Add(WWW.LoadFromCacheOrDownload(url, pair.Value.hash)); 
                }
            }
        }
        return result;
    }

    public static BundleLoader GetAssetBundle(string bundleName)
    {
        lock (instance.wwwLock)
        {
            if (instance.assetBundleDB.ContainsKey(bundleName))
            {
                AssetBundleInfo bundleInfo = instance.assetBundleDB[bundleName];
                // Every successful GetAssetBundle, shared or new, must be matched by exactly one
                // DisposeAssetBundle, or the count never reaches zero.
                if (instance.loadedBundles.ContainsKey(bundleName))
                {
                    instance.loadedBundles[bundleName].count++;
                    return instance.loadedBundles[bundleName];
                }

                string url = URL(bundleInfo, bundleName);
                if (url != null)
                {
                    BundleLoader loader = new BundleLoader();
                    loader.name = bundleName;
                    loader.count = 1;
                    loader.www = WWW.LoadFromCacheOrDownload(url, bundleInfo.hash);
                    instance.loadedBundles[bundleName] = loader;
                    return loader;
                }
                else
                {
                    SOLVEDEXDebug.LogError("Trying to load DLC with no DLC URL configured!");
                    return null;
                }
            }
        }
        // This is reached only when the name has no entry in assetBundleDB.
        Dbg.Print("NO BUNDLE BY NAME: " + bundleName);
        return null;
    }

    /// <summary>
    /// Pass a loader returned by GetAssetBundle; the ref parameter clears the caller's variable. If
    /// instance is null, nothing happens and the variable keeps its loader.
    /// </summary>
    public static void DisposeAssetBundle(ref BundleLoader bundle, bool unloadAll = false)
    {
        if (instance != null)
        {
            lock (instance.wwwLock)
            {
                Dbg.Assert(instance.loadedBundles.ContainsKey(bundle.name), "Bundle not loaded: " + bundle.name);
                bundle.count--;
                if (bundle.count == 0)
                {
                    if (string.IsNullOrEmpty(bundle.www.error))
                    {
                        bundle.www.assetBundle.Unload(unloadAll);
                    }
                    bundle.www.Dispose();

                    instance.loadedBundles.Remove(bundle.name);
                    if (instance.tempDB.ContainsKey(bundle.name))
                    {
                        // The pending entry takes effect only now, and CacheBundle then downloads
                        // its version ahead of the next request.
                        instance.assetBundleDB[bundle.name] = instance.tempDB[bundle.name];
                        instance.tempDB.Remove(bundle.name);
                        instance.StartCoroutine(instance.CacheBundle(bundle.name));
                    }
                }
                bundle = null;
            }
        }
    }



    /// <summary>
    /// Every path, file name and URL built here uses this platform segment.
    /// </summary>
    private static string Platform()
    {
        return "android";
    }
}
