/*
 * Wraps Heyzap ads behind a singleton. Start starts the SDK, registers display listeners,
 * prefetches a rewarded ad, shows a bottom banner and arms a cooldown. Interstitials are gated by
 * timeCheck, which stays false until a pending Invoke of timeCheckActivate fires. Each shown
 * interstitial or completed rewarded ad restarts that wait through reklamAralariAyarlamasi. A
 * completed rewarded ad also runs the one-shot adSuccess callback and fetches the next rewarded
 * ad.
 */
using System;
using Heyzap;
using UnityEngine;

public class AdManager : MonoBehaviour {
    [HideInInspector] public static AdManager instance;
    /// <summary>
    /// True only once the current cooldown has run out; showAd and canShowAd both require it.
    /// </summary>
    private bool timeCheck;
    private Action adSuccess;
    /// <summary>
    /// Stored in PlayerPrefs, so the consent call in Start runs only while the saved value is still
    /// 0, which is also the default when the key is missing.
    /// </summary>
    private int HAS_ACCEPTED_GDPR { get {return PlayerPrefs.GetInt("HAS_ACCEPTED_GDPR", 0); }set { PlayerPrefs.SetInt("HAS_ACCEPTED_GDPR", value);}}
    /// <summary>
    /// Seconds before the first interstitial may show after Start; ad2adDelayTime is the gap after
    /// each ad.
    /// </summary>
    private int startGameDelayTime = 45;
    private int ad2adDelayTime = 45;

    void Awake () {
        instance = this;
    }
    
    void Start () { 
        HeyzapAds.Start ("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
        
        HZIncentivizedAd.AdDisplayListener incentivizedListener = delegate( string adState, string adTag ) 
        {
            // Only a completed rewarded view triggers the reward; other states leave it untouched.
            if ( adState.Equals( "incentivized_result_complete" ) )
            {
                onIncentivizedAdSuccess();
            }
     
            if( adState.Equals("available") )
            {   
            }
        };
        HZInterstitialAd.AdDisplayListener interstitialListener = delegate (string adState, string adTag) {
	        if (adState.Equals ("hide")) {
	        }

	        if (adState.Equals ("available")) {
	        }
        };
        
        HZInterstitialAd.SetDisplayListener (interstitialListener);        
        HZIncentivizedAd.SetDisplayListener( incentivizedListener );        
        
        fetchIncentivizedAd();

        HZBannerAd.ShowWithOptions(new HZBannerShowOptions {Position = "bottom"});
        
        reklamAralariAyarlamasi(startGameDelayTime);
        
        if (HAS_ACCEPTED_GDPR == 0)
        {
	        HAS_ACCEPTED_GDPR = 1;
	        HeyzapAds.SetGdprConsent(true);
        }
    }

    public void reklamAralariAyarlamasi(int delayTime)
    {
        // Clearing the flag and cancelling any pending Invoke makes each call restart the wait
        // instead of stacking timers, e.g. calling with 45 at t=30 moves the earliest next ad to
        // t=75.
        timeCheck = false;
        CancelInvoke("timeCheckActivate");
        Invoke("timeCheckActivate", delayTime);
    }
    void timeCheckActivate()
    {
        timeCheck = true;
    }

    public void showAd() {
        if(timeCheck && isInterstitialAdAvailable())
        {
            HZInterstitialAd.Show();
            // Restarting the cooldown right after showing lets repeated showAd calls show at most
            // one interstitial per ad2adDelayTime seconds.
            reklamAralariAyarlamasi(ad2adDelayTime);
        }
    }

    public bool canShowAd()
    {
        return timeCheck && isInterstitialAdAvailable();
    }

    public void showIncentivizedAd()
    {
        if (HZIncentivizedAd.IsAvailable ()) {
            HZIncentivizedAd.Show ();
        }
    }

    public void fetchIncentivizedAd() {
        if (!HZIncentivizedAd.IsAvailable ()) {
            HZIncentivizedAd.Fetch ();
        }
    }

    public bool isIncentivizedAvailable() {
        return HZIncentivizedAd.IsAvailable();
    }

    public bool isInterstitialAdAvailable() {
        return HZInterstitialAd.IsAvailable();
    }

    public void onIncentivizedAdSuccess() {
        reklamAralariAyarlamasi(ad2adDelayTime);
        if(adSuccess != null)
        {
            adSuccess();
            // Cleared after running so a later completion without a new request does not grant the
            // same reward again.
            adSuccess = null;
        }
        
        HZIncentivizedAd.Fetch ();
    }

    private void ShowIncentivizedAdForStartBigger()
    {
        adSuccess = delegate { };
        showIncentivizedAd();
    }
}
