/*
 * Chooses and shows ads from AdColony, InMobi and Chartboost, and gets the game running again
 * after a Chartboost ad. On the main menu, Start first tries an AdColony video, then falls back to
 * an InMobi or Chartboost interstitial. In the main menu and in levels it also caches or shows a
 * Chartboost interstitial. The Chartboost events subscribed in OnEnable do the later work: a
 * finished cache is shown only while shouldShowInterstital is set, and ShowV4VC and
 * ShowInterstitial set that flag. InMobi readiness comes from the static
 * InMobiAdsMono.interstitialLoaded.
 */
using System;
using UnityEngine;
using ChartboostSDK;

public class Ads : MonoBehaviour {


	/// <summary>
	/// Set by ShowV4VC and cleared by OnAdAvailabilityChange before offering, so one request
	/// produces at most one late offer.
	/// </summary>
	public bool shouldShowV4VC;
	/// <summary>
	/// Always false, so every !adsRemoved test in this class passes.
	/// </summary>
	public bool adsRemoved { get { return false; } }

	public bool autoShowInterstitial = true;
	public bool shouldShowInterstital = true;
	public bool shouldShowVidAds = true;
	CBLocation _location = CBLocation.GameOver;
	bool _manualInterstitalRequest = false;
	bool _interstitialShowed = false;

	/// <summary>
	/// AdColony calls this when a zone's availability changes. On the main menu it plays that
	/// zone's video once. Elsewhere it offers the V4VC zone only when ShowV4VC armed the flag.
	/// </summary>
	void OnAdAvailabilityChange( bool available, string zoneID )
	{
		if (available)
		{
			if (Application.loadedLevelName == "Main Menu")
			{
				if (this.shouldShowVidAds)
				{
					AdColony.ShowVideoAd (zoneID);
					shouldShowVidAds = false;
				}
			}
			else
			{
				if (this.shouldShowV4VC)
				{
					this.shouldShowV4VC = false;
					AdColony.OfferV4VC(false, "YOUR_ADCOLONY_V4VC_ZONE_ID");
				}
			}
		}
	}
	void Start() {
		string[] _adColonyZones = new string[]{"YOUR_ADCOLONY_VIDEO_ZONE_ID", "YOUR_ADCOLONY_V4VC_ZONE_ID"};
		// Registered before the checks below, so a zone that becomes ready later still reaches
		// OnAdAvailabilityChange.
		AdColony.OnAdAvailabilityChange = this.OnAdAvailabilityChange;
		if(Application.loadedLevelName == "Main Menu") {
			shouldShowInterstital = true;
			// The bound is Length - 1, so with two zones only index 0, the video zone, is checked.
			for(var i = 0; i < _adColonyZones.Length - 1; i++) {
				var available = AdColony.IsVideoAvailable(_adColonyZones[i]);
				if(available) {
					shouldShowVidAds = false;
					AdColony.ShowVideoAd(_adColonyZones[i]);
					break;
				}
			}
			// Still true only when no AdColony video played. Clearing it stops
			// OnAdAvailabilityChange from also playing a video later. InMobi is chosen first when
			// its ready flag is set.
			if (shouldShowVidAds)
			{
				shouldShowVidAds = false;
				if (InMobiAdsMono.interstitialLoaded)
				{
					InMobiAndroid.showInterstitial();
				}
				else
				{
					Chartboost.showInterstitial(CBLocation.GameOver);
				}
			}
			
		}
		else
		{
			shouldShowInterstital = false;
		}
		// Runs on the main menu and in any scene whose name contains "Level". It caches an
		// interstitial when none is ready, and otherwise shows the cached one at once if
		// autoShowInterstitial is set.
		if(!adsRemoved && (Application.loadedLevelName == "Main Menu" || Application.loadedLevelName.Contains("Level"))) {
			if(!Chartboost.hasInterstitial(_location)) {
				Chartboost.cacheInterstitial(_location);
			}
			else if(autoShowInterstitial) {
				Chartboost.showInterstitial(_location);
			}
		}
	}
	/// <summary>
	/// Pauses the game and audio before the offer. If no offer is available, it raises
	/// shouldShowInterstital so a later didCacheInterstitial will show the cached ad.
	/// </summary>
	public void ShowV4VC()
	{
		shouldShowInterstital = false;
		this.shouldShowV4VC = true;
		if (AdColony.IsV4VCAvailable("YOUR_ADCOLONY_V4VC_ZONE_ID"))
		{
			DXGameManager.instance.Pause();
			DXSoundManager.instance.PauseAudios(true);
			AdColony.OfferV4VC(false, "YOUR_ADCOLONY_V4VC_ZONE_ID");
			
		}
		else
		{
			this.shouldShowInterstital = true;
			if (InMobiAdsMono.interstitialLoaded)
			{
				InMobiAndroid.showInterstitial();
			}
			else if(Chartboost.hasInterstitial(_location)) {
				Chartboost.showInterstitial(_location);
			}
			else if(!Chartboost.hasInterstitial(_location)) {
				Chartboost.cacheInterstitial(_location);
			}
		}
	}

	/// <summary>
	/// Prefers a cached Chartboost ad. Otherwise it may show InMobi and always caches Chartboost;
	/// because the flag is raised, didCacheInterstitial then shows that ad too.
	/// </summary>
	public void ShowInterstitial() {
		shouldShowInterstital = true;
		if(Chartboost.hasInterstitial(_location)) {
			Chartboost.showInterstitial(_location);
		}
		else if(!_manualInterstitalRequest) {
			if (InMobiAdsMono.interstitialLoaded)
			{
				InMobiAndroid.showInterstitial();
			}
			Chartboost.cacheInterstitial(_location);
		}
	}
	
	/// <summary>
	/// Paired with OnDisable so a disabled object stops receiving these static Chartboost events.
	/// </summary>
	void OnEnable() {
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial += didDismissInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		Chartboost.didClickInterstitial += didClickInterstitial;
		Chartboost.didCacheInterstitial += didCacheInterstitial;
		Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;
		Chartboost.didFailToRecordClick += didFailToRecordClick;
		Chartboost.didPauseClickForConfirmation += didPauseClickForConfirmation;
	}
	
	void OnDisable() {
		Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial -= didDismissInterstitial;
		Chartboost.didCloseInterstitial -= didCloseInterstitial;
		Chartboost.didClickInterstitial -= didClickInterstitial;
		Chartboost.didCacheInterstitial -= didCacheInterstitial;
		Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
		Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
		Chartboost.didFailToRecordClick -= didFailToRecordClick;
		Chartboost.didPauseClickForConfirmation -= didPauseClickForConfirmation;
	}
	#region Interstitial Delegate Methods
	
	/// <summary>
	/// Retries the cache unless the connection is down or a main-menu interstitial was already
	/// shown.
	/// </summary>
	void didFailToLoadInterstitial(CBLocation location, CBImpressionError error) {
		if(!adsRemoved && !_interstitialShowed && !Chartboost.hasInterstitial(location) && error != CBImpressionError.InternetUnavailable) {
			Chartboost.cacheInterstitial(location);
		}
	}
	
	/// <summary>
	/// Resumes a game paused through DXGameManager, or restores timeScale from 0 to 1 if it was
	/// frozen some other way.
	/// </summary>
	void didDismissInterstitial(CBLocation location) {
		if(DXGameManager.instance.IsPaused)
			DXGameManager.instance.Resume();
		else if(Time.timeScale == 0){
			Time.timeScale = 1;
		}
	}
	
	void didCloseInterstitial(CBLocation location) {
		if(DXGameManager.instance.IsPaused)
			DXGameManager.instance.Resume();
		else if(Time.timeScale == 0){
			Time.timeScale = 1;
		}
		// In levels, clearing the flag keeps the next cache from auto-showing, while the cache
		// stays filled for ShowInterstitial.
		if(Application.loadedLevelName != "Main Menu") {
			shouldShowInterstital = false;
			if(!Chartboost.hasInterstitial(location)) {
				Chartboost.cacheInterstitial(location);
			}
		}
	}
	
	void didClickInterstitial(CBLocation location) {
		if(DXGameManager.instance.IsPaused)
			DXGameManager.instance.Resume();
		else if(Time.timeScale == 0){
			Time.timeScale = 1;
		}
	}
	
	/// <summary>
	/// Each completed cache is shown at once when allowed. On the main menu, _interstitialShowed
	/// then stops didFailToLoadInterstitial from retrying.
	/// </summary>
	void didCacheInterstitial(CBLocation location) {
		if(!adsRemoved && shouldDisplayInterstitial(location)) {
			Chartboost.showInterstitial(location);
			_manualInterstitalRequest = false;
			shouldShowInterstital = false;
			if(Application.loadedLevelName == "Main Menu") {
				_interstitialShowed = true;
			}
		}
	}
	
	/// <summary>
	/// Also subscribed as Chartboost.shouldDisplayInterstitial, so the SDK asks the same question.
	/// </summary>
	bool shouldDisplayInterstitial(CBLocation location) {
		return (!adsRemoved && shouldShowInterstital && (Application.loadedLevelName == "Main Menu" || Application.loadedLevelName.Contains("Level")));
	}
	
	void didDisplayInterstitial(CBLocation location) {}
	void didFailToRecordClick(CBLocation location, CBImpressionError error) {}
	void didPauseClickForConfirmation() {}
	
	#endregion
	
}
