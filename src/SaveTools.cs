using System;
using UnityEngine;

/// <summary>
/// PlayerPrefs by PrefsKey; bools are stored as 0 and 1. Save writes them to disk.
/// </summary>
public static class SaveTools
{
    public static int GetInt(PrefsKey key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key.ToString(), defaultValue);
    }

    public static void SetInt(PrefsKey key, int value)
    {
        PlayerPrefs.SetInt(key.ToString(), value);
    }

    /// <summary>
    /// Adds to the stored value; a missing value counts as 0.
    /// </summary>
    public static void AddInt(PrefsKey key, int value)
    {
        SetInt(key, GetInt(key, 0) + value);
    }

    public static bool GetBool(PrefsKey key, bool defaultValue)
    {
        return GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public static void SetBool(PrefsKey key, bool value)
    {
        SetInt(key, value ? 1 : 0);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    public static PrefsKey HiscoreToPrefsKey(ModeType mode)
    {
        switch (mode)
        {
            case ModeType.Survival: return PrefsKey.Stats_HiscoreSurvival;
            case ModeType.Td: return PrefsKey.Stats_HiscoreTd;
            case ModeType.Coop: return PrefsKey.Stats_HiscoreCoop;
            default: throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
        }
    }

    public static PrefsKey WavesToPrefsKey(ModeType mode)
    {
        switch (mode)
        {
            case ModeType.Survival: return PrefsKey.Stats_WavesSurvival;
            case ModeType.Td: return PrefsKey.Stats_WavesTd;
            case ModeType.Coop: return PrefsKey.Stats_WavesCoop;
            default: throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
        }
    }
}
