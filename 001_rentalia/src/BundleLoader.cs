using UnityEngine;

/// <summary>
/// One loaded asset bundle shared by its users: count is how many hold it, Wait is what a coroutine
/// yields on until the download is over.
/// </summary>
public class BundleLoader
{
	public string name;
	public int count;
	public WWW www;

	public object Wait { get { return www; } }

	public string Error { get { return www.error; } }
}
