/*
 * Stand-in for the AdColony SDK (ads, not rebuilt): no video or V4VC zone is ever available, and a
 * request to play one ends at once, unshown, through OnVideoFinished(false).
 */
using System;

public static class AdColony
{
	public static Action OnVideoStarted;
	public static Action<bool> OnVideoFinished;
	public static Action<bool, string, int> OnV4VCResult;
	public static Action<bool, string> OnAdAvailabilityChange;

	public static void Configure (string appVersion, string appId, params string[] zoneIds) { }

	public static bool IsVideoAvailable (string zoneId) { return false; }
	public static bool IsV4VCAvailable (string zoneId) { return false; }

	public static bool ShowVideoAd (string zoneId)
	{
		if (OnVideoFinished != null) OnVideoFinished (false);
		return false;
	}

	public static bool OfferV4VC (bool postPopup, string zoneId)
	{
		if (OnVideoFinished != null) OnVideoFinished (false);
		return false;
	}
}
