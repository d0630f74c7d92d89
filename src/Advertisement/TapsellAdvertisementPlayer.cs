/*
 * Wraps the Tapsell SDK, keeping each loaded ad object in loadedAds under its unit index.
 * RequestAd fills that entry on success and clears it on any failure, while ShowAd plays an ad
 * only if its entry is non-null. The reward listener set by ShowAd reports the outcome and then
 * clears the entry, so each loaded ad is shown once. isAdAvailable and lastLoadedUnitIndex are
 * single values shared by all units, so a failure or removal for any unit resets them.
 */
using System;
using System.Collections.Generic;
using TapsellSDK;
using UnityEngine;

namespace Advertisement
{
    public class TapsellAdvertisementPlayer : AdvertisementPlayer
    {
        /// <summary>
        /// A null value or a missing key both mean that no ad is ready for that unit index.
        /// </summary>
        private Dictionary<int, TapsellAd> loadedAds = new Dictionary<int, TapsellAd>();


        public override void InternalInit(string adToken)
        {
            Tapsell.initialize(adToken);
        }


        public override void RequestAd(int unitIndex, Action onSuccessCallback, Action<AdRequestResult> onFailureCallback,
            bool catchAdThenShow = false)
        {
            Debug.Log("Tapsell Ad request in " + PlayerName);
            // The callbacks follow the SDK's order: ad available, no ad, error, no network, and ad
            // expiring; every case except the first clears the entry and reports a different
            // AdRequestResult.
            Tapsell.requestAd(GetUnitNameByIndex(unitIndex), catchAdThenShow, result =>
            {
                Debug.Log(PlayerName + "Action: onAdAvailable");
                isAdAvailable = true;
                loadedAds[unitIndex] = result;
                lastLoadedUnitIndex = unitIndex;
                onSuccessCallback?.Invoke();
            }, zoneId =>
            {
                Debug.Log(PlayerName + "No Ad Available");
                isAdAvailable = false;
                loadedAds[unitIndex] = null;
                lastLoadedUnitIndex = -1;
                onFailureCallback?.Invoke(AdRequestResult.NoAdAvailable);
            }, error =>
            {
                Debug.Log(PlayerName + "onError");
                isAdAvailable = false;
                RemoveAd(unitIndex);
                onFailureCallback?.Invoke(AdRequestResult.UnknownError);
            }, zoneId =>
            {
                Debug.Log(PlayerName + "onNoNetwork");
                isAdAvailable = false;
                RemoveAd(unitIndex);
                onFailureCallback?.Invoke(AdRequestResult.NoConnection);
            }, result =>
            {
                Debug.Log(PlayerName + "onExpiring");
                isAdAvailable = false;
                RemoveAd(unitIndex);
                onFailureCallback?.Invoke(AdRequestResult.NoAdReady);
            });
        }

        public override void ShowAd(int unitIndex, Action<AdShowResult> onSuccessCallback = null,
            Action<AdRequestResult> onFailureCallback = null)
        {
            bool adLoaded = false;
            // The ContainsKey check avoids a KeyNotFoundException for an index that was never
            // requested.
            if (loadedAds.ContainsKey(unitIndex) && loadedAds[unitIndex] != null)
                adLoaded = true;
            // When no ad is loaded, the method returns without invoking either callback.
            if (adLoaded)
            {
                // The reward listener is global to the SDK, so each ShowAd call replaces the
                // listener set by the previous one.
                Tapsell.setRewardListener(result =>
                {
                    // An incomplete view is reported as Skipped, and the reward callback fires
                    // only when the view is both completed and rewarded.
                    AdShowResult showResult = AdShowResult.Finished;
                    if (!result.completed)
                    {
                        showResult = AdShowResult.Skipped;
                    }

                    onSuccessCallback?.Invoke(showResult);

                    if (result.completed)
                    {
                        if (result.rewarded)
                            onRewardListenerCallback?.Invoke(unitIndex);
                    }

                    // Clearing the entry after the show means another RequestAd is needed before
                    // this unit can be shown again.
                    RemoveAd(unitIndex);
                });

                TapsellShowOptions options = new TapsellShowOptions();
                options.backDisabled = false;
                options.immersiveMode = false;
                options.rotationMode = TapsellShowOptions.ROTATION_UNLOCKED;
                options.showDialog = true;
                Tapsell.showAd(loadedAds[unitIndex], options);
            }
        }

        /// <summary>
        /// Resets the shared flags even when unitIndex is not the last unit loaded.
        /// </summary>
        public void RemoveAd(int unitIndex)
        {
            loadedAds[unitIndex] = null;
            lastLoadedUnitIndex = -1;
            isAdAvailable = false;
        }
    }
}
