/*
 * Builds tutorial game settings from serialized entries and runs them. Each entry names a type
 * that is resolved with Type.GetType and created with the scene's GamePresenter and its isActive
 * flag as constructor arguments. The object is cast to TutorialGameSettings, and Execute is called
 * on the results in list order.
 */
using System;
using System.Collections.Generic;
using Raltevo.Gameplay.Tutorial;
using UnityEngine;

public class StageSettingsInitializer : MonoBehaviour
{
    [Serializable]
    public struct GameSetting
    {
        /// <summary>
        /// A type name for Type.GetType; without an assembly qualifier, it only finds types in the
        /// calling assembly or the core library.
        /// </summary>
        public string gameSetting;
        public bool isActive;
    }

    public List<GameSetting> gameSettings;
    
    private GamePresenter gamePresenter;

    public void SetupSettings()
    {
        // Must be found before conversion, because each setting's constructor receives it.
        gamePresenter = FindObjectOfType<GamePresenter>();
        ConvertGameSettingsObjects().ForEach(x => x.Execute());
    }

    private List<TutorialGameSettings> ConvertGameSettingsObjects()
    {
        List<TutorialGameSettings> output = new List<TutorialGameSettings>(gameSettings.Count);
        foreach (var gameSetting in gameSettings)
        {
            // An unknown type name throws right away, so later entries are never created and no
            // Execute runs; a type without a matching constructor, or one that is not a
            // TutorialGameSettings, also throws.
            var settingClass = 
                (TutorialGameSettings) Activator.CreateInstance(
                    Type.GetType(gameSetting.gameSetting) ?? throw new Exception($"Type {gameSetting.gameSetting} is not supported yet."), gamePresenter,
                    gameSetting.isActive);
            output.Add(settingClass);
        }

        return output;
    }
}
