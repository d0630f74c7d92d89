using Norbevex.Foundation.Base;
using UnityEngine;

/// <summary>
/// This script is used for enabling and disabling Daily Reward System externally. It MUST be put on an unique ACTIVE gameObject in the scene.
/// </summary>

public class DailyRewardToggleActiveness : MonoBehaviour
{
    /// <summary>
    /// Forwards the flag to DailyRewardManager; the effect lives there, not on this component.
    /// </summary>
    public void ToggleDailyRewardActiveness(bool isEnabled)
    {
        ServiceLocator.Find<DailyRewardManager>().SetExternallyDailyRewardAvailable(isEnabled);
    }
}
