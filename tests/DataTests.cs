using System.IO;
using UnityEngine;
using Xunit;

// Issue 4: the game's data and progress, booted as the real start boots.
public class DataTests
{
	static readonly string[] sObjects = { "ST_GameStrings", "ServerManager", "Coins", "StatusPoints", "Skills", "Players", "Treasures", "Stages", "Products", "DailyBonuses", "Achievements", "ScorePoints", "Gimmicks", "MapLayouts", "RingGauges", "ComboTable" };

	// A new run with an empty save.
	internal static void NewRun()
	{
		EngineLoop.Reset();
		EngineLoop.PrefsPath = Path.Combine(Path.GetTempPath(), "gt-" + System.Guid.NewGuid().ToString("N") + ".prefs");
		EngineLoop.ResourcesRoot = Path.GetFullPath(Path.Combine(Dir(), "..", "Resources"));
		FB.SetSignedInUser(null, null, null);
		EngineLoop.Log = s => File.AppendAllText("/tmp/gt/log.txt", s + "\n");
	}

	static string Dir([System.Runtime.CompilerServices.CallerFilePath] string iPath = "") { return Path.GetDirectoryName(iPath); }

	// The boot scene: GameInitializer with its Objects, then ST_Core.
	internal static void Boot()
	{
		GameObject aInit = new GameObject("GameInitializer");
		GameInitializer aGI = aInit.AddComponent<GameInitializer>();
		aGI.StartScene = Scene.TITLE;
		aGI.Objects = System.Array.ConvertAll(sObjects, n => Resources.Load<GameObject>("Singletons/" + n));
		new GameObject("ST_Core").AddComponent<ST_Core>();
		EngineLoop.Step();
	}

	// A restart: the engine goes, the save stays.
	static void Restart()
	{
		EngineLoop.Reset();
		Boot();
	}

	[Fact]
	public void Boots()
	{
		NewRun();
		Boot();
		Assert.NotNull(ST_Singleton<Stages>.GetInstance());
	}
}
