// The engine host's part, which Unity plays on the device: it starts the game server stand-in, builds
// each scene's objects as the scene would when the scene loads, runs the frames, and turns each line
// of standard input, "<object path> <message> [argument]", into that message sent to that object
// (how a tap reaches a button). It ends at the end of input or when the game quits.
using System;
using System.IO;
using System.Threading;
using Servers;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static GameServer server;
	static int commandsSeen;

	public static void Main()
	{
		Start();
		RunFrames();
		string line;
		while (!Application.isQuitting && (line = Console.ReadLine()) != null)
		{
			Tap(line);
			RunFrames();
		}
		server.Stop();
		Directory.Delete(Application.persistentDataPath, true);
	}

	/// <summary>Starts with no saved data, against a new game server stand-in on this machine.</summary>
	public static void Start()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
		server = new GameServer();
		server.Start(FreePort());
		ClientData.GameServerUrl = server.Url;
		SceneManager.sceneLoaded += BuildScene;
		SceneManager.LoadScene("GameMainMenu");
	}

	public static int FreePort()
	{
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	/// <summary>The scenes are not written: their objects are built here, as each scene holds them.</summary>
	static void BuildScene(string scene)
	{
		if (scene == "GameMainMenu")
		{
			new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
			new GameObject("LWAManager").AddComponent<LWAManager>();
			AssetBundleManager.Init();
			UnityEngine.Object.Instantiate(Resources.Load("Scenes/GameMainMenu"));
		}
	}

	/// <summary>Runs 300 frames of 1/30 s: ten seconds of the game's time.</summary>
	public static void RunFrames()
	{
		for (int i = 0; i < 300 && !Application.isQuitting; i++)
		{
			EngineLoop.Step(1f / 30f);
			Thread.Sleep(3);
		}
		lock (server)
		{
			for (; commandsSeen < server.commands.Count; commandsSeen++)
			{
				Debug.Log("game server got " + server.commands[commandsSeen].name);
			}
		}
	}

	public static void Tap(string line)
	{
		string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length < 2)
		{
			return;
		}
		GameObject target = GameObject.Find(parts[0].Replace('+', ' '));
		if (target == null)
		{
			Debug.LogError("No object " + parts[0]);
			return;
		}
		if (parts.Length > 2)
		{
			target.SendMessage(parts[1], parts[2]);
		}
		else
		{
			target.SendMessage(parts[1]);
		}
	}
}
