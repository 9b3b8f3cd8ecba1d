/*
 * Keeps a banner control's visibility tied to the show flag, which Update applies every frame and
 * which overrides direct activation by other code. The banner also owns its Ads component, with
 * automatic interstitials turned off.
 */
using UnityEngine;

public class InGameBlackBanner : MonoBehaviour
{
    public bool show
    {
        get
        {
            return _show;
        }
        set
        {
            if (value != _show)
                _show = value;
        }
    }

    bool _show;

    dfControl self;

    Ads ads;

    void Start()
    {
        self = GetComponent<dfControl>();
        ads = gameObject.AddComponent<Ads>();
        ads.autoShowInterstitial = false;
    }

    public void Show(bool showAds = false,bool IsV4VC = false)
    {
        show = true;
        self.SetControlActive(true);
        // Shows no ad when showAds is false. Otherwise IsV4VC chooses between the V4VC ad and an
        // interstitial.
        if (showAds && !IsV4VC)
            ads.ShowInterstitial();
        else if (showAds && IsV4VC)
            ads.ShowV4VC();
    }

    public void Hide()
    {
        show = false;
        self.SetControlActive(false);
        // Hiding also clears both pending ad flags.
        ads.shouldShowInterstital = false;
        ads.shouldShowV4VC = false;
    }

    void Update()
    {
        self.SetControlActive(show);
	}
}
