// The console start: boots the game as Unity would, steps the player loop and reads commands
// (from a file given as the first argument, else from standard input), printing what the game does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	/// <summary>
	/// Menus already reported as booted, so each boot and each close is printed only once; entries
	/// leave the set when the menu closes or is destroyed.
	/// </summary>
	static readonly HashSet<STEZ_Menu> sBooted = new HashSet<STEZ_Menu>();
	/// <summary>
	/// Sources already reported as playing; a source is removed once it stops, so the next time it
	/// starts it is printed again.
	/// </summary>
	static readonly HashSet<AudioSource> sPlaying = new HashSet<AudioSource>();
	/// <summary>
	/// Starts empty, so frames with no scene manager or no current scene print nothing, and the
	/// first real scene is printed.
	/// </summary>
	static string sScene = "";
	/// <summary>
	/// Last write time of the prefs file, or default(DateTime) when there is no file; Watch
	/// compares against it to detect saves.
	/// </summary>
	static DateTime sSaved;
	/// <summary>
	/// Position of the last touch or move, reused by "release", which takes no coordinates.
	/// </summary>
	static Vector2 sTouch;
	/// <summary>
	/// URL of the visible web view, or null when there is none, so "web view closed" is printed
	/// once when it hides.
	/// </summary>
	static string sWebView;

	public static int Main(string[] iArgs)
	{
		EngineLoop.Log = iLine => Console.WriteLine("log: " + iLine);
		Boot.Start();
		Boot.Server.Log = iLine => Console.WriteLine(iLine);
		// Taken before the first frames run, so a save made while the game boots is reported as
		// "saved".
		sSaved = SavedAt();
		TextReader aInput = iArgs.Length > 0 ? new StreamReader(iArgs[0]) : Console.In;
		// One second of frames before any command, so the boot's scene and first menus are printed
		// before input is read.
		Run(1.0f);
		// Reading stops at the end of input, or as soon as a frame sets EngineLoop.Quit.
		for (string aLine; !EngineLoop.Quit && (aLine = aInput.ReadLine()) != null;)
		{
			string[] aWords = aLine.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with # are skipped without being echoed.
			if (aWords.Length == 0 || aWords[0].StartsWith("#")) { continue; }
			Console.WriteLine("> " + aLine.Trim());
			switch (aWords[0])
			{
				case "wait": Run(float.Parse(aWords[1], System.Globalization.CultureInfo.InvariantCulture)); break;
				// Each input command is followed by 0.1 s of frames, so its effect is printed
				// right after its echo.
				case "tap": Tap(aWords[1]); Run(0.1f); break;
				case "touch": Touch(aWords, TouchPhase.Began); break;
				case "move": Touch(aWords, TouchPhase.Moved); break;
				case "release": Input.SetTouches(new Touch(0, sTouch, TouchPhase.Ended)); Run(0.1f); break;
				case "back": Input.SimulateKeyDown(KeyCode.Escape); Run(0.1f); break;
				case "screen": Screen(); break;
				// Ends at once, without printing "the game quit".
				case "quit": return 0;
				default: Console.WriteLine("unknown command: " + aWords[0]); break;
			}
		}
		if (EngineLoop.Quit) { Console.WriteLine("the game quit"); }
		return 0;
	}

	static void Touch(string[] iWords, TouchPhase iPhase)
	{
		// "touch 120 340" sets the touch at x 120, y 340.
		sTouch = new Vector2(float.Parse(iWords[1]), float.Parse(iWords[2]));
		Input.SetTouches(new Touch(0, sTouch, iPhase));
		Run(0.1f);
	}

	// Delivers a press to the UI control with that object name or path, as EZ GUI would after its
	// raycast; the latest booted menu's control wins.
	static void Tap(string iName)
	{
		// A control matches by its own name or by the end of its path, so "Menu/Start" matches an
		// object at "Root/Menu/Start".
		UIButton aButton = Object.FindObjectsOfType<UIButton>()
			.Where(iButton => iButton.gameObject.activeInHierarchy && IsShown(iButton) && (iButton.name == iName || PathOf(iButton.transform).EndsWith("/" + iName)))
			.LastOrDefault();
		if (aButton == null) { Console.WriteLine("no control named " + iName); return; }
		// The bool result is not read: a tap on a disabled control, or one whose collider is off,
		// prints nothing more.
		aButton.SimulatePress();
	}

	// A control of a menu that is not booted (created and dismissed, still active) is not on screen.
	static bool IsShown(UIButton iButton)
	{
		STEZ_Menu aMenu = iButton.GetComponentInParent<STEZ_Menu>();
		// A control outside any menu counts as shown.
		return aMenu == null || aMenu.IsBoot();
	}

	static string PathOf(Transform iTransform)
	{
		// Object names from the root down, joined with '/', e.g. "Root/Menu/Start".
		return iTransform.parent == null ? iTransform.name : PathOf(iTransform.parent) + "/" + iTransform.name;
	}

	static void Run(float iSeconds)
	{
		// The 1e-4 keeps float error just above a whole frame count from adding a frame: with 1/30
		// s frames, 0.1 s gives 3 frames. Zero or negative seconds give no frame.
		int aFrames = (int)Math.Ceiling(iSeconds / EngineLoop.FrameSeconds - 1e-4);
		for (int i = 0; i < aFrames && !EngineLoop.Quit; ++i)
		{
			EngineLoop.Step();
			// Runs after every frame, so changes are printed in the order they happen.
			Watch();
		}
	}

	// Prints what changed this frame: the scene, menus booted and closed, dialog messages,
	// sounds started and saves.
	static void Watch()
	{
		ST_SceneManager aScenes = ST_Singleton<ST_SceneManager>.GetInstance();
		string aScene = aScenes != null ? aScenes.GetCurrentScene() ?? "" : "";
		if (aScene != sScene) { Console.WriteLine("scene: " + aScene); sScene = aScene; }

		foreach (STEZ_Menu aMenu in Object.FindObjectsOfType<STEZ_Menu>())
		{
			// A menu counts as booted only while IsBoot is true and its object is active in the
			// hierarchy.
			bool aIsBoot = aMenu.IsBoot() && aMenu.gameObject.activeInHierarchy;
			// Add is true only the first time, so a dialog that has a message prints its text
			// instead of "menu booted".
			if (aIsBoot && sBooted.Add(aMenu))
			{
				STEZ_Dialog aDialog = aMenu as STEZ_Dialog;
				Console.WriteLine(aDialog != null && aDialog.Message != null ? $"dialog: {aMenu.name}: {aDialog.Message.Text}" : "menu booted: " + aMenu.name);
			}
			else if (!aIsBoot && sBooted.Remove(aMenu)) { Console.WriteLine("menu closed: " + aMenu.name); }
		}
		// Destroyed menus compare equal to null in Unity and are dropped without a "menu closed"
		// line.
		sBooted.RemoveWhere(iMenu => iMenu == null);
		// A menu whose panel deactivates on dismiss is no longer found above.
		Func<STEZ_Menu, bool> aIsOff = iMenu => !iMenu.gameObject.activeInHierarchy && iMenu.GetComponent<UIPanel>() != null && iMenu.GetComponent<UIPanel>().deactivateAllOnDismiss;
		foreach (STEZ_Menu aMenu in sBooted.Where(aIsOff)) { Console.WriteLine("menu closed: " + aMenu.name); }
		sBooted.RemoveWhere(iMenu => aIsOff(iMenu));

		foreach (AudioSource aSource in Object.FindObjectsOfType<AudioSource>())
		{
			if (aSource.isPlaying && sPlaying.Add(aSource)) { Console.WriteLine("sound: " + (aSource.clip != null ? aSource.clip.name : aSource.name)); }
			else if (!aSource.isPlaying) { sPlaying.Remove(aSource); }
		}
		sPlaying.RemoveWhere(iSource => iSource == null);

		WebViewObject aWebView = Object.FindObjectOfType<WebViewObject>();
		// Null when there is no web view or it is hidden; a new URL on a visible view prints
		// again.
		string aUrl = aWebView != null && aWebView.IsVisible ? aWebView.Url : null;
		if (aUrl != sWebView) { Console.WriteLine(aUrl != null ? "web view: " + aUrl : "web view closed"); sWebView = aUrl; }

		DateTime aSaved = SavedAt();
		// A save is seen only as a change in the prefs file's write time, checked every frame.
		if (aSaved != sSaved) { Console.WriteLine("saved"); sSaved = aSaved; }
	}

	static DateTime SavedAt() { return File.Exists(EngineLoop.PrefsPath) ? File.GetLastWriteTimeUtc(EngineLoop.PrefsPath) : default; }

	// The booted menus, their visible texts and their buttons.
	static void Screen()
	{
		// Only outermost menus: a menu nested under another menu is listed within its ancestor,
		// because GetComponentsInChildren also reaches its controls.
		foreach (STEZ_Menu aMenu in sBooted.Where(iMenu => iMenu != null && !(iMenu.transform.parent != null && iMenu.transform.parent.GetComponentInParent<STEZ_Menu>() != null)))
		{
			Console.WriteLine("[" + aMenu.name + "]");
			// A text is listed only when it is not hidden, not empty, and has no renderer or an
			// enabled one.
			foreach (SpriteText aText in aMenu.GetComponentsInChildren<SpriteText>().Where(iText => !iText.IsHidden() && !string.IsNullOrEmpty(iText.Text) && (iText.GetComponent<Renderer>() == null || iText.GetComponent<Renderer>().enabled)))
			{
				// Path relative to the menu: "Root/Menu/Title/Label" under "Root/Menu" prints
				// "Title/Label". Line breaks print as " / ".
				Console.WriteLine("  text " + PathOf(aText.transform).Substring(PathOf(aMenu.transform).Length + 1) + ": " + aText.Text.Replace("\n", " / "));
			}
			foreach (STEZ_Slider aSlider in aMenu.GetComponentsInChildren<STEZ_Slider>())
			{
				// A slider is named by its parent object; its value has two decimals.
				Console.WriteLine("  slider " + aSlider.transform.parent.name + ": " + aSlider.GetValue().ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
			}
			foreach (STEZ_Area aArea in aMenu.GetComponentsInChildren<STEZ_Area>())
			{
				Console.WriteLine("  scroll " + aArea.name + ": " + aArea.transform.localPosition.y.ToString("0", System.Globalization.CultureInfo.InvariantCulture));
			}
			foreach (STEZ_PagingList aList in aMenu.GetComponentsInChildren<STEZ_PagingList>())
			{
				// With GetCurrentPage 0 and GetItemCount 5, this prints "page 1/5".
				Console.WriteLine("  page " + (aList.GetCurrentPage() + 1) + "/" + aList.GetItemCount());
			}
			foreach (STEZ_String aString in aMenu.GetComponentsInChildren<STEZ_String>())
			{
				// the characters on its locators, last slot first
				string aShown = string.Concat(aString.Locators.Reverse().Where(iLocator => iLocator.childCount > 0 && iLocator.GetChild(0).gameObject.activeSelf).Select(iLocator => iLocator.GetChild(0).name));
				// Locators with no child, or with an inactive first child, add nothing; a number
				// with no shown characters is not printed.
				if (aShown != "") { Console.WriteLine("  number " + PathOf(aString.transform).Substring(PathOf(aMenu.transform).Length + 1) + ": " + aShown); }
			}
			// Buttons inside an STEZ_String and STEZ_UIButton_NoState buttons are left out.
			foreach (UIButton aButton in aMenu.GetComponentsInChildren<UIButton>().Where(iButton => !(iButton is STEZ_UIButton_NoState) && iButton.GetComponentInParent<STEZ_String>() == null))
			{
				Console.WriteLine("  button " + PathOf(aButton.transform).Substring(PathOf(aMenu.transform).Length + 1) + (aButton.controlIsEnabled ? "" : " (disabled)"));
			}
		}
	}
}
