// Stand-in for the Google Play OBB Downloader: this host is not Android, so no expansion file exists.
using UnityEngine;

public static class GooglePlayDownloader
{
	public static bool RunningOnAndroid() { return false; }
	public static string GetExpansionFilePath() { return null; }
	public static string GetMainOBBPath(string expansionFilePath) { return null; }
	public static void FetchOBB() { Debug.LogWarning("GooglePlayDownloader.FetchOBB: not running on Android"); }
}
