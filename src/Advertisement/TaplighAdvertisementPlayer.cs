/*
 * Adapts the Tapligh SDK to the shared AdvertisementPlayer contract by routing SDK events back to
 * callbacks supplied by the caller. InternalInit starts the SDK and registers four listeners on
 * TaplighInterface.Instance, so it must run before any load or show result can reach this class.
 * RequestAd and ShowAd store the caller's callbacks in fields and pass the unit name to the SDK.
 * The SDK answers later through the load listeners (ready or error) or the show listener, each of
 * which maps the SDK result to the project's enums and invokes the stored callback. Only one
 * pending load pair and one pending show pair are kept, so a newer call replaces the older
 * callbacks.
 */
using System;
using TaplighAdvertisement;
using UnityEngine;

namespace Advertisement
{
    public class TaplighAdvertisementPlayer : AdvertisementPlayer
    {
        /// <summary>
        /// Each callback has one slot, set by RequestAd or ShowAd; if a second request comes before
        /// the SDK answers the first, the answer goes to the newer callbacks.
        /// </summary>
        private Action onLoadSuccessCallback;
        private Action<AdRequestResult> onLoadFailureCallback;
        private Action<AdShowResult> onShowSuccessCallback;
        private Action<AdRequestResult> onShowFailureCallback;

        /// <summary>
        /// Holds the token from the most recent successful load; it stays empty until the first
        /// ready event and is not cleared by later load errors.
        /// </summary>
        private string lastAdToken = "";

        public string LastAdToken
        {
            get { return lastAdToken; }
        }


        /// <summary>
        /// The SDK is initialized before the listeners are assigned; assigning them replaces any
        /// listeners set earlier on the shared TaplighInterface instance.
        /// </summary>
        public override void InternalInit(string adToken)
        {
            TaplighInterface.Instance.InitializeTapligh(adToken);
            TaplighInterface.Instance.OnLoadErrorListener = OnLoadErrorListener;
            TaplighInterface.Instance.OnLoadReadyListener = OnLoadReadyListener;
            TaplighInterface.Instance.OnAdListener = OnShowAdsListener;
            TaplighInterface.Instance.OnRewardReadyListener = OnShowRewardListener;
        }

        public override void RequestAd(int unitIndex, Action onSuccessCallback, Action<AdRequestResult> onFailureCallback,
            bool catchAdThenShow = true)
        {
            catchAdThenShow = true;

            // Recorded when the request is made, not when it succeeds, so the reward listener
            // reports this index even if the load later fails.
            lastLoadedUnitIndex = unitIndex;
            onLoadSuccessCallback = onSuccessCallback;
            onLoadFailureCallback = onFailureCallback;

            string unitName = GetUnitNameByIndex(unitIndex);

            Debug.Log($"TaplighAdvertisementPlayer    RequestAd   for token {unitName}");
            // The result arrives asynchronously through OnLoadReadyListener or
            // OnLoadErrorListener, not as a return value.
            TaplighInterface.Instance.LoadAd(unitName);
        }

        private void OnShowAdsListener(global::TaplighAdvertisement.AdResult result, string token)
        {
            Debug.Log($"TaplighAdvertisementPlayer    OnShowAdsListener   {result.ToString()} for token {token}");

            // Failed acts as a marker: any result that does not set showResult goes to the failure
            // callback with requestResult, which stays None for an SDK value not listed in the
            // switch.
            AdShowResult showResult = AdShowResult.Failed;
            AdRequestResult requestResult = AdRequestResult.None;

            switch (result)
            {
                case global::TaplighAdvertisement.AdResult.NO_INTERNET_ACSSES:
                    requestResult = AdRequestResult.NoConnection;
                    break;
                case global::TaplighAdvertisement.AdResult.BAD_TOKEN_USED:
                    requestResult = AdRequestResult.NoAdAvailable;
                    break;
                case global::TaplighAdvertisement.AdResult.NO_AD_READY:
                    requestResult = AdRequestResult.NoAdReady;
                    break;
                case global::TaplighAdvertisement.AdResult.INTERNAL_ERROR:
                    requestResult = AdRequestResult.UnknownError;
                    break;
                // AD_AVAILABLE is mapped to Skipped, so it goes to the success callback rather
                // than the failure callback.
                case global::TaplighAdvertisement.AdResult.AD_AVAILABLE:
                    showResult = AdShowResult.Skipped;
                    break;
                case global::TaplighAdvertisement.AdResult.AD_VIEWED_COMPLETELY:
                    showResult = AdShowResult.Finished;
                    break;
                case global::TaplighAdvertisement.AdResult.AD_CLICKED:
                    showResult = AdShowResult.Clicked;
                    break;
                case global::TaplighAdvertisement.AdResult.AD_IMAGE_CLOSED:
                    showResult = AdShowResult.Finished;
                    break;
                case global::TaplighAdvertisement.AdResult.AD_VIDEO_CLOSED_AFTER_FULL_VIEW:
                    showResult = AdShowResult.Finished;
                    break;
                case global::TaplighAdvertisement.AdResult.AD_VIDEO_CLOSED_ON_VIEW:
                    showResult = AdShowResult.Skipped;
                    break;
                case global::TaplighAdvertisement.AdResult.LOAD_ERROR_STATUS:
                    requestResult = AdRequestResult.UnknownError;
                    break;
            }

            // For example, NO_AD_READY leaves showResult at Failed and calls the failure callback
            // with NoAdReady, while AD_CLICKED calls the success callback with Clicked.
            if (showResult == AdShowResult.Failed)
            {
                Debug.Log(
                    $"TaplighAdvertisementPlayer    OnShowAdsListener   Failed for {requestResult.ToString()} for token {token}");
                onShowFailureCallback?.Invoke(requestResult);
            }
            else
            {
                Debug.Log(
                    $"TaplighAdvertisementPlayer    OnShowAdsListener   Successful for {requestResult.ToString()} for token {token}");
                onShowSuccessCallback?.Invoke(showResult);
            }
        }

        /// <summary>
        /// Takes its index from the last RequestAd, not from the index given to ShowAd, because the
        /// reward event carries only a string.
        /// </summary>
        private void OnShowRewardListener(string reward)
        {
            Debug.Log($"TaplighAdvertisementPlayer    OnShowRewardListener   reward is : {reward}");
            // The reward string is only logged; the callback receives just the unit index.
            onRewardListenerCallback?.Invoke(lastLoadedUnitIndex);
        }

        private void OnLoadReadyListener(string unit, string token)
        {
            Debug.Log($"TaplighAdvertisementPlayer    OnLoadReadyListener   for {unit.ToString()} for token {token}");
            // The token is stored and the flag set before the callback runs, so code inside the
            // callback already sees the new state.
            lastAdToken = token;
            isAdAvailable = true;
            onLoadSuccessCallback?.Invoke();
        }

        /// <summary>
        /// Maps load errors to AdRequestResult; for a status not listed below the result stays
        /// UnknownError and the logged text stays empty.
        /// </summary>
        private void OnLoadErrorListener(string unit, global::TaplighAdvertisement.LoadErrorStatus error)
        {
            string errorLog = "";
            AdRequestResult result = AdRequestResult.UnknownError;

            Debug.Log($"TaplighAdvertisementPlayer    OnShowAdsListener   {unit.ToString()} with error {error}");

            switch (error)
            {
                case global::TaplighAdvertisement.LoadErrorStatus.NO_INTERNET_ACCSSES:
                    errorLog += "No Internet Access";
                    result = AdRequestResult.NoConnection;
                    break;
                case global::TaplighAdvertisement.LoadErrorStatus.BAD_TOKEN_USED:
                    errorLog += "Bad Token Used";
                    result = AdRequestResult.InvalidUnit;
                    // isAdAvailable is cleared only for this case and for INTERNAL_ERROR,
                    // NO_AD_READY and AD_UNIT_NOT_READY; the other cases keep its previous value.
                    isAdAvailable = false;
                    break;
                case global::TaplighAdvertisement.LoadErrorStatus.AD_UNIT_DISABLED:
                    errorLog += "Ad Unit Disabled";
                    result = AdRequestResult.NoAdAvailable;
                    break;
                case global::TaplighAdvertisement.LoadErrorStatus.AD_UNIT_NOT_FOUND:
                    errorLog += "Ad Unit Not Found";
                    result = AdRequestResult.InvalidUnit;
                    break;
                case global::TaplighAdvertisement.LoadErrorStatus.INTERNAL_ERROR:
                    errorLog += "Internal Error";
                    result = AdRequestResult.UnknownError;
                    isAdAvailable = false;
                    break;
                case global::TaplighAdvertisement.LoadErrorStatus.NO_AD_READY:
                    errorLog += "No Ad Ready";
                    result = AdRequestResult.NoAdReady;
                    isAdAvailable = false;
                    break;
                case global::TaplighAdvertisement.LoadErrorStatus.AD_UNIT_NOT_READY:
                    errorLog += "Ad Unit Not Ready";
                    result = AdRequestResult.NoAdReady;
                    isAdAvailable = false;
                    break;
            }

            Debug.Log("Tapligh Error : " + errorLog);
            onLoadFailureCallback?.Invoke(result);
        }

        /// <summary>
        /// Does not check isAdAvailable first; the SDK reports any problem through
        /// OnShowAdsListener, which uses the callbacks stored here.
        /// </summary>
        public override void ShowAd(int unitIndex, Action<AdShowResult> onSuccessCallback = null,
            Action<AdRequestResult> onFailureCallback = null)
        {
            onShowFailureCallback = onFailureCallback;
            onShowSuccessCallback = onSuccessCallback;

            string unitName = GetUnitNameByIndex(unitIndex);

            TaplighInterface.Instance.ShowAd(unitName);
        }
    }
}
