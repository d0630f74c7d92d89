using Norbevex.Foundation.Base;
using UnityEngine;

/// <summary>
/// This script is used for enabling and disabling Live Ops Special Offer externally. It MUST be put on an unique ACTIVE gameObject in the scene.
/// </summary>

public class LiveOpsSpecialOfferToggleActiveness : MonoBehaviour
{
    /// <summary>
    /// Forwards the flag to LiveOpsSpecialOfferManager; the effect lives there.
    /// </summary>
    public void SetIsDisabledExternally(bool isDisabled)
    {
        ServiceLocator.Find<LiveOpsSpecialOfferManager>().SetIsDisabledExternally(isDisabled);
    }
}
