using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

// A fresh engine with an empty save; the framework started as the boot scene starts it.
static class TestWorld
{
	public static void NewRun([CallerFilePath] string iSource = "")
	{
		EngineLoop.Reset();
		FB.SetSignedInUser(null, null, null);
		EngineLoop.ResourcesRoot = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(iSource)), "Resources");
		EngineLoop.PrefsPath = Path.Combine(Path.GetTempPath(), "fw-" + System.Guid.NewGuid().ToString("N") + ".prefs");
	}

	public static ST_Core StartCore()
	{
		ST_Core aCore = new GameObject("ST_Core").AddComponent<ST_Core>();
		EngineLoop.Step();
		return aCore;
	}
}
