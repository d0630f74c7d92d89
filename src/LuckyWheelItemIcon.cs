/*
 * Writes each nonzero reward amount, with thousand separators, into the label at the same
 * position; zeros leave their label unchanged, and there must be at least as many labels as
 * rewards.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using RTLTMPro;

public class LuckyWheelItemIcon : MonoBehaviour {
    public RTLTextMeshPro[] rewardAmountLabel;

    public void Setup(LuckyWheelItem item) {
        var rewards = item.Rewards();
        for (int i = 0, count = rewards.Count; i < count ; i++) {
            var rewardAmount = rewards[i].RewardAmount();
            if (rewardAmount != 0) {
                rewardAmountLabel[i].text = rewardAmount.ToString("N0");
            }
        }
    }
}
