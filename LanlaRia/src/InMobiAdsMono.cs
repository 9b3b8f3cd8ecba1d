/*
 * Keeps a static flag, read by Ads, that is true only while an InMobi interstitial is loaded.
 * Start initializes InMobi and requests the first ad. The loaded event sets the flag. Dismissal
 * clears it and requests the next ad, and a failure clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class InMobiAdsMono : MonoBehaviour
{
	/// <summary>
	/// Static so Ads can read it without a reference. It stays false until the first loaded event.
	/// </summary>
	public static bool interstitialLoaded;
	void OnEnable()
	{
		InMobiAndroidManager.onDismissInterstitialScreenEvent += onDismissInterstitialScreenEvent;
		InMobiAndroidManager.onInterstitialFailedEvent += onInterstitialFailedEvent;
		InMobiAndroidManager.onInterstitialInteractionEvent += onInterstitialInteractionEvent;
		InMobiAndroidManager.onInterstitialLoadedEvent += onInterstitialLoadedEvent;
		InMobiAndroidManager.onLeaveApplicationEvent += onLeaveApplicationEvent;
		InMobiAndroidManager.onShowInterstitialScreenEvent += onShowInterstitialScreenEvent;
	}
	
	void OnDisable()
	{
		// Remove all event handlers
		InMobiAndroidManager.onDismissInterstitialScreenEvent -= onDismissInterstitialScreenEvent;
		InMobiAndroidManager.onInterstitialFailedEvent -= onInterstitialFailedEvent;
		InMobiAndroidManager.onInterstitialInteractionEvent -= onInterstitialInteractionEvent;
		InMobiAndroidManager.onInterstitialLoadedEvent -= onInterstitialLoadedEvent;
		InMobiAndroidManager.onLeaveApplicationEvent -= onLeaveApplicationEvent;
		InMobiAndroidManager.onShowInterstitialScreenEvent -= onShowInterstitialScreenEvent;
	}

	void Start()
	{
		InMobiAndroid.initialize("YOUR_INMOBI_APP_ID");
		InMobiAndroid.loadInterstitial("YOUR_INMOBI_APP_ID");
	}

	/// <summary>
	/// Requests the next ad right after dismissal, so one can be ready for the next show.
	/// </summary>
	void onDismissInterstitialScreenEvent()
	{
		interstitialLoaded = false;
		InMobiAndroid.loadInterstitial("YOUR_INMOBI_APP_ID");
	}


	/// <summary>
	/// No new request is made here, so after a failure the flag stays false until some later load.
	/// </summary>
	void onInterstitialFailedEvent( IMErrorCode error )
	{
		interstitialLoaded = false;
	}


	void onInterstitialInteractionEvent( Dictionary<string,object> data )
	{
		Utils.logObject( data );
	}


	void onInterstitialLoadedEvent()
	{
		interstitialLoaded = true;
	}


	void onLeaveApplicationEvent()
	{}


	void onShowInterstitialScreenEvent()
	{}
}
