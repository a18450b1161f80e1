/*
 * Runs a one-shot DLC download on a persistent object and reports the outcome through a shared
 * status string and a one-time event. Update waits for a config URL and hands it to
 * InitialPackageGet, and PopupComplete then either starts the AssetBundleDLC coroutine or records
 * an error. The coroutine waits on each cached bundle in turn, stopping at the first error or
 * stall. Every path ends in Check, which sets the status, fires and clears the event, and destroys
 * the object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using com.rentalia.auth;
using metrics;
public class DownloadLevels : MonoBehaviour
{
	
	public delegate void DownloadComplete();
	public event DownloadComplete downloadComplete;

    public int bundlesDownloaded { get; private set; }
    public int totalBundles { get; private set; }
    public bool dlcError { get; private set; }
	
    /// <summary>
    /// Seconds of unchanged progress, summed over one bundle, after which that bundle is treated as
    /// failed.
    /// </summary>
    private const float DOWNLOAD_IDLE_TIMEOUT = 20.0f;
    /// <summary>
    /// Guards downloadLog, which the static DownloadLog getter reads and Check writes.
    /// </summary>
    private static object lockBecauseIamParanoid = new object();
    private static string downloadLog;
    public static string DownloadLog {
        get {
            lock (lockBecauseIamParanoid) {
                return downloadLog;
            }
        }
    }
    private float idleTime = 0f;
    private float progress;
    // Use this for initialization
    public void Start()
    {
        // The object must outlive scene loads, because the coroutine and Check run on it.
        DontDestroyOnLoad(gameObject);
		lock(lockBecauseIamParanoid) {
			downloadLog = "Started";
		}
        bundlesDownloaded = 1;
        UnityMetricsManager.LogEvent("dlc_download_init", new Dictionary<string, string>
        {
            {"login_hash", AuthManager.Instance.getLoginHash()}
        });
    }

    private bool startFlag = true;
    private void Update()
    {
        // Runs at most once: startFlag drops after the first frame with a config URL, so
        // InitialPackageGet is set up only once.
        if (startFlag && AssetBundleManager.DlcConfigUrl != null)
        { 
            InitialPackageGet downloader = gameObject.GetComponent<InitialPackageGet>();
            downloader.initialUrl = AssetBundleManager.DlcConfigUrl.ToString();
            downloader.enabled = true;
            startFlag = false;
        }
    }

    private void PopupComplete(bool success)
    {
        if (success)
        {
            UnityMetricsManager.LogEvent("dlc_download_start", new Dictionary<string, string>
            {
                {"login_hash", AuthManager.Instance.getLoginHash()}
            });
            // On success the downloader component is no longer needed and is switched off once the
            // coroutine is started.
            StartCoroutine("AssetBundleDLC");
            InitialPackageGet downloader = gameObject.GetComponent<InitialPackageGet>();
            downloader.enabled = false;
        }
        else
        {
            UnityMetricsManager.LogEvent("dlc_download_error", new Dictionary<string, string>
            {
                {"login_hash", AuthManager.Instance.getLoginHash()}
            });
            lock(lockBecauseIamParanoid) {
                dlcError = true;
                Check();
            }
        }
    }

    private IEnumerator AssetBundleDLC()
    {
        if (FindObjectOfType<DownloadingAdditional>() == null)
        {
            // Waits a second only when no DownloadingAdditional object exists.
            yield return new WaitForSeconds(1);
        }

		// free up tandem asset bundles
        TutorialManager.Instance.unloadAssetBundle();

        AssetBundleManager.Import();
        List<WWW> wwws = AssetBundleManager.CacheBundles();
		// cache bundles *really* downloads them for some reason
        totalBundles = wwws.Count;
		
        // With zero bundles the flag is left alone, the loop is skipped and DLC is marked complete
        // at once.
        if (totalBundles > 0)
        {
            ClientData.SetDlcComplete(false);
        }

        string errormsg = null;

        foreach (WWW www in wwws)
        {
            while(!www.isDone) {
                // idleTime grows only on frames where progress did not move and is not reset when
                // it moves again, so at 60 fps a bundle fails after about 1200 stalled frames in
                // total.
                if (progress == www.progress)
                {
                    idleTime += Time.deltaTime;                 
                }
                progress = www.progress;
                errormsg = www.error;
                if (!String.IsNullOrEmpty(errormsg))
                {
                    SOLVEDEXDebug.Log("error downloading dlc: (" + www.url + ")" + errormsg);
                    break;
                }
                if (idleTime > DOWNLOAD_IDLE_TIMEOUT)
                {
                    errormsg = string.Format("no download progress in the last {0}", idleTime);
                    // Clearing idleTime here matters less than errormsg, which is now set and
                    // sends the bundle to the failure branch below.
                    idleTime = 0;
                    break;
                }
                SOLVEDEXDebug.Log(www.progress);
                if (idleTime > 0)
                {
                    SOLVEDEXDebug.Log("idle Time: " + idleTime);
                }
                yield return null;
            }
            // A bundle that failed before the loop above looked at it still counts as failed.
            errormsg = errormsg ?? www.error;
            if (!String.IsNullOrEmpty(errormsg))
            {
                UnityMetricsManager.LogEvent("dlc_download_bundle_fail", new Dictionary<string, string>
                {
                    {"error_message", errormsg},
                    {"bundle", www.url},
                    {"login_hash", AuthManager.Instance.getLoginHash()}
                });
                dlcError = true;
                StopCoroutine("AssetBundleDLC");
                lock(lockBecauseIamParanoid) {
                    // Check destroys this object at the frame's end; the coroutine ends here, so
                    // later bundles are not awaited and DLC is not marked complete.
                    Check();
                }
                yield break;
            }
            else
            {
                // Reached only without an error, so the count rises once per finished bundle.
                yield return www;
                bundlesDownloaded++;
                SOLVEDEXDebug.Log("==========================downloaded bundles " + bundlesDownloaded + " of " + wwws.Count);
            }

            // Each bundle gets its own idle budget, and its WWW is released before the next one is
            // awaited.
            idleTime = 0;
            www.Dispose();
        }
        SOLVEDEXDebug.Log("Done getting DLC");
        ClientData.SetDlcComplete(true);
		lock(lockBecauseIamParanoid) {
        	Check();
		}
    }

    private void Check()
    {
        // Only the first Check changes the log, and only from "Started"; an error path ends as
        // "Failed".
        if (downloadLog == "Started") {
            // Later calls keep the first result, since the log has then left "Started".
            downloadLog = dlcError ? "Failed" : "Success";
        }
        if (downloadComplete != null)
        {
            downloadComplete.Invoke();
            // Subscribers are dropped after one call, so the event cannot fire a second time.
            downloadComplete = null;
        }
        Destroy(gameObject);
    }
}
