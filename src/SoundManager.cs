/*
 * Plays music and effects through AudioSources added to this object. Map music, game music and
 * dialogue each get a dedicated source in Awake. One-shot clips use a pool of floating sources
 * that grows whenever all of them are busy. Music volume, multiplied by each track's own volume,
 * is applied to the dedicated sources, and sound volume is applied to the pool; both are reapplied
 * whenever either setting changes. Map and game music pause each other rather than stopping, so
 * switching back resumes where the track left off.
 */
using System;
using System.Collections.Generic;
using Norbevex.Foundation.Base;
using UnityEngine;

public class SoundManager : MonoBehaviour, Service
{
    /// <summary>
    /// The initial pool size; zero is allowed because the pool grows on demand.
    /// </summary>
    [SerializeField] private int floatingAudioSourcePoolCount;
    [SerializeField] private SoundInfo mapBackgroundMusic;
    [SerializeField] private SoundInfo gameBackgroundMusic;
    [SerializeField] private SoundInfo dialoguePlayer;
    [SerializeField] private AudioClip winSound;
    [SerializeField] private AudioClip streakReward;
    [SerializeField] private AudioClip cardShuffle1;
    [SerializeField] private AudioClip cardShuffle2;
    [SerializeField] private AudioClip generalClick;
    [SerializeField] private AudioClip coinCollectShort;
    [SerializeField] private AudioClip coinCollectLong;
    [SerializeField] private AudioClip moreCardShuffle;
    [SerializeField] private AudioClip wildHint;
    [SerializeField] private AudioClip drawCard;
    [SerializeField] private AudioClip undoHint;
    [SerializeField] private AudioClip bombExplosion;
    [SerializeField] private AudioClip lockExplosion;
    [SerializeField] private AudioClip cardWooshToLock;
    [SerializeField] private List<AudioClip> chromaticCardCollect;

    private float soundVolume = 1;
    private float musicVolume = 1;

    private List<AudioSource> floatingAudioSourcePool;

    /// <summary>
    /// Position in chromaticCardCollect for the next chromatic sound. PlayChromaticSound advances
    /// it and ResetStreak clears it.
    /// </summary>
    private int currentChromaticIndex;

    public float SoundVolume
    {
        get { return soundVolume; }
        private set { soundVolume = value; }
    }

    public float MusicVolume
    {
        get { return musicVolume; }
        private set { musicVolume = value; }
    }

    private void Awake()
    {
        floatingAudioSourcePool = new List<AudioSource>(floatingAudioSourcePoolCount);
        // Sources are created in advance and start at the current sound volume.
        for (int i = 0; i < floatingAudioSourcePoolCount; i++)
        {
            var audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.volume = SoundVolume;
            floatingAudioSourcePool.Add(audioSource);
        }

        // Dedicated sources are set up after the pool, and the final update then applies both
        // volumes to everything.
        SetupDedicatedAudioSourceFor(mapBackgroundMusic);
        SetupDedicatedAudioSourceFor(gameBackgroundMusic);
        SetupDedicatedAudioSourceFor(dialoguePlayer);
        UpdateSoundAudioSources();
    }

    private void SetupDedicatedAudioSourceFor(SoundInfo soundInfo)
    {
        var audioSource = gameObject.AddComponent<AudioSource>();
        // The clip is copied here only once; TryPlay copies soundInfo.clip again on every play, so
        // a later clip change takes effect on the next play.
        audioSource.clip = soundInfo.clip;
        soundInfo.dedicatedAudioSource = audioSource;
        soundInfo.SetVolume(MusicVolume);
    }

    public void PlayMapMusic()
    {
        if (gameBackgroundMusic.dedicatedAudioSource.isPlaying)
        {
            gameBackgroundMusic.dedicatedAudioSource.Pause();
        }

        // UnPause resumes a paused track. A track that was never started or was stopped stays not
        // playing, so Play then starts it from the beginning.
        mapBackgroundMusic.dedicatedAudioSource.UnPause();
        if (!mapBackgroundMusic.dedicatedAudioSource.isPlaying)
        {
            Play(mapBackgroundMusic);
        }
    }

    public void PlayGameMusic()
    {
        if (mapBackgroundMusic.dedicatedAudioSource.isPlaying)
        {
            mapBackgroundMusic.dedicatedAudioSource.Pause();
        }

        gameBackgroundMusic.dedicatedAudioSource.UnPause();
        if (!gameBackgroundMusic.dedicatedAudioSource.isPlaying)
        {
            Play(gameBackgroundMusic);
        }
    }

    private void Play(SoundInfo soundInfo)
    {
        TryPlay(soundInfo);
    }

    private void TryPlay(SoundInfo soundInfo, float pitch = 1f)
    {
        var audioSource = soundInfo.dedicatedAudioSource;
        // A track without a dedicated source borrows a pool source, set to music volume times the
        // track's volume.
        if (audioSource == null)
        {
            audioSource = FindAnAvailableFloatingAudioSource();
            audioSource.volume = MusicVolume * soundInfo.volume;
        }

        if (audioSource != null)
        {
            audioSource.clip = soundInfo.clip;
            audioSource.pitch = pitch;
            // The loop flag is set on every play because a pool source may have been used last for
            // another clip.
            audioSource.loop = soundInfo.isLooped;
            audioSource.Play();
        }
    }

    public void Play(AudioClip clip)
    {
        TryPlay(clip);
    }

    private void TryPlay(AudioClip clip)
    {
        // A one-shot clip keeps the pool's sound volume. The pitch is reset because the source is
        // reused.
        var audioSource = FindAnAvailableFloatingAudioSource();
        if (audioSource != null)
        {
            audioSource.pitch = 1;
            audioSource.clip = clip;
            audioSource.Play();
        }
    }

    public void Play(AudioClip clip, double time)
    {
        var audioSource = FindAnAvailableFloatingAudioSource();
        if (audioSource != null)
        {
            audioSource.pitch = 1;
            audioSource.clip = clip;
            // PlayScheduled takes a time on Unity's DSP clock (AudioSettings.dspTime), not a delay
            // in seconds.
            audioSource.PlayScheduled(time);
        }
    }

    public void Stop()
    {
        // Only pool sources stop; the dedicated music and dialogue sources keep playing.
        foreach (AudioSource audioSource in floatingAudioSourcePool)
        {
            audioSource.Stop();
        }
    }

    public void Stop(AudioClip clip)
    {
        TryStop(clip);
    }

    private void TryStop(AudioClip clip)
    {
        // Only the first busy pool source with this clip stops, so other copies of the same clip
        // keep playing.
        var audioSource = floatingAudioSourcePool.Find(x => x != null && x.isPlaying && x.clip == clip);
        if (audioSource != null)
        {
            audioSource.Stop();
        }
    }

    private void Stop(SoundInfo soundInfo)
    {
        TryStop(soundInfo);
    }

    private void TryStop(SoundInfo soundInfo)
    {
        var audioSource = soundInfo.dedicatedAudioSource;
        // With no dedicated source, the track may be on a pool source, so it is stopped by clip.
        if (audioSource == null)
        {
            TryStop(soundInfo.clip);
        }
        else
        {
            audioSource.Stop();
        }
    }

    private AudioSource FindAnAvailableFloatingAudioSource()
    {
        // The first idle source in pool order is reused. Otherwise one new source is added at
        // sound volume, and the pool never shrinks.
        for (int i = 0; i < floatingAudioSourcePool.Count; i++)
        {
            if (!floatingAudioSourcePool[i].isPlaying)
            {
                return floatingAudioSourcePool[i];
            }
        }

        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.volume = SoundVolume;
        floatingAudioSourcePool.Add(source);
        return source;
    }

    public void ChangeSoundSetting(float soundVolume)
    {
        SoundVolume = soundVolume;
        UpdateSoundAudioSources();
    }

    public void ChangeMusicSetting(float musicVolume)
    {
        MusicVolume = musicVolume;
        UpdateSoundAudioSources();
    }

    public void UpdateSoundAudioSources()
    {
        // A pool source that is playing a music track also drops to plain sound volume here.
        for (int i = 0; i < floatingAudioSourcePool.Count; i++)
        {
            floatingAudioSourcePool[i].volume = SoundVolume;
        }

        mapBackgroundMusic.SetVolume(MusicVolume);
        dialoguePlayer.SetVolume(MusicVolume);
        gameBackgroundMusic.SetVolume(MusicVolume);
    }

    public void StopMapMusic()
    {
        Stop(mapBackgroundMusic);
    }

    public void TogglePauseMapMusic()
    {
        // Toggling only pauses or resumes, so a map track that was never started stays silent.
        if (mapBackgroundMusic.dedicatedAudioSource.isPlaying)
        {
            mapBackgroundMusic.dedicatedAudioSource.Pause();
        }
        else
        {
            mapBackgroundMusic.dedicatedAudioSource.UnPause();
        }
    }

    public void PlayWinSound()
    {
        Play(winSound);
    }

    public void PlayStreakReward()
    {
        Play(streakReward);
    }

    public void PlayCardShuffle1()
    {
        Play(cardShuffle1);
    }

    public void PlayCardShuffle2()
    {
        Play(cardShuffle2);
    }

    public void PlayGeneralClick()
    {
        Play(generalClick);
    }

    public void PlayWildHint()
    {
        Play(wildHint);
    }

    public void PlayMoreCardShuffle()
    {
        Play(moreCardShuffle);
    }

    public void PlayDrawCard()
    {
        Play(drawCard);
    }

    public void PlayCoinCollectShort()
    {
        Play(coinCollectShort);
    }

    public void PlayCoinCollectLong()
    {
        Play(coinCollectLong);
    }

    public void PlayUndoHint()
    {
        Play(undoHint);
    }

    public void PlayPurpleCardSound()
    {
        PlayCardShuffle2();
    }

    public void PlayChromaticSound()
    {
        // An empty list throws here. With 3 clips, successive calls play clips 0, 1, 2, 2, 2,
        // because the index stays on the last clip until ResetStreak.
        Play(chromaticCardCollect[currentChromaticIndex]);
        currentChromaticIndex++;
        if (currentChromaticIndex >= chromaticCardCollect.Count)
        {
            currentChromaticIndex--;
        }
    }

    public void ResetStreak()
    {
        currentChromaticIndex = 0;
    }

    public void PlayBombExplosionSound()
    {
        Play(bombExplosion);
    }

    public void PlayLockExplosionSound()
    {
        Play(lockExplosion);
    }

    public void PlayCardWooshToLockSound()
    {
        Play(cardWooshToLock);
    }

    public void SetDialogueAudioClip(AudioClip clip)
    {
        // Only the stored clip changes; a running dialogue keeps its current clip until it is
        // played again.
        dialoguePlayer.clip = clip;
    }

    public void PlayDialogueAtTime(float time)
    {
        // The dialogue starts only if it is not already playing, and the seek then applies in both
        // cases.
        if (!dialoguePlayer.dedicatedAudioSource.isPlaying)
        {
            Play(dialoguePlayer);
        }

        dialoguePlayer.dedicatedAudioSource.time = time;
    }

    public void StopDialogue()
    {
        Stop(dialoguePlayer);
    }

    [Serializable]
    public class SoundInfo
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isLooped;
        public AudioSource dedicatedAudioSource;

        /// <summary>
        /// This needs the dedicated source to be assigned, as it is in Awake. For example, a track
        /// volume of 0.5 with a modifier of 0.8 gives 0.4.
        /// </summary>
        public void SetVolume(float volumeModifier)
        {
            dedicatedAudioSource.volume = volumeModifier * this.volume;
        }
    }
}
