using UnityEngine;

public class DownloadingAdditional : MenuScript 
{
	private DownloadLevels downloadLevels;
	private bool closing = false;
	private bool transitionDone = false;
	public UILabel progress;	// display download progress to user
	public bool		wait		= true;

	// Use this for initialization
	void Start () 
	{
		downloadLevels = Object.FindObjectOfType<DownloadLevels>();
		if (downloadLevels != null)
		{
			// With no DownloadLevels in the scene, Update closes the menu once the transition in
			// has finished.
			downloadLevels.downloadComplete += DownloadLevels_downloadComplete;
		}
	}

	public override void OnTransIn()
	{
		transitionDone = true;
		CloseMenu();
	}
	
	public override void Close()
	{
		DownloadingState menu = ((DownloadingState)menuState);
		// Without a downloader, success depends only on whether DLC is required; with one, it
		// depends on whether the download failed.
		menu.success = !ClientData.DlcRequired();
		if (downloadLevels != null)
		{
			// The handler is removed on close so later download events can't reach this closed
			// menu.
			downloadLevels.downloadComplete -= DownloadLevels_downloadComplete;
			menu.success = !downloadLevels.dlcError;
		}
		base.Close();
	}

	void Update()
	{
		// handle closing if we found no data to update
		if ( downloadLevels == null && !closing && transitionDone ) {
			closing		= true;
			CloseMenu();
		}
		// update if anything is happening
		else if ( downloadLevels != null && downloadLevels.gameObject.activeSelf ) {
			progress.gameObject.SetActive(true);
			if (downloadLevels.totalBundles > 0)
			{
				progress.text = string.Format(Localization.Get("DOWNLOADING_BUNDLE_PROGRESS"), downloadLevels.bundlesDownloaded, downloadLevels.totalBundles);
			}
			else
			{
				progress.text = Localization.Get("CALCULATING_REQUIRED_ASSETS");
			}
		}
    }

	/// <summary>
	/// Closes the menu once the download and transition in has completed.
	/// </summary>
	private void CloseMenu()
	{
		// Closes only when the download is done and the transition in has finished, whichever
		// comes last; both flags are then reset.
		if (closing && transitionDone)
		{
			closing = false;
			transitionDone = false;
			Close();
		}
	}

	#region Callbacks

	private void DownloadLevels_downloadComplete()
	{
		// Start Transition Out
		closing = true;
		CloseMenu();
	}

	private void DownloadLevels_downloadFailed()
	{
		// Start Transition Out
		closing = true;
		CloseMenu();
	}
	#endregion
}
