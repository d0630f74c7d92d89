/*
 * Drives an ad attempt: RequestAndShowAd saves the callbacks and id in fields, opens a loading
 * popup and requests the ad, a successful request chains into ShowAd, and the show result or any
 * failure closes the popup before reaching the caller. A new call before the last one ends
 * overwrites those fields.
 */
using Advertisement;
using Norbevex.Foundation.Base;
using SeganX;
using System;
using UnityEngine;

public class AdPlayerManager : Service
{
    private Action<AdShowResult> onSuccessCallback;
    private Action<AdRequestResult> onFailureCallback;
    private Popup_Loading loading;
    private int id;

    public AdPlayerManager()
    {
        AdvertisementManager.Instance.Initialize();
    }

    public void RequestAndShowAd(int id, Action<AdShowResult> onSuccessCallback, Action<AdRequestResult> onFailureCallback)
    {
        this.onSuccessCallback = onSuccessCallback;
        this.onFailureCallback = onFailureCallback;
        this.id = id;

        loading = ServiceLocator.Find<UIManager>().OpenPopup<Popup_Loading>()
            .Setup();

        AdvertisementManager.Instance.RequestAd(id, OnSucceedRequest, OnFailureRequest, false);
    }

    private void OnSucceedRequest()
    {
        // Show failures also go to OnFailureRequest, so the caller receives them as an
        // AdRequestResult.
        AdvertisementManager.Instance.ShowAd(id, OnSucceedShow, OnFailureRequest);
    }

    private void OnSucceedShow(AdShowResult res)
    {
        if (loading != null)
        {
            loading.DisableLoading();
        }

        onSuccessCallback.Invoke(res);
    }

    private void OnFailureRequest(AdRequestResult res)
    {
        if (loading != null)
        {
            loading.DisableLoading();
        }

        onFailureCallback.Invoke(res);
    }
}
