// Stand-in for the Appodeal ads plugin (outside code, no ad network here): show plays an ad at once and
// calls the registered listener's shown/finished/closed callbacks; the setting GAME_ADS_FAIL makes
// every load fail (show returns false and the listener's failed-to-load callback runs).
using System;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        // Distinct bit flags. src/ also passes two raw numbers: BriefingManager shows 128 after
        // registering its non-skippable video callbacks and falls back to show(1) with interstitial
        // callbacks, so 128 is the non-skippable video and 1 the interstitial.
        public const int INTERSTITIAL = 1;
        public const int SKIPPABLE_VIDEO = 2;
        public const int BANNER = 4;
        public const int BANNER_BOTTOM = 8;
        public const int BANNER_TOP = 16;
        public const int REWARDED_VIDEO = 32;
        public const int NON_SKIPPABLE_VIDEO = 128;

        // What a watched rewarded video reports: MainMenuPresenter grants only when amount == 0.
        const int RewardAmount = 0;
        const string RewardName = "reward";

        static IRewardedVideoAdListener rewardedListener;
        static IInterstitialAdListener interstitialListener;
        static INonSkippableVideoAdListener nonSkippableListener;
        static int shownBanners;

        static bool AdsFail { get { return Environment.GetEnvironmentVariable("GAME_ADS_FAIL") != null; } }

        public static void initialize(string appKey, int adTypes)
        {
            Debug.Log("[Appodeal] initialized for ad types " + adTypes);
        }

        // Consent and permission prompts do not exist here.
        public static void confirm(int adTypes) { }
        public static void disableLocationPermissionCheck() { }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewardedListener = listener; }
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) { interstitialListener = listener; }
        public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener) { nonSkippableListener = listener; }

        public static bool show(int adTypes)
        {
            const int banners = BANNER | BANNER_BOTTOM | BANNER_TOP;
            if ((adTypes & banners) != 0)
            {
                if (AdsFail) { Debug.Log("[Appodeal] banner failed to load"); return false; }
                if ((shownBanners & adTypes) != adTypes) Debug.Log("[Appodeal] banner shown (" + adTypes + ")");
                shownBanners |= adTypes & banners;
                return true;
            }
            if (AdsFail)
            {
                Debug.Log("[Appodeal] ad " + adTypes + " failed to load");
                if ((adTypes & REWARDED_VIDEO) != 0) rewardedListener?.onRewardedVideoFailedToLoad();
                if ((adTypes & NON_SKIPPABLE_VIDEO) != 0) nonSkippableListener?.onNonSkippableVideoFailedToLoad();
                if ((adTypes & INTERSTITIAL) != 0) interstitialListener?.onInterstitialFailedToLoad();
                return false;
            }
            Debug.Log("[Appodeal] ad " + adTypes + " shown");
            if ((adTypes & REWARDED_VIDEO) != 0 && rewardedListener != null)
            {
                rewardedListener.onRewardedVideoShown();
                rewardedListener.onRewardedVideoFinished(RewardAmount, RewardName);
                rewardedListener.onRewardedVideoClosed();
            }
            if ((adTypes & NON_SKIPPABLE_VIDEO) != 0 && nonSkippableListener != null)
            {
                nonSkippableListener.onNonSkippableVideoShown();
                nonSkippableListener.onNonSkippableVideoFinished();
                nonSkippableListener.onNonSkippableVideoClosed();
            }
            if ((adTypes & INTERSTITIAL) != 0 && interstitialListener != null)
            {
                interstitialListener.onInterstitialShown();
                interstitialListener.onInterstitialClosed();
            }
            return true;
        }

        // BANNER hides whichever banner is up; BANNER_BOTTOM / BANNER_TOP hide that one.
        public static void hide(int adTypes)
        {
            int hidden = (adTypes & BANNER) != 0 ? shownBanners : shownBanners & adTypes;
            if (hidden != 0) Debug.Log("[Appodeal] banner hidden (" + hidden + ")");
            shownBanners &= ~hidden;
        }
    }
}
