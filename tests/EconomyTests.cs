/*
 * Checks that a shop bundle's Apply grants each of its rewards to the registered inventory and
 * raises one purchase-success event, and that Failed grants nothing and raises a failure event. It
 * also checks that a rewarded ad pays once per placement. The constructor builds the services for
 * the bundle tests; the ad test boots the whole game through the host and counts ad shows in the
 * headless log lines.
 */
using System.IO;
using Host;
using Norbevex.Foundation.Base;
using UnityEngine;
using Xunit;
using static TestGame;

public class EconomyTests
{
    private readonly ConsumableInventory inventory = new ConsumableInventory();
    private readonly EventRecorder recorder = new EventRecorder();
    private readonly BigShopItemConfig bundle;

    public EconomyTests()
    {
        // xUnit builds a new instance for each test, so this reset runs per test and no test sees
        // another's saved data, services or recorded events.
        Store(Directory.CreateTempSubdirectory().FullName);
        ServiceLocator.Clear();
        ServiceLocator.Init();
        var eventManager = new GameEventManager();
        eventManager.Register(recorder);
        ServiceLocator.Register(eventManager);
        ServiceLocator.Register(inventory);

        bundle = new BigShopItemConfig();
        bundle.sku = "bundle_test";
        // The success test expects a reported price of 10 for this mainPrice of 100000.
        bundle.mainPrice = 100000;
        bundle.coinReward = 5000;
        bundle.freeUndoReward = 1;
        bundle.freeLevelReward = 2;
        bundle.freeMoreCardsReward = 3;
        bundle.freeWildCardsReward = 4;
    }

    [Fact]
    public void ApplyGrantsTheBundleOnceAndReportsThePurchase()
    {
        bundle.Apply(1, "match", "on_demand", "token");

        Assert.Equal(5000, inventory.GetStockNumber(new ConsumableCoin()));
        Assert.Equal(1, inventory.GetStockNumber(new ConsumableUndo()));
        Assert.Equal(2, inventory.GetStockNumber(new ConsumableLevelEntry()));
        Assert.Equal(3, inventory.GetStockNumber(new ConsumableMoreCards()));
        Assert.Equal(4, inventory.GetStockNumber(new ConsumableWildCard()));
        // Assert.Single fails the test if Apply raised the success event twice or not at all.
        var purchase = Assert.Single(recorder.events.FindAll(e => e is PurchaseSuccessEvent));
        Assert.Equal(10f, ((PurchaseSuccessEvent)purchase).price);
    }

    [Fact]
    public void FailedGrantsNothingAndReportsTheFailure()
    {
        bundle.Failed(1, "match", "on_demand");

        Assert.Empty(inventory.GetInventoryItems());
        Assert.Single(recorder.events.FindAll(e => e is PurchaseFailedEvent));
    }

    [Fact]
    public void ARewardedAdGrantsItsRewardOnceAndAnotherPlacementShowsItsOwnAd()
    {
        var host = new GameHost();
        Boot(host, Directory.CreateTempSubdirectory().FullName);
        host.Tap("hud/OnClickFreeCoin");
        host.Wait(1);

        host.Tap("video/OnButton");
        host.Wait(5);
        // The second tap on the same placement must neither pay again nor show another ad, so
        // coins end at one adveritsementReward and a single tapsell show line is logged.
        host.Tap("video/OnButton");
        host.Wait(5);

        Assert.Equal(ServiceLocator.Find<CreditManager>().adveritsementReward,
            ServiceLocator.Find<ConsumableInventory>().GetStockNumber(new ConsumableCoin()));
        Assert.Single(Headless.Lines.FindAll(line => line.StartsWith("[ad] tapsell show")));

        // Appending a zone to the loaded ad data lets placement 1 resolve to it, and the test
        // expects a show for that new zone.
        Resources.Load<AdvertisementPlatformData>(nameof(AdvertisementPlatformData)).zoneIds.Add("SECOND_ZONE");
        ServiceLocator.Find<AdPlayerManager>().RequestAndShowAd(1, result => { }, result => { });
        host.Wait(1);
        Assert.Contains("[ad] tapsell show SECOND_ZONE", Headless.Lines);
    }
}
