// Replacement for Unity Ads (outside library, UnityEngine.Advertisements): initialize, readiness, show with result callback.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool initialized;

		public static bool isSupported
		{
			get { return !Host.NoAds; }
		}

		// Stays true across scenes like the SDK; Host.Reset should clear it via Advertisement.ResetState().
		public static bool isInitialized
		{
			get { return initialized; }
		}

		public static void Initialize(string gameId, bool testMode)
		{
			initialized = true;
			Debug.Log("Unity Ads initialized with game id " + gameId + (testMode ? " (test mode)" : ""));
		}

		public static bool IsReady()
		{
			return initialized && !Host.NoAds;
		}

		/// <summary>
		/// This stub ignores the placement id, so every placement is ready once initialized, unlike
		/// Unity Ads, which reports readiness for each placement.
		/// </summary>
		public static bool IsReady(string placementId)
		{
			return IsReady();
		}

		public static void Show(string placementId)
		{
			Show(placementId, null);
		}

		public static void Show(string placementId, ShowOptions options)
		{
			ShowResult result = IsReady() ? Host.AdResult : ShowResult.Failed;
			Debug.Log("Unity Ads show " + (placementId ?? "default") + ": " + result);
			if (options != null && options.resultCallback != null)
			{
				options.resultCallback(result);
			}
		}

		internal static void ResetState()
		{
			initialized = false;
		}
	}
}
