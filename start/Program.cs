// The start: does the engine's part for the game and no more. It sets the settings, runs the game
// server stand-in on loopback, loads the first scene ("Loader"), builds each scene's root objects when
// the game loads it, and runs frames.
//   dotnet run --project start                  the menu
//   dotnet run --project start -- <level>       a level (a scene name)
//   a number among the arguments is the frame count (default 600)
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string level = null;
		int frames = 600;
		foreach (string arg in args)
		{
			int n;
			if (int.TryParse(arg, out n))
				frames = n;
			else
				level = arg;
		}

		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DATA_DIR")))
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Directory.GetCurrentDirectory(), "gamedata"));

		GameServer.Server server = new GameServer.Server();
		server.Start(0);
		string address = MapHosts(server.Port);
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", server.Port.ToString());
		// The game's own internet check opens a public site: the proxy setting sends it to this machine.
		GameServer.Internet internet = new GameServer.Internet();
		internet.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + internet.Port);
		Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1,localhost");
		Console.WriteLine("[Start] data " + Application.persistentDataPath + ", server " + address);

		EngineLoop.Scenes.AddRange(new string[] { "Loader", "MainMenu", "ExternalScene" });
		EngineLoop.SceneLoading += OnSceneLoading;

		if (level == null)
		{
			Application.LoadLevel("Loader");
		}
		else
		{
			EngineLoop.Scenes.Add(level);
			Loader.LoadScene(level);
		}

		for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
			EngineLoop.Step();

		Console.WriteLine("[Start] " + Time.frameCount + " frames, scene " + Application.loadedLevelName + (EngineLoop.QuitRequested ? ", quit" : string.Empty));
		server.Dispose();
		internet.Dispose();
		return 0;
	}

	// The game's fixed server hosts are sent to the server stand-in on this machine's port.
	public static string MapHosts(int port)
	{
		string address = "127.0.0.1:" + port;
		Environment.SetEnvironmentVariable("GAME_HOST_MAP", "api.game-server.example=" + address + ";the-dead-prod1.game-backend.example=" + address);
		return address;
	}

	public static void OnSceneLoading(string scene)
	{
		Console.WriteLine("[Scene] " + scene);
		if (scene == "Loader")
			LoaderScene.Build();
		else if (scene == "MainMenu")
			MainMenuScene.Build();
		else if (scene == "ExternalScene")
			LoaderScene.BuildExternal();
		else
			LevelScene.Build(scene);
	}
}
