/*
 * One reward row in the free-coin popup. It shows the coin amount and either a coin panel or a "do
 * it again" panel, depending on whether the reward has already been claimed. Setup returns this
 * for chaining.
 */
using System;
using DG.Tweening;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Unity;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

public class CreditItem : MonoBehaviour {
  public GameObject coinPanel;
  public GameObject doItAgainPanel;
  public Sprite coinSprite;
  public Sprite withouCoinSprite;

  public Image icon;
  public RTLTextMeshPro coinText;

  bool isClaimed = false;

  System.Action OnClickCallback;

  public CreditItem Setup(int coin, bool isClaimed, System.Action OnClickCallback) {
    this.OnClickCallback = OnClickCallback;
    this.isClaimed = isClaimed;
    coinText.text = coin.ToString();
    RefreshUI();
    return this;
  }

  public void RefreshUI() {
    if (isClaimed) {
      coinPanel.SetActive(false);
      doItAgainPanel.SetActive(true);
      icon.sprite = withouCoinSprite;
    } else {
      coinPanel.SetActive(true);
      doItAgainPanel.SetActive(false);
      icon.sprite = coinSprite;
    }
  }

  public void ClaimItem() {
    // The switch to the claimed look waits 0.5 s, and the scheduled action is registered with this
    // item as its owner.
    ServiceLocator.Find<UnityClock>().Schedule(0.5f, () => {
      isClaimed = true;
      RefreshUI();
    }, this);
  }

  public void OnButton() {
    // Setup must have run first, because the callback is assigned there.
    OnClickCallback();
  }
}
