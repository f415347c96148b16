// Stand-in for the Unity engine (UnityEngine.Advertisements): an ad service with no ads unless the Driver makes one ready.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static bool ready;
		static ShowResult result = ShowResult.Failed;

		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }
		public static string gameId { get; private set; }
		public static bool testMode { get; private set; }

		public static void Initialize(string appId, bool testMode = false)
		{
			gameId = appId;
			Advertisement.testMode = testMode;
			isInitialized = true;
		}
		public static bool IsReady(string placementId = null) { return ready; }

		// Reports the result the Driver set (Failed when no ad is ready); the ad stays ready until the Driver changes it.
		public static void Show(string placementId = null, ShowOptions showOptions = null)
		{
			if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(ready ? result : ShowResult.Failed);
		}

		internal static void SetAd(bool isReady, ShowResult showResult) { ready = isReady; result = showResult; }
		internal static void Reset() { ready = false; result = ShowResult.Failed; isInitialized = false; gameId = null; testMode = false; }
	}
}
