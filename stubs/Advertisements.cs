// Stand-in for the ads service (UnityEngine.Advertisements, the old Unity Ads API). Not an ad network: ads are
// supported but never ready, unless a test's own call to AdsTestHooks.MakeReady readies one ad and picks how it ends.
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
		internal static ShowResult? s_readyAd;

		internal static void Reset()
		{
			s_readyAd = null;
		}

		public static bool isSupported { get { return true; } }

		public static void Initialize(string gameId, bool testMode) { }

		public static bool IsReady() { return s_readyAd.HasValue; }

		public static void Show(string placementId, ShowOptions options)
		{
			var result = s_readyAd ?? ShowResult.Failed;
			s_readyAd = null;
			options?.resultCallback?.Invoke(result);
		}
	}

	/// <summary>For tests only.</summary>
	public static class AdsTestHooks
	{
		public static void MakeReady(ShowResult result)
		{
			Advertisement.s_readyAd = result;
		}
	}
}
