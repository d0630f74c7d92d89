using System;
using System.Collections.Generic;
using Host;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Unity.Configuration;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// What the tests share: a boot on a data folder that holds progress stored as the game stores
/// it, and what they read of the game.
/// </summary>
public static class TestGame
{
    /// <summary>
    /// Keeps every game event it is told of.
    /// </summary>
    public class EventRecorder : EventListener
    {
        public readonly List<GameEvent> events = new List<GameEvent>();

        public void OnEvent(GameEvent evt, object sender)
        {
            events.Add(evt);
        }
    }

    /// <summary>
    /// Adds these PlayerPrefs keys and values (JSON written with single quotes) to what the data
    /// folder holds.
    /// </summary>
    public static void Store(string dataFolder, params string[] keysAndValues)
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataFolder);
        Headless.Reset();
        for (int i = 0; i < keysAndValues.Length; i += 2)
            PlayerPrefs.SetString(keysAndValues[i], keysAndValues[i + 1].Replace('\'', '"'));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Stores these keys and values, boots on the data folder and waits for the map, which shows
    /// with no fault.
    /// </summary>
    public static void Boot(GameHost host, string dataFolder, params string[] keysAndValues)
    {
        Store(dataFolder, keysAndValues);
        host.Boot(dataFolder);
        host.Wait(5);
        AssertNoFault();
    }

    /// <summary>
    /// A time as the services store it (unix seconds), this many seconds ago.
    /// </summary>
    public static string SecondsAgo(double seconds)
    {
        return TimeConvertor.DateTimeToUnixTime(DateTime.Now.AddSeconds(-seconds)).ToString();
    }

    /// <summary>
    /// ConsumableInventory's data holding these coins and free level entries.
    /// </summary>
    public static string Inventory(int coins, int freeEntries = 0)
    {
        return "{'items':[{'type':'ConsumableCoin','stock':" + coins + "},{'type':'ConsumableLevelEntry','stock':" + freeEntries + "}]}";
    }

    /// <summary>
    /// DailyRewardManager's data when the daily reward was taken this many seconds ago.
    /// </summary>
    public static string DailyRewardTaken(double secondsAgo = 0)
    {
        return "{'lastDailyRewardTime':'" + SecondsAgo(secondsAgo) + "'}";
    }

    /// <summary>
    /// The services of the configuration with these configurers, the only ones registered.
    /// </summary>
    public static UnityConfigurationManager StartServices(params ScriptableConfiguration[] configurers)
    {
        var master = new UnityConfigurationMaster();
        master.scriptableConfigurers = configurers;
        var configurationManager = new GameObject("Services").AddComponent<UnityConfigurationManager>();
        configurationManager.configurationMasters = new[] { master };
        configurationManager.Init();
        ServiceLocator.Clear();
        ServiceLocator.Init();
        ServiceLocator.Register(configurationManager);
        ServiceLocator.Register(new GameEventManager());
        return configurationManager;
    }

    public static void AssertNoFault()
    {
        Assert.DoesNotContain(Headless.Lines, line => line.StartsWith("[exception]") || line.StartsWith("[error]"));
    }

    public static T Popup<T>() where T : SeganX.UIState
    {
        return ServiceLocator.Find<SeganX.UIManager>().GetPopupInstance<T>();
    }

    public static bool IsOpen<T>() where T : SeganX.UIState
    {
        return Popup<T>() != null;
    }

    public static string Text(string path)
    {
        return Tree.Find(path).GetComponent<TMP_Text>().text;
    }

    public static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    public static int Coins()
    {
        return ServiceLocator.Find<ConsumableInventory>().GetStockNumber(new ConsumableCoin());
    }
}
