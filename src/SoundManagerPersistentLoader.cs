/*
 * Persists a SoundManager's two volumes through the PlayerPrefs-backed loader named
 * "SoundManager". Saving copies the manager's current SoundVolume and MusicVolume into a
 * serializable Data, and loading feeds them back through ChangeSoundSetting and
 * ChangeMusicSetting.
 */
using System;
using Norbevex.Foundation.Base.PersistentData;

public class SoundManagerPersistentLoader : PlayerPrefsPersistentDataLoader<SoundManagerPersistentLoader.Data>
{
    private readonly SoundManager manager;

    public SoundManagerPersistentLoader(SoundManager soundManager) : base("SoundManager")
    {
        manager = soundManager;
    }

    /// <summary>
    /// With nothing stored both volumes stay at the manager's full default.
    /// </summary>
    protected override void Load(Data data)
    {
        if (data != null)
        {
            manager.ChangeSoundSetting(data.soundVolume);
            manager.ChangeMusicSetting(data.musicVolume);
        }
    }

    protected override Data DataToSave()
    {
        // Builds a new Data from the live values on each save, so nothing is held between saves.
        return new Data { soundVolume = manager.SoundVolume, musicVolume = manager.MusicVolume };
    }

    [Serializable]
    public class Data
    {
        public float soundVolume;
        public float musicVolume;
    }
}
