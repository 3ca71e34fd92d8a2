// Stand-in for Unity Ads (UnityEngine.Advertisements): the ads service is part of the engine and is
// initialised when the game starts; a rewarded video is always ready and, when shown, finishes at once
// with ShowResult.Finished through ShowOptions.resultCallback.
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
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isInitialized
		{
			get { return true; }
		}

		public static bool IsReady()
		{
			return isInitialized;
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Debug.Log("[Unity Ads] video shown" + (placementId != null ? " (" + placementId + ")" : "") + ": Finished");
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(ShowResult.Finished);
		}
	}
}
