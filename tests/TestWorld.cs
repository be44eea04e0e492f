using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// A fresh engine with an empty save; the framework started as the boot scene starts it.
static class TestWorld
{
	public static void NewRun([CallerFilePath] string iSource = "")
	{
		Reset();
		EngineLoop.ResourcesRoot = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(iSource)), "Resources");
		EngineLoop.PrefsPath = Path.Combine(Path.GetTempPath(), "fw-" + System.Guid.NewGuid().ToString("N") + ".prefs");
	}

	// A new run of the game from the boot scene, on a new save or on the save the last run left;
	// iBooted runs before its first frame.
	public static void Launch(Scene iStartScene, bool iIsNewSave = true, System.Action iBooted = null)
	{
		Reset();
		if (iIsNewSave)
		{
			EngineLoop.PrefsPath = Path.Combine(Path.GetTempPath(), "run-" + System.Guid.NewGuid().ToString("N") + ".prefs");
		}
		Directory.SetCurrentDirectory(Path.GetDirectoryName(Path.GetDirectoryName(SourceFile())));
		Boot.Start(iStartScene);
		if (iBooted != null) { iBooted(); }
		EngineLoop.Step();
	}

	static string SourceFile([CallerFilePath] string iPath = "") { return iPath; }

	// A tap anywhere on the screen (pressed, then released).
	public static void TapScreen()
	{
		Vector2 aAt = new Vector2(Screen.width / 2, Screen.height / 2);
		Input.SetTouches(new Touch(0, aAt, TouchPhase.Began));
		EngineLoop.Step();
		Input.SetTouches(new Touch(0, aAt, TouchPhase.Ended));
		EngineLoop.Step();
	}

	public static ST_Core StartCore()
	{
		Boot.MakeUICamera();
		ST_Core aCore = new GameObject("ST_Core").AddComponent<ST_Core>();
		EngineLoop.Step();
		return aCore;
	}

	// A new process: the engine reset, and the statics a new process would not keep.
	public static void Reset()
	{
		EngineLoop.Reset();
		EngineLoop.Log = FailOnError;
		Debug.isDebugBuild = false;
		FB.SetSignedInUser(null, null, null);
		ST_PurchaseManager.PurchaseSucceededEvent = i => { };
		ST_PurchaseManager.PurchaseRefundedEvent = i => { };
		ST_PurchaseManager.PurchaseCancelledEvent = i => { };
		ST_PurchaseManager.PurchaseFailedEvent = i => { };
		ST_GameCenter.SignInSucceededEvent = new ST_Event(() => { });
		ST_GameCenter.SignInFailedEvent = new ST_Event(() => { });
	}

	// What the game's own code throws or logs as an error fails the test at that frame; off a
	// device the Android class lookups are the only errors the code expects.
	public static void FailOnError(string iLine)
	{
		bool aIsAndroidLookup = iLine.StartsWith("[Error] Class \"") && iLine.EndsWith("\" is not found.");
		if (iLine.StartsWith("[Exception]") || iLine.StartsWith("[Error]") && !aIsAndroidLookup) { throw new Xunit.Sdk.XunitException(iLine); }
	}

	public static ST_SceneManager Scenes() { return ST_SceneManager.GetInstance(); }

	public static T Menu<T>(string iName) where T : STEZ_Menu
	{
		ST_UIManager aUI = ST_UIManager.GetInstance();
		return aUI != null ? aUI.GetMenu<T>(iName, false) : null;
	}

	// What an STEZ_String shows: the characters on its locators, last slot first.
	public static string Shown(STEZ_String iString)
	{
		return string.Concat(iString.Locators.Reverse().Where(iLocator => iLocator.childCount > 0 && iLocator.GetChild(0).gameObject.activeSelf).Select(iLocator => iLocator.GetChild(0).name));
	}

	public static string PathOf(Transform iTransform) { return iTransform.parent == null ? iTransform.name : PathOf(iTransform.parent) + "/" + iTransform.name; }

	public static string Text(string iID, params object[] iArgs) { return ST_GameStrings.GetInstance().GetString(iID, iArgs); }
}
