using System;

namespace Advertisement
{
    /// <summary>
    /// One ad network behind a common request and show contract. Units are addressed by index into
    /// the zone ids of the platform data.
    /// </summary>
    public abstract class AdvertisementPlayer
    {
        protected bool isAdAvailable;
        protected int lastLoadedUnitIndex = -1;
        protected Action<int> onRewardListenerCallback;
        private AdvertisementPlatformData platformData;

        protected string PlayerName => GetType().Name;

        public void Init(AdvertisementPlatformData platformData)
        {
            this.platformData = platformData;
            InternalInit(platformData.token);
        }

        protected string GetUnitNameByIndex(int unitIndex)
        {
            return platformData.zoneIds[unitIndex];
        }

        public abstract void InternalInit(string adToken);

        public abstract void RequestAd(int unitIndex, Action onSuccessCallback, Action<AdRequestResult> onFailureCallback,
            bool catchAdThenShow = false);

        public abstract void ShowAd(int unitIndex, Action<AdShowResult> onSuccessCallback = null,
            Action<AdRequestResult> onFailureCallback = null);
    }
}
