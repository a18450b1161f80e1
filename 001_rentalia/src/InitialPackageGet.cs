using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Enabled with initialUrl, downloads the DLC config (the DLC bundle map) there, saves it where
/// AssetBundleManager reads it, and tells its object PopupComplete(success).
/// </summary>
public class InitialPackageGet : MonoBehaviour
{
	public string initialUrl;

	void OnEnable()
	{
		StartCoroutine(GetPackage());
	}

	IEnumerator GetPackage()
	{
		WWW www = new WWW(initialUrl);
		yield return www;
		bool success = string.IsNullOrEmpty(www.error);
		if (success)
		{
			using (Stream file = UnityCommon.VFS.OpenFile("save:file/AssetBundleMap.DLC.android.txt", FileMode.Create))
			{
				file.Write(www.bytes, 0, www.bytes.Length);
			}
		}
		www.Dispose();
		SendMessage("PopupComplete", success);
	}
}
