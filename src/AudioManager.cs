/*
 * Creates child AudioSource objects in Init, one per music channel plus a pool of sound sources,
 * and loads the saved music and sound volumes. Music fades in linearly over the given duration in
 * Update. A sound plays on the first idle source that is not held as paused, and the pool grows
 * when every source is busy. Each volume setter clamps its value to 0..100 and reapplies the
 * levels to every source. The master volume is not loaded from saved settings and starts at 100.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Music on numbered channels and sounds on pooled sources; volumes 0..100, scaled by the master volume.</summary>
public class AudioManager : SceneSingletonBehaviour<AudioManager>
{
    [Header("Sources")]
    [SerializeField] private int musicChannelsCount = 2;
    [SerializeField] private int soundSourcesCount = 16;

    /// <summary>
    /// The three channel arrays are indexed by channel number and all have musicChannelsCount
    /// entries.
    /// </summary>
    private AudioSource[] musicSources;
    private float[] musicFadeDurations;
    private float[] musicFadeTimes;
    private readonly List<AudioSource> soundSources = new List<AudioSource>();
    private readonly List<AudioSource> pausedSounds = new List<AudioSource>();

    private int masterVolume = 100;
    private int musicVolume = 100;
    private int soundsVolume = 100;

    protected override void Init()
    {
        // Each volume falls back to 100 when no value has been saved.
        musicVolume = SaveTools.GetInt(PrefsKey.Settings_MusicVolume, 100);
        soundsVolume = SaveTools.GetInt(PrefsKey.Settings_SoundsVolume, 100);

        musicSources = new AudioSource[musicChannelsCount];
        musicFadeDurations = new float[musicChannelsCount];
        musicFadeTimes = new float[musicChannelsCount];
        for (int i = 0; i < musicChannelsCount; ++i)
        {
            musicSources[i] = CreateSource("Music " + i);
        }

        for (int i = 0; i < soundSourcesCount; ++i)
        {
            soundSources.Add(CreateSource("Sound " + i));
        }

        ApplyVolumes();
    }

    public int MasterVolume
    {
        set
        {
            masterVolume = Mathf.Clamp(value, 0, 100);
            ApplyVolumes();
        }
    }

    public int MusicVolume
    {
        set
        {
            musicVolume = Mathf.Clamp(value, 0, 100);
            ApplyVolumes();
        }
    }

    public int SoundsVolume
    {
        set
        {
            soundsVolume = Mathf.Clamp(value, 0, 100);
            ApplyVolumes();
        }
    }

    /// <summary>
    /// Master 80 with sounds 50 gives 4000 / 10000 = 0.4.
    /// </summary>
    private float SoundsLevel => masterVolume * soundsVolume / 10000.0f;

    public void PlayMusic(int channel, AudioClip clip, float fade = 0, bool loop = false)
    {
        // channel must be below musicChannelsCount, or the array access throws.
        AudioSource source = musicSources[channel];
        // The channel is stopped before the null check, so passing a null clip just stops it.
        source.Stop();
        if (clip == null)
        {
            return;
        }

        source.clip = clip;
        source.loop = loop;
        musicFadeDurations[channel] = fade;
        // The fade restarts at zero; with fade 0, MusicLevel uses a factor of 1, so playback
        // starts at full volume.
        musicFadeTimes[channel] = 0;
        source.volume = MusicLevel(channel);
        source.Play();
    }

    public void StopMusic(int channel) => musicSources[channel].Stop();

    public void StopAllMusic() => Array.ForEach(musicSources, source => source.Stop());

    public bool IsMusicPlaying(int channel) => musicSources[channel].isPlaying;

    public void PlaySound(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }

        // Paused sources are excluded, so a later resume cannot collide with a new sound.
        AudioSource source = soundSources.Find(x => !x.isPlaying && !pausedSounds.Contains(x));
        if (source == null)
        {
            // Numbering continues from the pool size, so with 16 sources the new one is named
            // "Sound 16".
            source = CreateSource("Sound " + soundSources.Count);
            soundSources.Add(source);
        }

        source.clip = clip;
        source.loop = false;
        source.volume = SoundsLevel;
        source.Play();
    }

    /// <summary>Pauses the sounds playing now (not those played later, nor music).</summary>
    public void PauseAllSound()
    {
        foreach (AudioSource source in soundSources)
        {
            if (source.isPlaying)
            {
                source.Pause();
                pausedSounds.Add(source);
            }
        }
    }

    public void ResumeAllSound()
    {
        pausedSounds.ForEach(source => source.UnPause());
        pausedSounds.Clear();
    }

    public void StopAllSound()
    {
        soundSources.ForEach(source => source.Stop());
        pausedSounds.Clear();
    }

    /// <summary>Fades run on unscaled time, so they also finish while the game is paused.</summary>
    private void Update()
    {
        for (int i = 0; i < musicSources.Length; ++i)
        {
            // Once the elapsed time reaches the duration, the volume is no longer rewritten, so
            // the fade only ever rises.
            if (musicFadeTimes[i] < musicFadeDurations[i])
            {
                musicFadeTimes[i] += Time.unscaledDeltaTime;
                musicSources[i].volume = MusicLevel(i);
            }
        }
    }

    private float MusicLevel(int channel)
    {
        // With a 2 s fade after 0.5 s, the factor is 0.25 of the full music level.
        float fade = musicFadeDurations[channel] > 0 ? Mathf.Clamp01(musicFadeTimes[channel] / musicFadeDurations[channel]) : 1.0f;
        return masterVolume * musicVolume / 10000.0f * fade;
    }

    private void ApplyVolumes()
    {
        for (int i = 0; i < musicSources.Length; ++i)
        {
            // Music levels are recomputed with each channel's current fade factor, so a volume
            // change during a fade keeps the fade.
            musicSources[i].volume = MusicLevel(i);
        }

        soundSources.ForEach(source => source.volume = SoundsLevel);
    }

    private AudioSource CreateSource(string sourceName)
    {
        GameObject sourceObject = new GameObject(sourceName);
        // Sources are parented under the manager, which is where GetComponentsInChildren finds
        // them by their "Music"/"Sound" names.
        sourceObject.transform.parent = transform;
        return sourceObject.AddComponent<AudioSource>();
    }
}
