// Stand-in for the Tapligh ad SDK (TaplighAdvertisement): an ad is always ready, and an ad shown is
// watched to its end and rewarded; answers come a frame later through the listeners the game sets and
// are printed as "[ad] tapligh ..." lines.
using System;
using UnityEngine;

namespace TaplighAdvertisement
{
    public enum AdResult
    {
        NO_INTERNET_ACSSES,
        BAD_TOKEN_USED,
        NO_AD_READY,
        INTERNAL_ERROR,
        AD_AVAILABLE,
        AD_VIEWED_COMPLETELY,
        AD_CLICKED,
        AD_IMAGE_CLOSED,
        AD_VIDEO_CLOSED_AFTER_FULL_VIEW,
        AD_VIDEO_CLOSED_ON_VIEW,
        LOAD_ERROR_STATUS
    }

    public enum LoadErrorStatus
    {
        NO_INTERNET_ACCSSES,
        BAD_TOKEN_USED,
        AD_UNIT_DISABLED,
        AD_UNIT_NOT_FOUND,
        INTERNAL_ERROR,
        NO_AD_READY,
        AD_UNIT_NOT_READY
    }

    public class TaplighInterface
    {
        public static TaplighInterface Instance { get; } = new TaplighInterface();

        public Action<string, LoadErrorStatus> OnLoadErrorListener;
        public Action<string, string> OnLoadReadyListener;
        public Action<AdResult, string> OnAdListener;
        public Action<string> OnRewardReadyListener;
        private int loadedAds;

        public void InitializeTapligh(string token)
        {
            Headless.Log("[ad] tapligh initialize " + token);
        }

        /// <summary>Answers with a fresh ad token for the unit.</summary>
        public void LoadAd(string unit)
        {
            string token = unit + "-ad-" + ++loadedAds;
            Headless.Log("[ad] tapligh load " + unit);
            PlatformCallbacks.NextFrame(() => OnLoadReadyListener?.Invoke(unit, token));
        }

        public void ShowAd(string unit)
        {
            Headless.Log("[ad] tapligh show " + unit);
            PlatformCallbacks.NextFrame(() =>
            {
                OnAdListener?.Invoke(AdResult.AD_VIEWED_COMPLETELY, unit);
                OnRewardReadyListener?.Invoke(unit);
            });
        }
    }
}
