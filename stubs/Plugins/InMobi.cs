/*
 * Stand-in for Prime31's InMobi Android plugin (ads, not rebuilt) and Prime31's shared Utils: every
 * interstitial request answers no-fill through onInterstitialFailedEvent; nothing is ever shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum IMErrorCode
{
	INVALID_REQUEST,
	NO_FILL,
	INTERNAL_ERROR,
	NETWORK_ERROR
}

public static class InMobiAndroidManager
{
	public static event Action onDismissInterstitialScreenEvent;
	public static event Action<IMErrorCode> onInterstitialFailedEvent;
	public static event Action<Dictionary<string, object>> onInterstitialInteractionEvent;
	public static event Action onInterstitialLoadedEvent;
	public static event Action onLeaveApplicationEvent;
	public static event Action onShowInterstitialScreenEvent;

	internal static void Fail (IMErrorCode error)
	{
		if (onInterstitialFailedEvent != null) onInterstitialFailedEvent (error);
	}
}

public static class InMobiAndroid
{
	public static void initialize (string appId) { }

	public static void loadInterstitial (string appId) { InMobiAndroidManager.Fail (IMErrorCode.NO_FILL); }

	// Nothing was loaded, so nothing shows.
	public static void showInterstitial () { }
}

namespace Prime31
{
	public static class Utils
	{
		public static void logObject (object obj) { Debug.Log (obj); }
	}
}
