// Stand-in for the Google Play APK-expansion (OBB) downloader plug-in: this is not Android, so there
// is no downloader and no expansion file, and the caller's expansion check is skipped.
public static class GooglePlayDownloader
{
	public static bool RunningOnAndroid()
	{
		return false;
	}

	public static string GetExpansionFilePath()
	{
		return null;
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		return null;
	}

	public static void FetchOBB()
	{
	}
}
