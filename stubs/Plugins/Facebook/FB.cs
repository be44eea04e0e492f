// Stand-in for the Facebook SDK plug-in's static facade (FB): a plain sign-in service with no network.
// It answers as a device with no Facebook account signed in (login is cancelled) unless a test's own
// call gives it one through SetSignedInUser.
public static class FB
{
	private static bool sIsInitialized;
	private static bool sIsLoggedIn;
	private static string sUserId = "";
	private static string sUserName = "";
	private static string sAccessToken = "";

	public static bool IsInitialized { get { return sIsInitialized; } }
	public static bool IsLoggedIn { get { return sIsLoggedIn; } }
	public static string UserId { get { return sIsLoggedIn ? sUserId : ""; } }
	public static string AccessToken { get { return sIsLoggedIn ? sAccessToken : ""; } }

	// Stand-in extra for tests: the account the service signs in as when asked; a null id removes it and logs out.
	public static void SetSignedInUser(string iId, string iName, string iToken)
	{
		sUserId = iId ?? "";
		sUserName = iName ?? "";
		sAccessToken = iToken ?? "";
		if (iId == null) { sIsLoggedIn = false; }
	}

	public static void Init(System.Action iOnInitComplete)
	{
		sIsInitialized = true;
		if (iOnInitComplete != null) { iOnInitComplete(); }
	}

	public static void Login(string iScope, FacebookDelegate iCallback)
	{
		if (!sIsInitialized) { Answer(iCallback, "Facebook is not initialized", null); return; }
		sIsLoggedIn = sUserId.Length > 0;
		Answer(iCallback, null, sIsLoggedIn
			? string.Format("{{\"is_logged_in\":true,\"user_id\":\"{0}\",\"name\":\"{1}\",\"access_token\":\"{2}\"}}", sUserId, sUserName, sAccessToken)
			: "{\"is_logged_in\":false,\"cancelled\":true}");
	}

	public static void Logout()
	{
		sIsLoggedIn = false;
	}

	public static void Feed(string iLink, string iLinkName, string iLinkCaption, string iLinkDescription, FacebookDelegate iCallback)
	{
		if (!sIsLoggedIn) { Answer(iCallback, "Not logged in", null); return; }
		// No network here: the share sheet is closed at once, as a user who cancels it.
		Answer(iCallback, null, "{\"cancelled\":true}");
	}

	private static void Answer(FacebookDelegate iCallback, string iError, string iText)
	{
		if (iCallback != null) { iCallback(new FBResult(iText, iError)); }
	}
}
