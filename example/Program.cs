// The engine host's part, which Unity plays on the device: it starts the game server stand-in, builds
// each scene's objects as the scene would when the scene loads, runs the frames, and turns each line
// of standard input, "<object path> <message> [argument]", into that message sent to that object
// (how a tap reaches a button). It ends at the end of input or when the game quits.
using System;
using System.Threading;
using Servers;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static GameServer server;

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
	}

	public static void Start()
	{
		server = new GameServer();
		server.Start(FreePort());
		ClientData.GameServerUrl = server.Url;
		SceneManager.sceneLoaded += BuildScene;
		SceneManager.LoadScene("GameMainMenu");
	}

	static int FreePort()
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
		if (scene != "GameMainMenu")
		{
			return;
		}
		new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
		AssetBundleManager.Init();
		GameObject menu = new GameObject("MainMenu");
		menu.SetActive(false);
		MainMenu mainMenu = menu.AddComponent<MainMenu>();
		mainMenu.btnPlay = Button("Play", menu);
		mainMenu.facebookButton = Button("Facebook", menu);
		mainMenu.spinner = new GameObject("Spinner");
		mainMenu.spinner.transform.SetParent(menu.transform);
		mainMenu.menuMusicName = "music_title";
		menu.SetActive(true);
	}

	static GameObject Button(string name, GameObject parent)
	{
		GameObject button = new GameObject(name);
		button.transform.SetParent(parent.transform);
		button.AddComponent<TweenAlpha>();
		button.AddComponent<BoxCollider>();
		return button;
	}

	/// <summary>Runs 300 frames of 1/30 s: ten seconds of the game's time.</summary>
	public static void RunFrames()
	{
		for (int i = 0; i < 300 && !Application.isQuitting; i++)
		{
			EngineLoop.Step(1f / 30f);
			Thread.Sleep(1);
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
