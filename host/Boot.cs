// The boot scene, as Unity would load it at launch: the placeholder maps, the game-server
// stand-in, the UI camera, the GameInitializer with its Objects, and ST_Core.
using System;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Boot
{
	// The singleton prefabs of GameInitializer.Objects, in the order the scene lists them.
	public static readonly string[] Objects =
	{
		"ST_GameStrings", "ServerManager", "CameraController", "Coins", "StatusPoints", "Skills", "Players",
		"Treasures", "Stages", "Products", "DailyBonuses", "Achievements", "ScorePoints", "Gimmicks",
		"MapLayouts", "RingGauges", "ComboTable", "StageSelectController", "FacebookManager",
	};

	public const string ServerEndpoint = "https://game-server.example/api/v1";

	public static GameServer Server { get; private set; }

	public static string FindRoot()
	{
		string aResources = EngineLoop.ResourcesRoot != null ? Path.GetDirectoryName(EngineLoop.ResourcesRoot) : null;
		foreach (string aStart in new[] { aResources, Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
		{
			for (DirectoryInfo aDir = aStart != null ? new DirectoryInfo(aStart) : null; aDir != null; aDir = aDir.Parent)
			{
				if (Directory.Exists(Path.Combine(aDir.FullName, "host", "Maps"))) { return aDir.FullName; }
			}
		}
		throw new DirectoryNotFoundException("host/Maps not found above " + Directory.GetCurrentDirectory());
	}

	// The boot scene's UI camera, which ST_UIManager looks up by its tag.
	public static void MakeUICamera()
	{
		GameObject aCamera = new GameObject("UICamera") { tag = "ST_UI_Camera", layer = (int)ST_Layer.UI };
		aCamera.transform.position = Vector3.back * 1000.0f;
		Camera aUICamera = aCamera.AddComponent<Camera>();
		aUICamera.orthographic = true;
		aUICamera.orthographicSize = 400.0f;
	}

	// Loads the boot scene into a freshly reset engine; the caller steps the loop.
	public static void Start(Scene iStartScene = Scene.TITLE)
	{
		string aRoot = FindRoot();
		EngineLoop.ResourcesRoot = Path.Combine(aRoot, "Resources");
		foreach (string aFile in Directory.GetFiles(Path.Combine(aRoot, "host", "Maps"), "*.xml"))
		{
			string aName = Path.GetFileNameWithoutExtension(aFile);
			EngineLoop.RegisterLevel(aName, () => Object.Instantiate(EngineLoop.LoadPrefab(aFile)).name = aName);
		}

		// The server stand-in runs with this process, keeping its data beside the save or where
		// GAME_SERVER_DATA names.
		if (Server != null) { Server.Stop(); }
		Server = new GameServer(Environment.GetEnvironmentVariable("GAME_SERVER_DATA") ?? Path.ChangeExtension(Path.GetFullPath(EngineLoop.PrefsPath), ".server.json"));
		Server.Start();
		EngineLoop.UrlRewrite = iUrl => iUrl.StartsWith(ServerEndpoint) ? Server.BaseUrl + iUrl.Substring(ServerEndpoint.Length) : iUrl;

		MakeUICamera();
		GameInitializer aInitializer = new GameObject("GameInitializer").AddComponent<GameInitializer>();
		aInitializer.StartScene = iStartScene;
		aInitializer.Objects = Array.ConvertAll(Objects, iName => Resources.Load<GameObject>("Singletons/" + iName));

		new GameObject("ST_Core").AddComponent<ST_Core>();
	}
}
