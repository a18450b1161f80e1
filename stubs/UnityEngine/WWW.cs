// Stand-in for Unity's WWW, WWWForm, Caching and AssetBundle: real HTTP through System.Net.Http on a
// background task, file:// addresses read from disk, and a cache folder keyed by address and Hash128.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task task;
        long received, length;
        byte[] data;
        AssetBundle bundle;

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : length > 0 ? (float)received / length : 0f; } }
        public byte[] bytes { get { return data; } }
        public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }
        /// <summary>
        /// Any bytes that arrive become a bundle here and are never read or checked; Unity gives
        /// null for data that is not a bundle.
        /// </summary>
        public AssetBundle assetBundle { get { return !isDone || error != null || data == null ? null : bundle ?? (bundle = new AssetBundle(data)); } }

        public WWW(string url) : this(url, null) {}

        WWW(string url, string cacheFile)
        {
            this.url = url;
            task = Task.Run(() => Fetch(cacheFile));
        }

        // A download that ends without error is written to the cache; a cached one is read from it.
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
        {
            return new WWW(url, Caching.FileFor(url, hash));
        }

        async Task Fetch(string cacheFile)
        {
            try
            {
                if (cacheFile != null && File.Exists(cacheFile))
                {
                    data = File.ReadAllBytes(cacheFile);
                    return;
                }
                // A rooted path is read as a file too, as a streaming assets folder on the device is.
                if (url.StartsWith("file://") || Path.IsPathRooted(url)) data = File.ReadAllBytes(new Uri(url).LocalPath);
                else
                {
                    using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                    {
                        if (!response.IsSuccessStatusCode)
                        {
                            error = (int)response.StatusCode + " " + response.ReasonPhrase;
                            return;
                        }
                        length = response.Content.Headers.ContentLength ?? 0;
                        Stream stream = await response.Content.ReadAsStreamAsync(cancel.Token);
                        MemoryStream body = new MemoryStream();
                        byte[] buffer = new byte[8192];
                        for (int n; (n = await stream.ReadAsync(buffer, cancel.Token)) > 0; received += n)
                            body.Write(buffer, 0, n);
                        data = body.ToArray();
                    }
                }
                if (cacheFile != null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
                    File.WriteAllBytes(cacheFile + ".part", data);
                    File.Move(cacheFile + ".part", cacheFile, true);
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public void Dispose()
        {
            cancel.Cancel();
            data = null;
            bundle = null;
        }
    }

    public static class Caching
    {
        public static bool IsVersionCached(string url, Hash128 hash)
        {
            return File.Exists(FileFor(url, hash));
        }

        internal static string FileFor(string url, Hash128 hash)
        {
            string key = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url))) + "_" + hash;
            return Path.Combine(Application.persistentDataPath, "Cache", key);
        }
    }

    public class AssetBundle : Object
    {
        internal byte[] bytes;

        internal AssetBundle(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            // unloadAllLoadedObjects is ignored; with true, Unity also destroys the objects loaded
            // from the bundle.
            bytes = null;
        }
    }

    // Fields are sent URL-encoded, as Unity's WWWForm does when it holds no binary data.
    public class WWWForm
    {
        readonly List<string> fields = new List<string>();

        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }

        public void AddField(string fieldName, string value)
        {
            fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value));
        }
    }
}
