/// <summary>Keys of the saved options and statistics; the name is the PlayerPrefs key.</summary>
public enum PrefsKey
{
    Settings_Brightness,
    Settings_Chat,
    Settings_MusicVolume,
    Settings_SoundsVolume,
    Stats_StatViews,
    Stats_HiscoreSurvival,
    Stats_HiscoreTd,
    Stats_HiscoreCoop,
    Stats_WavesSurvival,
    Stats_WavesTd,
    Stats_WavesCoop,
    Stats_MaxLevel,
    Stats_BestTime,
    Stats_TotalTime,
    Stats_Travelled,
    Stats_ZombieKills,
    Stats_HealthBoxes,
    Stats_PerksUsage,
    Stats_TurretSpawns,
    Stats_Revives
}
