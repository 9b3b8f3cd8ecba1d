/*
 * Stand-in for the Chartboost SDK (ads, not rebuilt): no interstitial is ever cached, and each
 * request answers no-fill through didFailToLoadInterstitial; a request made while one is still being
 * answered is not doubled.
 */
using System;

namespace ChartboostSDK
{
	public sealed class CBLocation
	{
		readonly string name;

		CBLocation (string name) { this.name = name; }

		public static readonly CBLocation GameOver = new CBLocation ("Game Over");

		public override string ToString () { return name; }
	}

	public static class Chartboost
	{
		static bool answering;

		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToRecordClick;
		public static event Action didPauseClickForConfirmation;

		public static bool hasInterstitial (CBLocation location) { return false; }

		public static void cacheInterstitial (CBLocation location)
		{
			if (answering) return;
			answering = true;
			try {
				if (didFailToLoadInterstitial != null) didFailToLoadInterstitial (location, CBImpressionError.NoAdFound);
			}
			finally {
				answering = false;
			}
		}

		// With nothing cached, showing first loads, and the load finds no ad.
		public static void showInterstitial (CBLocation location) { cacheInterstitial (location); }
	}
}
