using System;
using Norbevex.Foundation.Base.PersistentData;

/// <summary>
/// Keeps how many live-ops offers were bought, which picks the next one, and whether offers were
/// disabled. Their availability comes from configuration.
/// </summary>
public class LiveOpsSpecialOfferManagerPersistentLoader : PlayerPrefsPersistentDataLoader<LiveOpsSpecialOfferManagerPersistentLoader.Data>
{
    private readonly LiveOpsSpecialOfferManager manager;

    public LiveOpsSpecialOfferManagerPersistentLoader(LiveOpsSpecialOfferManager liveOpsSpecialOfferManager) : base("LiveOpsSpecialOfferManager")
    {
        manager = liveOpsSpecialOfferManager;
    }

    protected override void Load(Data data)
    {
        if (data != null)
        {
            manager.SetNumberOfPurchasedOffers(data.numberOfPurchasedOffers);
            manager.SetIsDisabledExternally(data.isDisabledExternally);
        }
    }

    protected override Data DataToSave()
    {
        return new Data { numberOfPurchasedOffers = manager.NumberOfPurchasedOffers(), isDisabledExternally = manager.IsExternallyDisabled() };
    }

    [Serializable]
    public class Data
    {
        public int numberOfPurchasedOffers;
        public bool isDisabledExternally;
    }
}
