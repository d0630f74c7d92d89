// Stand-in for the Tapsell ad SDK (TapsellSDK): an ad is always available, and an ad shown is watched
// to its end and rewarded; answers come a frame later and are printed as "[ad] tapsell ..." lines.
using System;
using UnityEngine;

namespace TapsellSDK
{
    public static class Tapsell
    {
        private static Action<TapsellAdFinishedResult> rewardListener;

        public static void initialize(string key)
        {
            Headless.Log("[ad] tapsell initialize " + key);
        }

        public static void requestAd(string zoneId, bool cached, Action<TapsellAd> onAdAvailableAction, Action<string> onNoAdAvailableAction,
            Action<TapsellError> onErrorAction, Action<string> onNoNetworkAction, Action<TapsellAd> onExpiringAction)
        {
            Headless.Log("[ad] tapsell request " + zoneId);
            PlatformCallbacks.NextFrame(() => onAdAvailableAction(new TapsellAd(zoneId)));
        }

        public static void setRewardListener(Action<TapsellAdFinishedResult> onFinishedAction)
        {
            rewardListener = onFinishedAction;
        }

        public static void showAd(TapsellAd result, TapsellShowOptions showOptions)
        {
            Headless.Log("[ad] tapsell show " + result.zoneId);
            Action<TapsellAdFinishedResult> listener = rewardListener;
            PlatformCallbacks.NextFrame(() => listener?.Invoke(new TapsellAdFinishedResult { completed = true, rewarded = true }));
        }
    }

    public class TapsellAd
    {
        internal readonly string zoneId;

        internal TapsellAd(string zoneId)
        {
            this.zoneId = zoneId;
        }
    }

    public class TapsellAdFinishedResult
    {
        public bool completed;
        public bool rewarded;
    }

    public class TapsellError
    {
    }

    public class TapsellShowOptions
    {
        public const int ROTATION_UNLOCKED = 3;
        public bool backDisabled;
        public bool immersiveMode;
        public int rotationMode;
        public bool showDialog;
    }
}
