using System;
using UnityEngine;

namespace Advertisement
{
    /// <summary>
    /// Holds the one ad player of the game: the AdvertisementPlayer class named by the platform
    /// data asset, created on Initialize.
    /// </summary>
    public class AdvertisementManager
    {
        public static AdvertisementManager Instance { get; } = new AdvertisementManager();

        private AdvertisementPlayer player;

        /// <summary>
        /// The asset is Resources/AdvertisementPlatformData; its platfromType is the full class name.
        /// </summary>
        public void Initialize()
        {
            var platformData = Resources.Load<AdvertisementPlatformData>(nameof(AdvertisementPlatformData));
            player = (AdvertisementPlayer)Activator.CreateInstance(Type.GetType(platformData.platfromType));
            player.Init(platformData);
        }

        public void RequestAd(int unitIndex, Action onSuccessCallback, Action<AdRequestResult> onFailureCallback,
            bool catchAdThenShow)
        {
            player.RequestAd(unitIndex, onSuccessCallback, onFailureCallback, catchAdThenShow);
        }

        public void ShowAd(int unitIndex, Action<AdShowResult> onSuccessCallback, Action<AdRequestResult> onFailureCallback)
        {
            player.ShowAd(unitIndex, onSuccessCallback, onFailureCallback);
        }
    }
}
