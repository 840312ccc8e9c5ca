using System;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

/// <summary>
/// The game's ads, on the persistent object: ShowAd shows an ad of the given Appodeal types and
/// calls onDone once it is over (closed, or failed to load). A banner is over as soon as it shows.
/// </summary>
public class Monetization : MonoBehaviour, IInterstitialAdListener, INonSkippableVideoAdListener
{
    public static Monetization instance;

    Action onDone;

    void Awake()
    {
        instance = this;
    }

    public void ShowAd(int adType, Action onDone)
    {
        this.onDone = onDone;
        Appodeal.setInterstitialCallbacks(this);
        Appodeal.setNonSkippableVideoCallbacks(this);
        bool shown = Appodeal.show(adType);
        if (!shown || (adType & (Appodeal.INTERSTITIAL | Appodeal.NON_SKIPPABLE_VIDEO)) == 0)
            Done();
    }

    void Done()
    {
        Action done = onDone;
        onDone = null;
        if (done != null)
            done();
    }

    public void onInterstitialLoaded() { }
    public void onInterstitialFailedToLoad() { Done(); }
    public void onInterstitialShown() { }
    public void onInterstitialClosed() { Done(); }
    public void onInterstitialClicked() { }
    public void onNonSkippableVideoLoaded() { }
    public void onNonSkippableVideoFailedToLoad() { Done(); }
    public void onNonSkippableVideoShown() { }
    public void onNonSkippableVideoFinished() { }
    public void onNonSkippableVideoClosed() { Done(); }
}
