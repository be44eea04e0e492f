// Stand-in for the Facebook SDK plug-in's static facade (FB): a plain sign-in service with no network.
// It answers as a device with no Facebook account signed in (login is cancelled) unless a test's own
// call gives it one through SetSignedInUser.
public static class FB
{
	private static bool sIsInitialized;
	private static bool sIsLoggedIn;
	private static string sUserId = "";

	public static bool IsInitialized { get { return sIsInitialized; } }
	public static bool IsLoggedIn { get { return sIsLoggedIn; } }

	// Stand-in extra for tests: the account the service signs in as when asked; a null id removes it and logs out.
	// Only whether there is an account matters here: the name and token are taken for the tests' calls and dropped.
	public static void SetSignedInUser(string iId, string iName, string iToken)
	{
		sUserId = iId ?? "";
		if (iId == null) { sIsLoggedIn = false; }
	}

	public static void Init(System.Action iOnInitComplete)
	{
		sIsInitialized = true;
		if (iOnInitComplete != null) { iOnInitComplete(); }
	}

	public static void Login(string iScope, FacebookDelegate iCallback)
	{
		if (!sIsInitialized) { Answer(iCallback, "Facebook is not initialized"); return; }
		// Without an account, as a user who cancels the login: no error, still logged out.
		sIsLoggedIn = sUserId.Length > 0;
		Answer(iCallback, null);
	}

	public static void Logout()
	{
		sIsLoggedIn = false;
	}

	public static void Feed(string iLink, string iLinkName, string iLinkCaption, string iLinkDescription, FacebookDelegate iCallback)
	{
		if (!sIsLoggedIn) { Answer(iCallback, "Not logged in"); return; }
		// No network here: the share sheet is closed at once, as a user who cancels it.
		Answer(iCallback, null);
	}

	private static void Answer(FacebookDelegate iCallback, string iError)
	{
		if (iCallback != null) { iCallback(new FBResult(null, iError)); }
	}
}
