using System;
using UnityEngine;

/// <summary>PlayerPrefs by PrefsKey; bools are stored as 0 and 1.</summary>
public static class SaveTools
{
    public static int GetInt(PrefsKey key, int defaultValue) => PlayerPrefs.GetInt(key.ToString(), defaultValue);

    public static void SetInt(PrefsKey key, int value) => PlayerPrefs.SetInt(key.ToString(), value);

    public static void AddInt(PrefsKey key, int value) => SetInt(key, GetInt(key, 0) + value);

    public static bool GetBool(PrefsKey key, bool defaultValue) => GetInt(key, defaultValue ? 1 : 0) != 0;

    public static void SetBool(PrefsKey key, bool value) => SetInt(key, value ? 1 : 0);

    public static void Save() => PlayerPrefs.Save();

    /// <summary>The mode's key: these PrefsKey names end in the ModeType name.</summary>
    public static PrefsKey HiscoreToPrefsKey(ModeType mode) => (PrefsKey)Enum.Parse(typeof(PrefsKey), "Stats_Hiscore" + mode);

    public static PrefsKey WavesToPrefsKey(ModeType mode) => (PrefsKey)Enum.Parse(typeof(PrefsKey), "Stats_Waves" + mode);
}
