/*
 * The free-coin popup's controller. Setup wires each CreditItem and the video item to a reward
 * amount, a claimed flag from CreditManager and a handler here. Each social handler opens an
 * external app or link, and on the first use marks the task done and runs the coin animation. The
 * reward is then claimed, the row marked as claimed and an analytics event sent with the reward;
 * repeat uses send the event with reward 0. The video path goes through AdPlayerManager instead
 * and rewards only a finished ad.
 */
using System;
using Advertisement;
using DG.Tweening;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Logging;
using Norbevex.Foundation.Base.PersistentData;
using Norbevex.Foundation.Unity;
using SeganX;
using UnityEngine;

public class Popup_FreeCoin : UIState {
  public CreditItem telegramItem;
  public CreditItem instagramItem;
  public CreditItem inviteItem;
  public CreditVideoItem videoItem;
  public CreditItem whatsappItem;
  public CreditItem rateItem;

  CreditManager creditManager;
  Vector3 coinPosition;

  public Popup_FreeCoin Setup(Vector3 coinPosition) {
    creditManager = ServiceLocator.Find<CreditManager>();
    telegramItem.Setup(creditManager.telegramReward, creditManager.IsClaimedTelegramReward(), TelegramButton);
    videoItem.Setup(creditManager.adveritsementReward, VideoButton);
    instagramItem.Setup(creditManager.instagramReward, creditManager.IsClaimedInstagramReward(), InstagramButton);
    whatsappItem.Setup(creditManager.whatsappReward, creditManager.IsClaimedWhatsappReward(), WhatsAppButton);
    inviteItem.Setup(creditManager.smsReward, creditManager.IsClaimedSmsReward(), InviteButton);
    rateItem.Setup(creditManager.rateReward, creditManager.IsClaimedRateReward(), RateButton);

    // This is the on-screen target that the coin-flow popup flies coins toward.
    this.coinPosition = coinPosition;

    return this;
  }

  public void TelegramButton() {
    // Either of two Telegram clients counts. A missing app only logs a message, so nothing is
    // marked done.
    if (IsAppInstalled("org.telegram.messenger") || IsAppInstalled("org.thunderdog.challegram")) {
      Application.OpenURL(creditManager.telegramLink);
      if (!creditManager.IsClaimedTelegramReward()) {
        creditManager.TelegramDone();
        // The claim, the item update and the event all run in the callback handed to the coin
        // flow, not right away.
        ShowSucceedAnimation(creditManager.telegramReward, telegramItem.coinPanel.transform.position, () => {
          creditManager.TelegramClaimReward();
          telegramItem.ClaimItem();
          ServiceLocator.Find<EventManager>().Propagate(new InvitationEvent(eventName: "invitation_telegram", reward: creditManager.telegramReward), this);
        });
      } else {
        ServiceLocator.Find<EventManager>().Propagate(new InvitationEvent(eventName: "invitation_telegram", reward: 0), this);
      }
    } else {
      ServiceLocator.Find<InGameMessageLogger>().Log("برنامه مورد نظر یافت نشد");
    }
  }

  public void InstagramButton() {
    // This follows the same order as TelegramButton: check the app, open the link, then reward
    // only the first use.
    if (IsAppInstalled("com.instagram.android")) {
      Application.OpenURL(creditManager.instagramLink);
      if (!creditManager.IsClaimedInstagramReward()) {
        creditManager.InstagramDone();

        ShowSucceedAnimation(creditManager.instagramReward, instagramItem.coinPanel.transform.position, () => {
          creditManager.InstagramClaimReward();
          instagramItem.ClaimItem();
          ServiceLocator.Find<EventManager>().Propagate(new InvitationEvent(eventName: "invitation_instagram", reward: creditManager.instagramReward), this);
        });
      } else {
        ServiceLocator.Find<EventManager>().Propagate(new InvitationEvent(eventName: "invitation_instagram", reward: 0), this);
      }
    } else {
      ServiceLocator.Find<InGameMessageLogger>().Log("برنامه مورد نظر یافت نشد");
    }
  }

  public void InviteButton() {
    // No install check is made here; the share text is appended to an sms: URI as is, and the
    // first tap earns the reward.
    Application.OpenURL("sms:?body="+ creditManager.shareText);
    if (!creditManager.IsClaimedSmsReward()) {
      creditManager.SmsDone();
      ShowSucceedAnimation(creditManager.smsReward, inviteItem.coinPanel.transform.position, () => {
        creditManager.SmsClaimReward();
        inviteItem.ClaimItem();
          ServiceLocator.Find<EventManager>().Propagate(new InvitationEvent(eventName: "invitation_sms", reward: creditManager.smsReward), this);
      });
    } else {
      ServiceLocator.Find<EventManager>().Propagate(new InvitationEvent(eventName: "invitation_sms", reward: 0), this);
    }
  }

  public void RateButton() {
    // The survey opens only while the reward is unclaimed, so once claimed a tap does nothing and
    // sends no event.
    if (!creditManager.IsClaimedRateReward()) {
      Application.OpenURL(creditManager.googleSurveyUrl);
      creditManager.RateDone();
      ShowSucceedAnimation(creditManager.rateReward, rateItem.coinPanel.transform.position, () => {
        creditManager.RateClaimReward();
        rateItem.ClaimItem();
        ServiceLocator.Find<EventManager>().Propagate(new PollEvent(creditManager.rateReward), this);
      });
    }
  }

  public void WhatsAppButton() {
    if (IsAppInstalled("com.whatsapp")) {
      Application.OpenURL("whatsapp://send?text="+ creditManager.shareText);
      if (!creditManager.IsClaimedWhatsappReward()) {
        creditManager.WhatsappDone();
        ShowSucceedAnimation(creditManager.whatsappReward, whatsappItem.coinPanel.transform.position, () => {
          creditManager.WhatsappClaimReward();
          whatsappItem.ClaimItem();
          ServiceLocator.Find<EventManager>().Propagate(new InvitationEvent(eventName: "invitation_whatsapp", reward: creditManager.whatsappReward), this);
        });
      } else {
        ServiceLocator.Find<EventManager>().Propagate(new InvitationEvent(eventName: "invitation_whatsapp", reward: 0), this);
      }
    } else {
      ServiceLocator.Find<InGameMessageLogger>().Log("برنامه مورد نظر یافت نشد");
    }
  }

  public void VideoButton() {
    // SucceedAd receives the show result and FailedAd the request result. The 0 is passed through
    // to AdPlayerManager as is.
    ServiceLocator.Find<AdPlayerManager>().RequestAndShowAd(0, SucceedAd, FailedAd);
  }

  private void SucceedAd(AdShowResult result) {
    switch (result) {
      // Only a fully watched ad pays out. Skipped, failed and clicked results end silently without
      // a reward.
      case AdShowResult.Finished:
        creditManager.AdvertisementDone();
        ShowSucceedAnimation(creditManager.adveritsementReward, videoItem.coinPanel.transform.position, () => {
          creditManager.AdvertisementClaimReward();
          videoItem.ClaimItem();
        });
        break;
      case AdShowResult.Skipped:
      case AdShowResult.Failed:
      case AdShowResult.Clicked:
        break;
    }
  }

  private void FailedAd(AdRequestResult result) {
    switch (result) {
      case AdRequestResult.None:
      case AdRequestResult.InvalidUnit:
      // AdAvailable is grouped with the errors, so it also shows the generic retry message.
      case AdRequestResult.AdAvailable:
      case AdRequestResult.UnknownError:
      case AdRequestResult.PlatformNotAvailable:
        ServiceLocator.Find<InGameMessageLogger>().Log("خطای نامشخص، بعدا تلاش کنید");
        break;
      case AdRequestResult.NoAdAvailable:
      case AdRequestResult.NoAdReady:
        ServiceLocator.Find<InGameMessageLogger>().Log("در حال حاضر ویدیویی وجود ندارد، بعدا تلاش کنید.");
        break;
      case AdRequestResult.NoConnection:
        ServiceLocator.Find<InGameMessageLogger>().Log("اتصال به اینترنت برقرار نیست");
        break;
    }
  }

  /// <summary>
  /// The coin-flow popup and sound start 0.5 s later, and onFinished is handed to that popup. The
  /// inventory and PlayerPrefs saves below run right away, without waiting for the delay or the
  /// callback.
  /// </summary>
  private void ShowSucceedAnimation(int rewardCoin, Vector3 startPosition, Action onFinished) {
    ServiceLocator.Find<UnityClock>().Schedule(0.5f, () => {
      ServiceLocator.Find<UIManager>().OpenPopup<Popup_CoinRewardFlow>().Setup(startPosition, coinPosition, onFinished);
      ServiceLocator.Find<SoundManager>().PlayCoinCollectLong();
    }, this);
    ServiceLocator.Find<PersistentDataManager>().Find<ConsumableInventoryPersistentLoader>().Save();
    PlayerPrefs.Save();
  }

  public bool IsAppInstalled(string bundleID) {
    // It asks Android's package manager for a launch intent for the package through the current
    // Unity activity.
    AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
    Debug.Log(" ********LaunchOtherApp ");

    AndroidJavaObject launchIntent = null;

    try {
      launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
    } catch (Exception ex) {
      Debug.Log("exception" + ex.Message);
    }

    // A null intent, including when the call threw and the exception was only logged, is treated
    // as not installed.
    if (launchIntent == null) {
      return false;
    } else {
      return true;
    }
  }
}
