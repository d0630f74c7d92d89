/*
 * The advertisement reward row. It polls CreditManager once a second through a coroutine and shows
 * either a countdown or the claimable coin panel. AdReadyEvent fires only on the switch from timer
 * to coin, and Setup forces the timer panel on so that an ad already ready at setup still triggers
 * that switch once.
 */
using System.Collections;
using DG.Tweening;
using Norbevex.Foundation.Base;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

public class CreditVideoItem : MonoBehaviour {
  public GameObject coinPanel;
  public GameObject timerPanel;
  public Sprite coinSprite;
  public Sprite withouCoinSprite;

  public Image icon;
  public RTLTextMeshPro coinText;
  public RTLTextMeshPro timerText;

  CreditManager creditManager;
  System.Action onClickCallback;
  bool isReady = false;

  public CreditVideoItem Setup(int coin, System.Action onClickCallback) {
    this.onClickCallback = onClickCallback;
    creditManager = ServiceLocator.Find<CreditManager>();

    coinText.text = coin.ToString();
    coinPanel.SetActive(false);
    timerPanel.SetActive(true);
    RefreshUi();
    StartCoroutine(Timer());

    return this;
  }

  private void RefreshUi() {
    if (creditManager.AdvertisementRemainingTime().TotalSeconds > 0) {
      timerText.text = GetTimeInStringFormat((long) creditManager.AdvertisementRemainingTime().TotalSeconds);
      coinPanel.SetActive(false);
      timerPanel.SetActive(true);
    } else {
      // This panel-state check makes the ready event fire once per switch, not on every tick once
      // the remaining time reaches zero.
      if (!coinPanel.activeSelf && timerPanel.activeSelf) {
        coinPanel.SetActive(true);
        timerPanel.SetActive(false);
        ServiceLocator.Find<EventManager>().Propagate(new AdReadyEvent("tapsell"), this);
      }
    }
  }

  IEnumerator Timer() {
    while (true) {
      yield return new WaitForSeconds(1);
      RefreshUi();
    }
  }

  /// <summary>
  /// After AdvertisementDone is recorded, the row refreshes, so it shows the countdown if the
  /// manager now reports remaining time.
  /// </summary>
  public void ClaimItem() {
    creditManager.AdvertisementDone();
    RefreshUi();
  }

  public void OnButton() {
    // With no network, only a message is logged. The callback and request event fire only when the
    // remaining time is zero or less.
    if (Application.internetReachability == NetworkReachability.NotReachable) {
      ServiceLocator.Find<Norbevex.Foundation.Base.Logging.InGameMessageLogger>().Log("باید به اینترنت وصل باشید.");
      return;
    }
    if (creditManager.AdvertisementRemainingTime().TotalSeconds <= 0) {
      onClickCallback();
      ServiceLocator.Find<EventManager>().Propagate(new AdRequestEvent("tapsell"), this);
    }
  }

  /// <summary>
  /// Hours are not padded; minutes and seconds are padded. For example, 3725 gives h=1, m=125/60=2,
  /// s=5, which produces "1:02:05".
  /// </summary>
  public static string GetTimeInStringFormat(long remainedTime) {
    int h = (int) (remainedTime / 3600);
    int m = (int) (remainedTime % 3600) / 60;
    int s = (int) (remainedTime % 60);

    return h + ":" + (m > 9 ? "" : "0") + m + ":" + (s > 9 ? "" : "0") + s;
  }
}
