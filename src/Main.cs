/*
 * Boots the game. The first Main instance survives scene loads, registers the core services and
 * hands a startup chain to the splash presenter; any later instance destroys itself. The chain
 * runs cohort assignment, then live-ops setup, then the rest of the services, and each stage
 * starts the next only from its completion callback. Every service is reached through the shared
 * ServiceLocator, so a service must be registered before anything calls Find for it.
 * Persistent-data loaders are attached in two batches, and stored data is loaded again once the
 * second batch exists.
 */
using System;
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
using MetrixSDK;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using AndroidPlatformFunctionalityManager = Norbevex.Foundation.Unity.PlatformFunctionality.AndroidPlatformFunctionalityManager;
using Object = UnityEngine.Object;


public class Main : MonoBehaviour
{
    /// <summary>
    /// Holds the first instance to run Init. Later instances see it set and remove themselves, for
    /// example when a scene containing Main loads again.
    /// </summary>
    private static Main main;

    public GameObject primaryServicesContainer;
    public GameObject secondaryCommonServicesContainer;

    public UnityEvent onPrimaryServicesInitialized;
    public UnityEvent onMainInitialized;

    private void Awake()
    {
        Init();
    }

    private void Start()
    {
        // Vsync is turned off because Unity ignores targetFrameRate while it is on.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
    }

    private void Init()
    {
        if (main == null)
        {
            main = this;
            DontDestroyOnLoad(gameObject);
            // Registration runs synchronously, and its empty continuation chains nothing after it.
            RegisterPrimaryServices(() => { });
            // The nested callbacks keep the order cohort, live-ops, rest of the game. Splash ends
            // and the first-load event fires only after every earlier stage has reported
            // completion.
            SplashPresenter.SetStartUpAction(() =>
            {
                ManageUserCohort(() =>
                {
                    ManageLiveOps(() =>
                    {
                        InitRestOfTheGame(() =>
                        {
                            SplashPresenter.EndSplashWithDelay();
                            ServiceLocator.Find<EventManager>().Propagate(new FirstLoadEvent(), this);
                        });
                    });

                });
            });
            SplashPresenter.DisableAutoTransitionToGameScene();
            SceneManager.LoadScene("Splash");
        }
        else
        {
            // Removing the duplicate at once means a second set of services and startup chain is
            // never built.
            DestroyImmediate(gameObject);
        }
    }

    private void RegisterPrimaryServices(Action nextTask)
    {
        // Clearing first discards anything registered earlier before the locator is initialised
        // again.
        ServiceLocator.Clear();
        ServiceLocator.Init();

        // The configuration manager is initialised and registered ahead of the rest because the
        // fake-server checks below read it, and RegisterServicesIn skips it.
        var configurationManager = primaryServicesContainer.GetComponentInChildren<UnityConfigurationManager>();
        configurationManager.Init();
        ServiceLocator.Register(configurationManager);
        RegisterServicesIn(primaryServicesContainer);

        ServiceLocator.Register(new BasicPersistentDataManager());
        ServiceLocator.Register(new AndroidDeviceInformation());
        ServiceLocator.Register(new GameEventManager());
        ServiceLocator.Register(new UnityServerConnection());
        ServiceLocator.Register(new AndroidPlatformFunctionalityManager());
        ServiceLocator.Register(new AdjustAnalyticsManager());
        // The choice depends on the configurer found for FakeSplitTestServerCommunicator. Either
        // class is later found as SplitTestServerCommunicator.
        if (ShouldUseFakeServerCommunicationManager())
            ServiceLocator.Register(new FakeSplitTestServerCommunicator());
        else
            ServiceLocator.Register(new UnitySplitTestServerCommunicator());
        // The cohort manager receives whichever communicator was registered just above.
        ServiceLocator.Register(new UserCohortAssignmentManager(ServiceLocator.Find<SplitTestServerCommunicator>()));
        ServiceLocator.Register(new ProfileManager());
        // The cohort and profile loaders are attached before Load so that this first Load fills
        // them.
        RegisterPrimaryPersistentLoaders();
        ServiceLocator.Find<PersistentDataManager>().Load();
        MetrixConfig config = new MetrixConfig("YOUR_METRIX_APP_ID");
        config.EnableLogging(true);
        config.SetLogLevel(MetrixLogLevel.VERBOSE);
        config.SetStore("CB");
        Metrix.OnCreate(config);
        // Listeners run after every primary service is registered and stored data is loaded.
        onPrimaryServicesInitialized.Invoke();
        nextTask();
    }

    private void ManageUserCohort(Action nextTask)
    {
        ServiceLocator.Find<UserCohortAssignmentManager>().ManageUserCohort(nextTask);
    }

    private void ManageLiveOps(Action nextTask)
    {
        // Live-ops services are registered only after cohort assignment has completed. Their
        // loader is added after the first Load, so it first reads stored data in the Load inside
        // InitRestOfTheGame.
        if (ShouldUseFakeLiveOpsServerCommunicationManager())
            ServiceLocator.Register(new FakeLiveOpsServerCommunicator());
        else
            ServiceLocator.Register(new UnityLiveOpsServerCommunicator());
        ServiceLocator.Register(new LiveOpsManager(ServiceLocator.Find<LiveOpsServerCommunicator>()));
        ServiceLocator.Find<PersistentDataManager>().Register(new LiveOpsManagerPersistentLoader(ServiceLocator.Find<LiveOpsManager>()));
        ServiceLocator.Find<LiveOpsManager>().ManageLiveOps(nextTask);
    }

    private bool ShouldUseFakeServerCommunicationManager()
    {
        // The result is false when no configurer is found or it is not a
        // FakeServerCommunicationManagerConfigurer; it is true only when useFakeServer is set.
        var cfg = ServiceLocator.Find<ConfigurationManager>().FindConfigurer<FakeSplitTestServerCommunicator>() as FakeServerCommunicationManagerConfigurer;
        return cfg != null && cfg.useFakeServer;
    }

    private bool ShouldUseFakeLiveOpsServerCommunicationManager()
    {
        var cfg = ServiceLocator.Find<ConfigurationManager>().FindConfigurer<FakeLiveOpsServerCommunicator>() as FakeLiveOpsServerCommunicatorConfigurer;
        return cfg != null && cfg.useFakeServer;
    }


    private void InitRestOfTheGame(Action nextTask)
    {
        // Persists the primary data before the secondary services and their loaders are added.
        ServiceLocator.Find<PersistentDataManager>().Save();

        RegisterSecondaryServices();
        InitGame();
        InitOverlays();

        onMainInitialized.Invoke();

        // Load runs again now that the secondary and live-ops loaders exist, so those services
        // receive stored data; Save then writes the full set.
        ServiceLocator.Find<PersistentDataManager>().Load();
        ServiceLocator.Find<PersistentDataManager>().Save();

        nextTask();
        
        Debug.Log("----------------- Game Started-----------------");
    }

    private void InitGame()
    {
    }

    private void InitOverlays()
    {
    }

    private void RegisterSecondaryServices()
    {
        // Components in the secondary container are registered before the objects created below.
        // RegisterSecondaryPersistentLoaders runs last, because every service it looks up must
        // already exist.
        RegisterServicesIn(secondaryCommonServicesContainer);
        ServiceLocator.Register(new BazaarFunctionalityManager());
        ServiceLocator.Register(new BazaarMarket());
        ServiceLocator.Register(new ShopManager());
        ServiceLocator.Register(new ConsumableInventory());
        ServiceLocator.Register(new LevelManager());
        ServiceLocator.Register(new PyramidManager());
        ServiceLocator.Register(new ChunkManager());
        ServiceLocator.Register(new HarvestManager());
        ServiceLocator.Register(new CreditManager());
        ServiceLocator.Register(new DailyRewardManager());
        ServiceLocator.Register(new BlackboardManager());
        ServiceLocator.Register(new AdPlayerManager());
        ServiceLocator.Register(new NotificationManager());
        ServiceLocator.Register(new RateUsManager());
        ServiceLocator.Register(new CustomOfferManager());
        ServiceLocator.Register(new LiveOpsSpecialOfferManager());
        ServiceLocator.Register(new DifficultyManager());
        ServiceLocator.Register(new BasicTutorialManager());

        // Market is looked up through its base type. These Init calls run only after every
        // secondary service is registered.
        ServiceLocator.Find<Norbevex.Foundation.MarketManagement.Market>().Init();
        ServiceLocator.Find<ShopManager>().Init();
        ServiceLocator.Find<AdjustAnalyticsManager>().Init();
        RegisterSecondaryPersistentLoaders();
    }

    private void RegisterServicesIn(GameObject container)
    {
        // This overload returns only active components, including any on the container object
        // itself.
        var childrenServices = container.transform.GetComponentsInChildren<Service>();
        foreach (var child in childrenServices)
        {
            if (child is ConfigurationManager) //The configuration manager is already registered, everything else shouldn't be
                continue;
            ServiceLocator.Register(child);
        }
    }

    private void RegisterPrimaryPersistentLoaders()
    {
        var persistentDataManager = ServiceLocator.Find<PersistentDataManager>();
        persistentDataManager.Register(new CohortAssignmentManagerPersistentLoader(ServiceLocator.Find<UserCohortAssignmentManager>()));
        persistentDataManager.Register(new ProfileManagerPresistentLoader(ServiceLocator.Find<ProfileManager>()));
    }

    private void RegisterSecondaryPersistentLoaders()
    {
        var persistentDataManager = ServiceLocator.Find<PersistentDataManager>();
        persistentDataManager.Register(new ConsumableInventoryPersistentLoader(ServiceLocator.Find<ConsumableInventory>()));
        persistentDataManager.Register(new LevelManagerPersistentLoader(ServiceLocator.Find<LevelManager>()));
        persistentDataManager.Register(new ChunkManagerPersistentLoader(ServiceLocator.Find<ChunkManager>()));
        persistentDataManager.Register(new PyramidManagerPersistentLoader(ServiceLocator.Find<PyramidManager>()));
        persistentDataManager.Register(new TutorialManagerPersistentLoader(ServiceLocator.Find<TutorialManager>()));
        persistentDataManager.Register(new HarvestManagerPersistentLoader(ServiceLocator.Find<HarvestManager>()));
        persistentDataManager.Register(new CreditManagerPersistentLoader(ServiceLocator.Find<CreditManager>()));
        persistentDataManager.Register(new DailyRewardManagerPersistentLoader(ServiceLocator.Find<DailyRewardManager>()));
        persistentDataManager.Register(new SoundManagerPersistentLoader(ServiceLocator.Find<SoundManager>()));
        persistentDataManager.Register(new CustomOfferManagerPersistentLoader(ServiceLocator.Find<CustomOfferManager>()));
        persistentDataManager.Register(new LiveOpsSpecialOfferManagerPersistentLoader(ServiceLocator.Find<LiveOpsSpecialOfferManager>()));
    }
}
