/*
 * Shows the free-coin rewards popup, whose six items each tie a reward to a task: opening a social
 * channel, sending an invite, rating or watching an ad. Setup gives every item its reward and
 * button handler from CreditManager, gives all but the video item its claimed state, and stores
 * the coin target position. A handler opens its task and, while the reward is unclaimed, marks the
 * task done. Half a second later it opens the coin reward flow from the item's coin panel to that
 * target, and claims the reward when the flow finishes. Missing apps or unfinished ads propagate
 * FreeCoinFailedEvent instead.
 */
using UnityEngine;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Unity;
using UnityEngine.UI;
using System;
using Advertisement;
using Norbevex.Foundation.Base.Logging;
using SeganX;
using UnityEngine.UIElements;

public class Popup_Credit : UIState
{
    public CreditItem telegramItem;
    public CreditItem instagramItem;
    public CreditItem inviteItem;
    public CreditVideoItem videoItem;
    public CreditItem whatsappItem;
    public CreditItem rateItem;
    private CreditManager creditManager;
    private Vector3 coinPosition;

    /// <summary>
    /// Must run before any button handler, since they all read creditManager; returns this for
    /// chaining.
    /// </summary>
    public Popup_Credit Setup(Vector3 coinPosition)
    {
        creditManager = ServiceLocator.Find<CreditManager>();

        telegramItem.Setup(creditManager.telegramReward, creditManager.IsClaimedTelegramReward(), TelegramButton);
        videoItem.Setup(creditManager.adveritsementReward, VideoButton);
        instagramItem.Setup(creditManager.instagramReward, creditManager.IsClaimedInstagramReward(), InstagramButton);
        whatsappItem.Setup(creditManager.whatsappReward, creditManager.IsClaimedWhatsappReward(), WhatsAppButton);
        inviteItem.Setup(creditManager.smsReward, creditManager.IsClaimedSmsReward(), InviteButton);
        rateItem.Setup(creditManager.rateReward, creditManager.IsClaimedRateReward(), RateButton);
        this.coinPosition = coinPosition;
        return this;
    }

    public void TelegramButton()
    {
        // Either of two client package ids counts as installed.
        if (IsAppInstalled("org.telegram.messenger") || IsAppInstalled("org.thunderdog.challegram"))
        {
            Application.OpenURL(creditManager.telegramLink);

            // The link opens on every press, but the reward path runs only while the reward is
            // unclaimed.
            if(!creditManager.IsClaimedTelegramReward())
            {
                // Done is recorded at once, while ClaimReward and ClaimItem wait inside the
                // callback handed to the coin flow.
                creditManager.TelegramDone();
                ShowSucceedAnimation(creditManager.telegramReward, telegramItem.coinPanel.transform.position, () =>
                {
                    creditManager.TelegramClaimReward();
                    telegramItem.ClaimItem();
                });
            }
        }
        else
        {
            // Shows a message through the in-game logger and reports the failure with the activity
            // source for this channel.
            ServiceLocator.Find<InGameMessageLogger>().Log("برنامه مورد نظر یافت نشد");
            ServiceLocator.Find<EventManager>().Propagate(new FreeCoinFailedEvent("credit", "telegram"), this);
        }
    }

    public void InstagramButton()
    {
        if (IsAppInstalled("com.instagram.android"))
        {
            Application.OpenURL(creditManager.instagramLink);

            if(!creditManager.IsClaimedInstagramReward())
            {
                creditManager.InstagramDone();
                ShowSucceedAnimation(creditManager.instagramReward, instagramItem.coinPanel.transform.position, () =>
                {
                    creditManager.InstagramClaimReward();
                    instagramItem.ClaimItem();
                });
            }
        }
        else
        {
            ServiceLocator.Find<InGameMessageLogger>().Log("برنامه مورد نظر یافت نشد");
            ServiceLocator.Find<EventManager>().Propagate(new FreeCoinFailedEvent("credit", "instagram"), this);
        }
    }

    public void InviteButton()
    {
        // No install check here; opens an SMS URI with an empty recipient and shareText as the
        // body, so a shareText of Hi gives sms:?body=Hi.
        Application.OpenURL(string.Format("sms:{0}?body={1}", "", creditManager.shareText));

        if(!creditManager.IsClaimedSmsReward())
        {
            creditManager.SmsDone();
            ShowSucceedAnimation(creditManager.smsReward, inviteItem.coinPanel.transform.position, () =>
            {
                creditManager.SmsClaimReward();
                inviteItem.ClaimItem();
            });
        }
    }

    public void RateButton()
    {
        // Unlike the other tasks, the survey URL opens only while the reward is unclaimed; after
        // that, pressing does nothing.
        if(!creditManager.IsClaimedRateReward())
        {
            Application.OpenURL(creditManager.googleSurveyUrl);
            creditManager.RateDone();
            ShowSucceedAnimation(creditManager.rateReward, rateItem.coinPanel.transform.position, () =>
            {
                creditManager.RateClaimReward();
                rateItem.ClaimItem();
            });
        }
    }

    public void WhatsAppButton()
    {
        if (IsAppInstalled("com.whatsapp"))
        {
            Application.OpenURL("whatsapp://send?text=" + creditManager.shareText);

            if(!creditManager.IsClaimedWhatsappReward())
            {
                creditManager.WhatsappDone();
                ShowSucceedAnimation(creditManager.whatsappReward, whatsappItem.coinPanel.transform.position, () =>
                {
                    creditManager.WhatsappClaimReward();
                    whatsappItem.ClaimItem();
                });
            }
        }
        else
        {
            ServiceLocator.Find<InGameMessageLogger>().Log("برنامه مورد نظر یافت نشد");
            ServiceLocator.Find<EventManager>().Propagate(new FreeCoinFailedEvent("credit", "whatsapp"), this);
        }
    }

    public void VideoButton()
    {
        // SucceedAd receives the show result and FailedAd the request failure.
        ServiceLocator.Find<AdPlayerManager>().RequestAndShowAd(0,SucceedAd,  FailedAd);
    }

    private void SucceedAd(AdShowResult result)
    {
        // Only a Finished ad grants coins, and there is no claimed check, so each finished ad
        // repeats the reward path; Skipped and Failed both report the same failure event.
        switch (result)
        {
            case AdShowResult.Finished:
                creditManager.AdvertisementDone();
                ShowSucceedAnimation(creditManager.adveritsementReward,
                    videoItem.coinPanel.transform.position, () =>
                    {
                        creditManager.AdvertisementClaimReward();
                        videoItem.ClaimItem();
                    });
                ServiceLocator.Find<EventManager>().Propagate(new AdCompleteEvent("tapsell"), this);
                break;
            case AdShowResult.Skipped:
                ServiceLocator.Find<EventManager>().Propagate(new FreeCoinFailedEvent("credit", "ad"), this);
                break;
            case AdShowResult.Failed:
                ServiceLocator.Find<EventManager>().Propagate(new FreeCoinFailedEvent("credit", "ad"), this);
                break;
        }
    }

    private void FailedAd(AdRequestResult result)
    {
        // Three player messages: one for no ad available or ready, one for no connection, and a
        // generic one for every other value, AdAvailable included.
        switch (result)
        {
            case AdRequestResult.NoAdAvailable:
            case AdRequestResult.NoAdReady:
                ServiceLocator.Find<InGameMessageLogger>().Log("در حال حاضر ویدیویی وجود ندارد، بعدا تلاش کنید.");
                break;
            case AdRequestResult.NoConnection:
                ServiceLocator.Find<InGameMessageLogger>().Log("اتصال به اینترنت برقرار نیست");
                break;
            case AdRequestResult.None:
            case AdRequestResult.InvalidUnit:
            case AdRequestResult.AdAvailable:
            case AdRequestResult.UnknownError:
            case AdRequestResult.PlatformNotAvailable:
                ServiceLocator.Find<InGameMessageLogger>().Log("خطای نامشخص، بعدا تلاش کنید");
                break;
        }
    }

    private void ShowSucceedAnimation(int rewardCoin, Vector3 startPosition, Action onFinished)
    {
        // The half-second delay is scheduled with this popup as owner; the coin flow popup then
        // gets startPosition, the stored coinPosition and onFinished.
        ServiceLocator.Find<UnityClock>().Schedule(0.5f, () =>
        {
            ServiceLocator.Find<UIManager>().OpenPopup<Popup_CoinRewardFlow>().Setup(startPosition, coinPosition,
                onFinished);
            ServiceLocator.Find<SoundManager>().PlayCoinCollectLong();
        }, this);
    }

    /// <summary>
    /// Queries Android's PackageManager through JNI; getLaunchIntentForPackage yields null when the
    /// package is not installed or has no launcher activity.
    /// </summary>
    public bool IsAppInstalled(string bundleID)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");

        Debug.Log(" ********LaunchOtherApp ");
        AndroidJavaObject launchIntent = null;

        // Any exception from the call is logged and leaves launchIntent null, so the app counts as
        // not installed.
        try
        {

            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);

        }
        catch (System.Exception ex)
        {
            Debug.Log("exception" + ex.Message);
        }

        if (launchIntent == null)
        {
            return false;
        }

        return true;
    }
}
