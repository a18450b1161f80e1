using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Prime31;
using UnityEngine;

using UnityCommon;
using UnityCommon.Util;
using UnityCommon.Singleton;

using ICSharpCode.SharpZipLib.Zip;

public class PackageManager : SingletonBehaviour<PackageManager>
{
	const string NAME_STRING     = "name";
	const string ALIAS_STRING    = "alias";
	const string TYPE_STRING     = "type";
	const string STATUS_STRING   = "status";
	const string CHECKSUM_STRING = "checksum";
	const string UNZIP_STRING    = "unzip";
	const string FILE_STRING     = "file";
	const string MANIFEST_STRING = "manifest";

	public enum Status {
		Idle,
		CheckingUpdates,
		GettingBasePacks,
		FillingManifests,
		Aborted
	}

	public enum PackageType {
		none,
		zip,
		manifest,
		file
	}

	enum PackageStatus {
		initialized,
		writing_manifest,
		getting_manifest,
		saving,
		unzipping,
		deleting_cache,
		ready
	}

	public static string InitialUrl { get; set; }


	PersistentData.Prefs packages_;

	std.pair<string, PersistentData.Prefs> cachedPackage_;
	
	void SetPackageValue<T>(string packName, string field, T value) {
		
		if (cachedPackage_ == null || !cachedPackage_.first.Equals (packName))
			cachedPackage_ = new std.pair<string, PersistentData.Prefs> (packName, 
			                                                             packages_.GetPrefs (packName));
		
		if (typeof(T).IsEnum)
			cachedPackage_.second.SetString (field, value.ToString ());
		else
			cachedPackage_.second.Set<T> (field, value);
	}
	
	T GetPackageValue<T>(string packName, string field) {
		
		bool isEnum = typeof(T).IsEnum;
		
		if (!HasPack (packName)) {
			
			if (isEnum)
				return UnityCommon.Util.Utils.GetFirstEnum<T> ();
			
			return default(T);
		}
		
		if (cachedPackage_ == null || !cachedPackage_.first.Equals (packName))
			cachedPackage_ = new std.pair<string, PersistentData.Prefs> (packName, 
			                                                             packages_.GetPrefs (packName));
		
		if (isEnum)
			return UnityCommon.Util.Utils.GetEnumFromString<T> (cachedPackage_.second.GetString (field));
		else
			return cachedPackage_.second.Get<T> (field);
	}
	
	void SetPackageName(string packName, string name) {
		SetPackageValue (packName, NAME_STRING, name);
	}
	
	string GetPackageName(string packName) {
		return GetPackageValue<string> (packName, NAME_STRING);
	}
	
	void SetPackageAlias(string packName, string name) {
		SetPackageValue (packName, ALIAS_STRING, name);
	}
	
	public string GetPackageAlias(string packName) {
		return GetPackageValue<string> (packName, ALIAS_STRING);
	}
	
	void SetPackageType(string packName, PackageManager.PackageType type) {
		SetPackageValue (packName, TYPE_STRING, type);
	}
	
	PackageManager.PackageType GetPackageType(string packName) {
		return GetPackageValue<PackageManager.PackageType> (packName, TYPE_STRING);
	}
	
	void SetPackageStatus(string packName, PackageManager.PackageStatus status) {
		SetPackageValue (packName, STATUS_STRING, status);
	}
	
	PackageManager.PackageStatus GetPackageStatus(string packName) {
		return GetPackageValue<PackageManager.PackageStatus> (packName, STATUS_STRING);
	}
	
	void SetPackageChecksum(string packName, uint checksum) {
		SetPackageValue (packName, CHECKSUM_STRING, checksum);
	}
	
	uint GetPackageChecksum(string packName) {
		return GetPackageValue<uint> (packName, CHECKSUM_STRING);
	}
	
	void SetPackageUnzip(string packName, bool unzip) {
		SetPackageValue (packName, UNZIP_STRING, unzip);
	}
	
	bool GetPackageUnzip(string packName) {
		return GetPackageValue<bool> (packName, UNZIP_STRING);
	}
	
	void SetPackageFile(string packName, string file) {
		SetPackageValue (packName, FILE_STRING, file);
	}
	
	string GetPackageFile(string packName) {
		return GetPackageValue<string> (packName, FILE_STRING);
	}
	
	void Start ()
	{
		DownloaderStatus = Status.Idle;
		packages_ = PackageManagerPrefs.Data.GetPrefs ("Packages");

		connectionManager_ = new ConnectionManager ();
		connectionManager_.parent = this;

		connectionManager_.connectionDone += ConnectionDone;
	}

	object connectionLookupLock = new object ();

	Dictionary<object, int> connectionLookup_;

	ConnectionManager connectionManager_;
	
	void SetIdle() {
		lock (connectionLookupLock) {
			connectionLookup_ = null;
		}
		
		DownloaderStatus = Status.Idle;
	}
	
	void ConnectionDone(WWW www) {
		
		//Check if something went wrong and log it
		if (!String.IsNullOrEmpty (www.error)) {
			
			Debug.LogFormat ("Error with connection: {0} - {1}", www.url, www.error);
			
			Error = true;
			
			ErrorMsg = www.error;
			
			if (connectionManager_.Finished ())
				SetIdle ();
			
			return;
		}
		
		try {
			string packName = null;
			string filename;
			PersistentData.PrefsCollection manifest;
			PersistentData.Prefs manifestFile;
			MemoryStream inStream;
			
			byte[] buffer = new byte[4096];
			byte[] data = www.bytes;
			
			Debug.Log (string.Format ("Handle completed file: {0} - {1}", www.url, data.Length));
	
			switch (DownloaderStatus) {
				
				case Status.CheckingUpdates:
					
					string json = Encoding.UTF8.GetString (data);
					Dictionary<string, object> dict = Json.jsonDecode (json) as Dictionary<string, object>;
				
					if (dict.Keys.Count == 0) {
						SetIdle ();
						return;
					}
				
					lock (connectionLookupLock) {
						connectionLookup_ = new Dictionary<object, int> ();
					
						foreach (var key in dict.Keys) {
							var pack = dict [key] as Dictionary<string, object>;
						
							if (!HasPack (key))
								continue;
						
							if (pack.ContainsKey (UNZIP_STRING) && Convert.ToInt32 (pack [UNZIP_STRING]) != 0)
								SetPackageUnzip (key, true);
							else
								SetPackageUnzip (key, false);
						
							if (pack.ContainsKey (ALIAS_STRING) && !(pack [ALIAS_STRING] as string).Equals (string.Empty)) 
								SetPackageAlias (key, pack [ALIAS_STRING] as string);
							else 
								SetPackageAlias (key, key);
						
							MountPack (key, false);
						
							uint oldChecksum = GetPackageChecksum (key);
						
							uint checkChecksum = Convert.ToUInt32 (pack [CHECKSUM_STRING]);
						
							if (checkChecksum != oldChecksum ||
							    GetPackageStatus (key) != PackageStatus.ready) {
					
								SetPackageChecksum (key, checkChecksum);
								string file = pack [FILE_STRING] as string;
								#if !USING_UMANIZER
								if (!file.StartsWith ("http")) {
									Uri baseUri = new Uri (InitialUrl);
									Uri requestUri = new Uri (baseUri, file);
									file = requestUri.ToString ();
								}
								#endif
								SetPackageFile (key, file);

								connectionLookup_ [cachedPackage_] = connectionManager_.AddConnection (file);
							}
						}
					}
					
					if (connectionManager_.Finished ())
						SetIdle ();
					else {
						DownloaderStatus = Status.GettingBasePacks;
						connectionManager_.Start ();
					}
					break;
				
				case Status.GettingBasePacks:
					
					packName = GetPackFromConnection (www, out manifestFile);
			
					if (www.url.EndsWith (".zip")) {
						
						SetPackageType (packName, PackageType.zip);
						
						inStream = new MemoryStream (www.bytes);
						
						SetPackageStatus (packName, PackageStatus.saving);
						
						string zipCacheFile = GetPackFileLocation (packName, GetPackFilePlain (packName));
						
						using (var outStream = VFS.OpenFile (zipCacheFile, FileMode.Create)) {
							StreamCopy (inStream, outStream, buffer);
						}
						
						inStream.Seek (0, SeekOrigin.Begin);
						
						bool unzip = GetPackageUnzip (packName);
						
						if (unzip)
							UnzipPack (packName, buffer);
						else {
							MountPack (packName, true);
							SetPackageStatus (packName, PackageStatus.ready);
						}
						
					} else if (www.url.EndsWith (".json")) {
						
						SetPackageType (packName, PackageType.manifest);
						
						SetPackageStatus (packName, PackageStatus.writing_manifest);
						
						manifest = cachedPackage_.second.GetArray (MANIFEST_STRING);
						
						//buscamos los archivos a borrar
						var contents = Json.jsonDecode (Encoding.UTF8.GetString (www.bytes)) as List<object>;
						
						for (int i = 0; i < manifest.Count; i++) {
							
							manifestFile = manifest.Get (i);
							var found = false;
							
							foreach (Dictionary<string, object> entry in contents) {
								if (manifestFile.GetString ("local").Equals (entry ["local"]))
									found = true;
							}
							
							if (!found) {
								//eliminar
								if (IsContainedPath (manifestFile.GetString ("local"))) {
									filename = GetPackFileLocation (packName, manifestFile.GetString ("local"));
									VFS.DeleteFile (filename);
								}
								manifest.RemoveAt (i);
								i--;
							}
						}
						
						foreach (Dictionary<string, object> entry in contents) {
							
							if (!IsContainedPath (entry ["local"] as string))
								continue;
							
							//buscamos el manifest file
							var found = false;
							
							for (int i=0; !found && i<manifest.Count; i++) {
								manifestFile = manifest.Get (i);
								if (manifestFile.GetString ("local").Equals (entry ["local"])) {
									found = true;
									break;
								}
							}
							
							if (!found)
								manifestFile = manifest.Add ();
							
							manifestFile.GetString ("local", entry ["local"] as string);
							manifestFile.SetUInt ("new_checksum", Convert.ToUInt32 (entry [CHECKSUM_STRING]));
							manifestFile.GetUInt (CHECKSUM_STRING);
							manifestFile.SetString ("url", entry ["url"] as string);
							manifestFile.GetString (STATUS_STRING, PackageStatus.initialized.ToString ());
						}

						SetPackageStatus (packName, PackageStatus.getting_manifest);
					} else {
						
						SetPackageType (packName, PackageType.file);
						
						inStream = new MemoryStream (www.bytes);
						
						SetPackageStatus (packName, PackageStatus.saving);
						
						string fileCacheFile = GetPackFileLocation (packName, GetPackFilePlain (packName));
						
						using (var outStream = VFS.OpenFile (fileCacheFile, FileMode.Create)) {
							StreamCopy (inStream, outStream, buffer);
						}
						
						inStream.Seek (0, SeekOrigin.Begin);
						
						MountPack (packName, false);
						SetPackageStatus (packName, PackageStatus.ready);
					}
					
					if (connectionManager_.Finished ()) {
					
						bool needSub = false;
						
						for (int i = 0; i < packages_.GetNumKeys (); i++) {
							packName = packages_.GetKey (i);
							PackageType packType = GetPackageType (packName);
							
							if (packType != PackageType.manifest)
								continue;
							
							manifest = cachedPackage_.second.GetArray (MANIFEST_STRING);
							
							int readyCount = 0;
							
							for (int j=0; j < manifest.Count; j++) {
								manifestFile = manifest.Get (j);
								
								if (manifestFile.GetUInt ("new_checksum") == manifestFile.GetUInt (CHECKSUM_STRING))
									continue;
								
								needSub = true;
								readyCount++;
								manifestFile.SetBool ("ready", false);
								lock (connectionLookupLock) {
									connectionLookup_ [manifestFile]
									= 	connectionManager_.AddConnection (manifestFile.GetString ("url"));
								}
							}
							
							if (readyCount == 0)
								SetPackageStatus (packName, PackageStatus.ready);
						}
						
						if (needSub) {
					
							DownloaderStatus = Status.FillingManifests;
							
							connectionManager_.Start ();
						
						} else
							SetIdle ();
				
					}
				
					break;
				
				case Status.FillingManifests:
					
					packName = GetPackFromConnection (www, out manifestFile);
					
					if (!IsContainedPath (manifestFile.GetString ("local")))
						throw new IOException (string.Format ("Invalid file path: {0}", manifestFile.GetString ("local")));
					
					filename = GetPackFileLocation (packName, manifestFile.GetString ("local"));

					PackageType packageType = GetPackageType (packName);
					
					inStream = new MemoryStream (www.bytes);
					
					//At first check if it is a zip. If it is a zip that doesn't mean it contains a zip, that's why
					//Only the first file is checked, and it is checked very deeply.
					bool isZip = false;
					if (inStream.Length > 4) {
						BinaryReader reader = new BinaryReader (inStream);
						reader.Read (buffer, 0, 4);
						inStream.Seek (0, SeekOrigin.Begin);
						
						isZip = buffer [0] == 'P' && 
							buffer [1] == 'K' && 
								buffer [2] == 3 && 
								buffer [3] == 4;
					}
					
					if (isZip) {
						ZipInputStream zipInStream = new ZipInputStream (inStream);
						
						ZipEntry zipEntry = zipInStream.GetNextEntry ();
						
						while (zipEntry != null) {
							
							if (zipEntry.IsFile) {
								using (var outStream = VFS.OpenFile (filename, FileMode.Create)) {
									ICSharpCode.SharpZipLib.Core.StreamUtils.Copy (zipInStream, outStream, buffer);
								}
								
								break;
							}
							
							zipEntry = zipInStream.GetNextEntry ();
						}
						
					} else {
						using (var outStream = VFS.OpenFile (filename, FileMode.Create)) {
							StreamCopy (inStream, outStream, buffer);
						}
					}
					
					
					manifestFile.SetUInt (CHECKSUM_STRING, manifestFile.GetUInt ("new_checksum"));
					manifestFile.SetBool ("ready", true);
					
					manifest = cachedPackage_.second.GetArray (MANIFEST_STRING);
					bool isReady = true;
					
					for (int i = 0; i < manifest.Count; i++) {
						manifestFile = manifest.Get (i);
						isReady &= manifestFile.GetBool ("ready");
					}
					
					if (isReady) {
						SetPackageStatus (packName, PackageStatus.ready);
					}
					
					if (connectionManager_.Finished ())
						SetIdle ();
					
					break;
			}
			
		} catch (Exception e) {
			Debug.LogException (e);
			
			Error = true;
			
			ErrorMsg = e.Message;
			
			SetIdle ();
		}
	}
	
	string GetPackFromConnection(WWW www, out PersistentData.Prefs manifestEntry) {
		
		manifestEntry = null;
		
		lock (connectionLookupLock) {
			int lookupHashCode = www.GetHashCode ();
			
			foreach (var kvp in connectionLookup_) {
				if (kvp.Value == lookupHashCode) {
					if (kvp.Key is std.pair<string, PersistentData.Prefs>)
						return (kvp.Key as std.pair<string, PersistentData.Prefs>).first;
					
					manifestEntry = kvp.Key as PersistentData.Prefs;
					
					return manifestEntry.owner_.GetString (NAME_STRING);
				}
			}
		}
		
		return string.Empty;
	}


	/// <summary>
	/// 	<para>Request a package from the Resources/package directory</para>
	/// </summary>
	/// <param name="packName">Package name. Ex: Pictures</param>
	public bool RequestPackage (string packName) {
		
		Debug.LogFormat ("[PackageManager] Request package {0}", packName);
		
		if (HasPack (packName))
			return false;
		
		SetPackageName (packName, packName);
		SetPackageType (packName, PackageType.none);
		SetPackageStatus (packName, PackageStatus.initialized);
		SetPackageAlias (packName, string.Empty);
		
		return true;
	}
	
	/// <summary>
	/// Checks the updates.
	/// </summary>
	/// <param name="goOnline">If set to <c>true</c> go Information and synchronization.</param>
	public void CheckUpdates (bool goOnline) {
	
		if (DownloaderStatus != Status.Idle || packages_.GetNumKeys () == 0)
			return;

		Error = false;
		
		ErrorMsg = null;
		
		for (int i = 0; i < packages_.GetNumKeys (); i++) {
		
			string packName = packages_.GetKey (i);
			
			PackageStatus packStatus = GetPackageStatus (packName);
			
			MountPack (packName, false);
			
			switch (packStatus) {
			
				case PackageStatus.ready:
					if (GetPackageUnzip (packName)) {
						
						var manifestArray = cachedPackage_.second.GetArray (MANIFEST_STRING);
						foreach (var manifest in manifestArray) {
					
							string itemPath = GetPackFileLocation (packName, manifest.GetString (NAME_STRING));
							
							if (!VFS.Exists (itemPath)) {
								cachedPackage_.second.DeleteKey (MANIFEST_STRING);
								SetPackageStatus (packName, PackageStatus.initialized);
								break;
							}
						}
						
					} else if (!GetPackageFile (packName).EndsWith (".zip")) {
						
						var manifestArray = cachedPackage_.second.GetArray (MANIFEST_STRING);
						
						foreach (var manifest in manifestArray) {
							
							string itemPath = GetPackFileLocation (packName, manifest.GetString ("local"));
							
							if (!VFS.Exists (itemPath)) {
							
								manifest.SetUInt (CHECKSUM_STRING, 0u);
								SetPackageStatus (packName, PackageStatus.initialized);
							}
						}
						
					} else {
						string itemPath = GetPackFileLocation (packName, GetPackFilePlain (packName));
						
						if (!VFS.Exists (itemPath)) {
							SetPackageStatus (packName, PackageStatus.initialized);
							break;
						}
						
						MountPack (packName, true);
					}
					
					break;
				
				case PackageStatus.unzipping:
					UnzipPack (packName, null);
					break;
				
				case PackageStatus.deleting_cache:
					string cacheFile = GetPackFileLocation (packName, GetPackFilePlain (packName));
					
					VFS.DeleteFile (cacheFile);
					break;
			}
		}
		
		if (goOnline) {
			DownloaderStatus = Status.CheckingUpdates;
			connectionManager_.AddConnection (InitialUrl);
			connectionManager_.Start ();
		}
	}
	
	string GetPackFileLocation (string packName, string file) {
		return string.Format ("{0}:{1}", GetPackageAlias (packName), file);
	}
	
	string GetPackFilePlain (string packName) {
		string file = GetPackageFile (packName);
		return file.Substring (file.LastIndexOf ('/') + 1);
	}
	
	void MountPack (string packName, bool zip) {
		
		string mountPoint = GetPackageAlias (packName);
		
		if (!String.IsNullOrEmpty (mountPoint)) {
			
			FileSystem fileSystem = VFS.GetFileSystem (mountPoint);
			
			if (fileSystem == null) {
				fileSystem = new FileSystem ();
				VFS.AddFileSystem (mountPoint, fileSystem);
			}
			
			if (zip) {
				
				string cacheFilePath = Utils.GetSavePath (
				                                          string.Format (
					"{0}/{1}",
					mountPoint,
					GetPackFilePlain (packName)));
				
				var zipFSDriver = new ZipFileSystemDriver (cacheFilePath, string.Empty);
				
				if (!fileSystem.contains (zipFSDriver))
					fileSystem.addDriver (zipFSDriver);
				
			} else {
				
				string filePath = Utils.GetSavePath (
				                                     string.Format (
					"{0}/",
					mountPoint));

				var fsDriver = new UncachedFileSystemDriver (filePath);

				if (!fileSystem.contains (fsDriver))
					fileSystem.addDriver (fsDriver);
			}
		}
	}
	
	void UnzipPack(string packName, byte[] buffer) {
		
		if (buffer == null)
			buffer = new byte[4096];
		
		string cacheFile = GetPackFileLocation (packName, GetPackFilePlain (packName));
			
		SetPackageStatus (packName, PackageStatus.unzipping);
			
		PersistentData.PrefsCollection manifest = cachedPackage_.second.GetArray (MANIFEST_STRING);
			
		for (int validationIndex = 0; validationIndex < manifest.Count; validationIndex++) {
			
			PersistentData.Prefs manifestBlock = manifest.Get (validationIndex);
			if (!IsContainedPath (manifestBlock.GetString (NAME_STRING)))
				continue;
			string filename = GetPackFileLocation (packName, manifestBlock.GetString (NAME_STRING));
			VFS.DeleteFile (filename);
		}
		
		cachedPackage_.second.DeleteKey (MANIFEST_STRING);

		manifest = cachedPackage_.second.GetArray (MANIFEST_STRING);
			
		using (var stream = VFS.OpenFile (cacheFile, FileMode.Open))
		{
			if (stream != null) {

				ZipInputStream zipInStream = new ZipInputStream (stream);
						
				ZipEntry zipEntry = zipInStream.GetNextEntry ();

				while (zipEntry != null) {
							
					if (zipEntry.IsFile && IsContainedPath (zipEntry.Name)) {
								
						PersistentData.Prefs manifestFile = manifest.Add ();
						string file = GetPackFileLocation (packName, zipEntry.Name);
						manifestFile.GetString (NAME_STRING, zipEntry.Name);
						manifestFile.GetLong ("crc", zipEntry.Crc);
							
						using (var outStream = VFS.OpenFile (file, FileMode.Create)) 
						{
							ICSharpCode.SharpZipLib.Core.StreamUtils.Copy (zipInStream, outStream, buffer);
						}
					}
							
					zipEntry = zipInStream.GetNextEntry ();
				}
						
				SetPackageStatus (packName, PackageStatus.deleting_cache);
						
				VFS.DeleteFile (cacheFile);
			}
		}
			
		SetPackageStatus (packName, PackageStatus.ready);
	}
	
	/// <summary>
	/// Determines whether a pack it's on Resources.
	/// </summary>
	/// <returns><c>true</c> if this instance has pack the specified packName; otherwise, <c>false</c>.</returns>
	public bool HasPack (string packName) {
		return packages_.HasKey (packName);
	}
	
	/// <summary>
	/// Determines whether a pack it's Ready.
	/// </summary>
	/// <returns><c>true</c> if this instance has pack the specified packName; otherwise, <c>false</c>.</returns>
	public bool IsPackReady (string packName) {
		return GetPackageStatus (packName) == PackageStatus.ready;
	}

	#region ConnectionManager_
	class ConnectionManager
	{
		public delegate void ConnectionDone (WWW www);

		public ConnectionDone connectionDone;

		public MonoBehaviour parent;

		object connectionsLock = new object ();
		List<WWW> connections = new List<WWW> ();

		public int AddConnection (string url) {

			WWW www = new WWW (url);

			lock (connectionsLock) {
				connections.Add (www);
			}

			return www.GetHashCode ();
		}

		public void Start() {

			lock (connectionsLock) {
				foreach (WWW www in connections) {
					parent.StartCoroutine (Connection (www));
				}
			}
		}

		System.Collections.IEnumerator Connection(WWW www) {
			yield return www;

			connections.Remove (www);

			connectionDone (www);
		}

		public bool Finished() {
			return (connections.Count == 0);
		}
	}
	#endregion

	public Status DownloaderStatus { get; private set; }

	public float Progress { get { return 0f; } }

	public bool Error { get; private set; }

	public string ErrorMsg { get; private set; }


	#region util methods

	bool IsContainedPath(string relativePath) {
		if (String.IsNullOrEmpty (relativePath) || Path.IsPathRooted (relativePath))
			return false;

		foreach (var segment in relativePath.Split ('/', '\\')) {
			if (segment == "..")
				return false;
		}

		return true;
	}

	void StreamCopy(Stream source, Stream destination, byte[] buffer) {
		bool keepCopy = true;

		while (keepCopy) {
			int bytesRead = source.Read (buffer, 0, buffer.Length);
			if (bytesRead > 0) {
				destination.Write (buffer, 0, bytesRead);
			} else {
				destination.Flush ();
				keepCopy = false;
			}
		}
	}
	#endregion
}
