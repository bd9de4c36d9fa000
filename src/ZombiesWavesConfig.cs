/*
 * Asset holding one mode's wave list, the pause between waves, the hp step used when the last wave
 * repeats and the clips for a new wave; the getters return the fields unchanged.
 */
using UnityEngine;

/// <summary>The waves of one mode; the last repeats, each time tougher by extraWaveHpMultiplier.</summary>
[CreateAssetMenu(fileName = "ZombiesWavesConfig", menuName = "ScriptableObjects/ZombiesWavesConfig")]
public class ZombiesWavesConfig : ScriptableObject
{
    [SerializeField]
    private ZombiesWaveInfo[] waves;

    [SerializeField]
    private float delayBetweenWaves = 3f;

    [SerializeField]
    private float extraWaveHpMultiplier = 0.25f;

    [SerializeField]
    private AudioClip[] newWaveAudioClips;

    public ZombiesWaveInfo[] Waves => waves;
    public float DelayBetweenWaves => delayBetweenWaves;
    public float ExtraWaveHpMultiplier => extraWaveHpMultiplier;
    public AudioClip[] NewWaveAudioClips => newWaveAudioClips;
}
