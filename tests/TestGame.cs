using System;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// What the job tests share: a boot on a data folder that holds progress stored as the game
/// stores it.
/// </summary>
public static class TestGame
{
    /// <summary>
    /// Adds these PlayerPrefs keys and values (JSON written with single quotes) to what the data
    /// folder holds, boots on it and waits for the map, which shows with no fault.
    /// </summary>
    public static void Boot(GameHost host, string dataFolder, params string[] keysAndValues)
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataFolder);
        Headless.Reset();
        for (int i = 0; i < keysAndValues.Length; i += 2)
            PlayerPrefs.SetString(keysAndValues[i], keysAndValues[i + 1].Replace('\'', '"'));
        PlayerPrefs.Save();
        host.Boot(dataFolder);
        host.Wait(5);
        AssertNoFault();
    }

    public static void AssertNoFault()
    {
        Assert.DoesNotContain(Headless.Lines, line => line.StartsWith("[exception]") || line.StartsWith("[error]"));
    }

    public static T Popup<T>() where T : SeganX.UIState
    {
        return Norbevex.Foundation.Base.ServiceLocator.Find<SeganX.UIManager>().GetPopupInstance<T>();
    }
}
