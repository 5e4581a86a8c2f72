// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad is always ready and reported watched to the end at once.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Finished, Skipped, Failed }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool IsReady(string placementId) { return true; }
		public static void Show(string placementId, ShowOptions showOptions) { showOptions.resultCallback?.Invoke(ShowResult.Finished); }
	}
}
