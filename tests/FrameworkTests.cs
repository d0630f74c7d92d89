/*
 * Exercises framework services through game classes. Configurers passed to StartServices push
 * values into the objects they serve, and saved data survives a restart. The clock runs scheduled
 * actions on game time, and a cohort assignment sticks across restarts and tolerates an
 * unreachable server. A live-ops date survives a culture change, and NiceJson round-trips a store
 * reply. A restart is modelled by Headless.Reset and StartServices again on the same data folder,
 * so only what was saved carries over.
 */
using System;
using System.Globalization;
using System.IO;
using Norbevex.Bazaar;
using Norbevex.Bazaar.NiceJson;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Base.PersistentData;
using Norbevex.Foundation.Base.PlatformFunctionality;
using Norbevex.Foundation.Base.SplitTesting;
using Norbevex.Foundation.Unity;
using Norbevex.Foundation.Unity.Configuration;
using Norbevex.Foundation.Unity.PlatformFunctionality;
using Norbevex.Foundation.Unity.Server;
using Norbevex.Foundation.Unity.SplitTesting;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// The framework's rules, through the game's own classes with the services they look up.
/// </summary>
public class FrameworkTests
{
    private static void NewDataFolder()
    {
        Store(Directory.CreateTempSubdirectory().FullName);
    }

    /// <summary>
    /// Builds a configurer with its parameterless constructor and applies setup before it reaches
    /// StartServices, so the values are in place when services read them.
    /// </summary>
    private static T Configurer<T>(Action<T> setup) where T : ScriptableObject, new()
    {
        var configurer = new T();
        setup(configurer);
        return configurer;
    }

    [Fact]
    public void AConfigurerServesTheClassItIsRegisteredForAndItsSubclassesAndNoneServesTheOthers()
    {
        NewDataFolder();
        StartServices(
            Configurer<FakeServerCommunicationManagerConfigurer>(x => x.cohortId = 4),
            Configurer<RewardControllerConfigurer>(x => x.rewardModifier = 1.5f));

        // Each object reads its configured value when built: the fake communicator gets cohortId
        // 4, the reward controller 1.5, and a class with no registered configurer gets null from
        // FindConfigurer.
        Assert.Equal(4, new FakeSplitTestServerCommunicator().cohortId);
        Assert.Equal(1.5f, new ChallengeLevelRewardController(null, null, null, null).rewardModifier);
        Assert.Null(ServiceLocator.Find<ConfigurationManager>().FindConfigurer<FakeLiveOpsServerCommunicator>());
    }

    [Fact]
    public void SavedDataIsReadBackOnceByANewManager()
    {
        NewDataFolder();
        StartServices();
        var inventory = new ConsumableInventory();
        inventory.Add(new ConsumableCoin(), 250);
        var persistentData = new BasicPersistentDataManager();
        persistentData.Register(new ConsumableInventoryPersistentLoader(inventory));
        persistentData.Save();

        Headless.Reset();
        StartServices();
        var restored = new ConsumableInventory();
        var restarted = new BasicPersistentDataManager();
        restarted.Register(new ConsumableInventoryPersistentLoader(restored));
        // Load runs twice and the count must stay 250, not 500, so a repeated load replaces the
        // stock rather than adding to it.
        restarted.Load();
        restarted.Load();

        Assert.Equal(250, restored.GetStockNumber(new ConsumableCoin()));
    }

    [Fact]
    public void AScheduledActionRunsAfterItsDelayOfGameTimeUnlessUnScheduled()
    {
        NewDataFolder();
        var clock = new GameObject("Clock").AddComponent<UnityClock>();
        bool ran = false;
        bool unScheduledRan = false;
        clock.Schedule(0.5f, () => ran = true);
        clock.Schedule(0.5f, () => unScheduledRan = true, this);
        clock.UnSchedule(this);

        // 0.45 s is short of the 0.5 s delay; the next 0.1 s brings the total to 0.55 s, past it.
        // The action owned by this was removed by UnSchedule(this) and never runs.
        Headless.Run(0.45f);
        Assert.False(ran);
        Headless.Run(0.1f);
        Assert.True(ran);
        Assert.False(unScheduledRan);
    }

    /// <summary>
    /// Boots the cohort part with a fake server that answers serverCohortId and a cohort 2 that
    /// sets the reward modifier to 2.
    /// </summary>
    private static UserCohortAssignmentManager BootCohort(int serverCohortId, BasicPersistentDataManager persistentData)
    {
        var cohort = Configurer<CohortConfigurationMaster>(x =>
        {
            x.id = 2;
            x.scriptableConfigurers = new ScriptableConfiguration[] { Configurer<RewardControllerConfigurer>(y => y.rewardModifier = 2) };
        });
        StartServices(
            Configurer<FakeServerCommunicationManagerConfigurer>(x => { x.isServerAvailable = true; x.cohortId = serverCohortId; }),
            Configurer<UserCohortAssignmentManagerConfigurer>(x => x.cohortConfigurations = new[] { cohort }));
        var cohortManager = new UserCohortAssignmentManager(new FakeSplitTestServerCommunicator());
        persistentData.Register(new CohortAssignmentManagerPersistentLoader(cohortManager));
        // Load must come before ManageUserCohort so a stored assignment is seen, and Save after it
        // so a new assignment outlives the restart.
        persistentData.Load();
        cohortManager.ManageUserCohort(() => { });
        persistentData.Save();
        return cohortManager;
    }

    [Fact]
    public void TheCohortIsAssignedOnceAndKeptAcrossARestart()
    {
        NewDataFolder();
        BootCohort(2, new BasicPersistentDataManager());
        Assert.Equal(2f, new ChallengeLevelRewardController(null, null, null, null).rewardModifier);

        Headless.Reset();
        // The data folder is kept and the server now answers 3, yet the stored cohort 2 and its
        // modifier must win.
        var restarted = BootCohort(3, new BasicPersistentDataManager());

        Assert.Equal(2, restarted.AssignedCohortId());
        Assert.Equal(2f, new ChallengeLevelRewardController(null, null, null, null).rewardModifier);
    }

    [Fact]
    public void TheBootGoesOnWhenTheSplitTestServerCannotBeReached()
    {
        NewDataFolder();
        StartServices();
        // Unity implementations of the clock, connection, platform and device services are
        // registered so the communicator makes its request; one second of game time must be enough
        // for the boot to go on.
        ServiceLocator.Register(new GameObject("Clock").AddComponent<UnityClock>());
        ServiceLocator.Register(new UnityServerConnection());
        ServiceLocator.Register(new AndroidPlatformFunctionalityManager());
        ServiceLocator.Register(new AndroidDeviceInformation());
        var communicator = new UnitySplitTestServerCommunicator();
        communicator.SetServerURL("https://split-test.example/");
        var cohortManager = new UserCohortAssignmentManager(communicator);
        bool wentOn = false;

        cohortManager.ManageUserCohort(() => wentOn = true);
        Headless.Run(1f);

        Assert.True(wentOn);
        // -1 is the id the test expects when no cohort was assigned.
        Assert.Equal(-1, cohortManager.AssignedCohortId());
    }

    [Fact]
    public void ALiveOpsDateWrittenUnderOneCultureIsReadWholeUnderAnother()
    {
        var data = new UnityLiveOpsServerCommunicator.LiveOpsData { date = new DateTime(2024, 1, 13, 10, 20, 30, 456) };
        var culture = CultureInfo.CurrentCulture;
        // Written under one culture and read under another with a different day and month order; a
        // day above 12 cannot pass as a month, and the milliseconds must survive too.
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        string json = JsonUtility.ToJson(data);
        CultureInfo.CurrentCulture = new CultureInfo("en-GB");
        DateTime read = JsonUtility.FromJson<UnityLiveOpsServerCommunicator.LiveOpsData>(json).date;
        CultureInfo.CurrentCulture = culture;

        Assert.Equal(data.date.dateTime, read);
    }

    [Fact]
    public void AStoreReplyRoundTripsThroughNiceJsonAndIsReadByTheGame()
    {
        // purchaseTime is beyond the int range and the payload holds escaped quotes; both must
        // pass through unchanged.
        string reply = "{\"orderId\":\"order-1\",\"purchaseToken\":\"token-9\",\"purchaseState\":0,\"purchaseTime\":1700000000123,\"productId\":\"coins_1\",\"developerPayload\":\"My \\\"Payload\\\"\"}";

        var receipt = new BazaarPurchaseReceipt(JsonNode.ParseJsonString(reply).ToJsonString());

        // Exact string equality means NiceJson keeps key order, number form and escapes on the way
        // out.
        Assert.Equal(reply, JsonNode.ParseJsonString(reply).ToJsonString());
        Assert.Equal("token-9", receipt.purchaseToken);
        Assert.Equal(1700000000123, receipt.purchaseTime);
        Assert.Equal("My \"Payload\"", receipt.developerPayload);
    }
}
