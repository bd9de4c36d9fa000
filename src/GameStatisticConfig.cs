using UnityEngine;

/// <summary>Level thresholds and the factors that turn a round's results into score.</summary>
[CreateAssetMenu(fileName = "GameStatisticConfig", menuName = "ScriptableObjects/GameStatisticConfig")]
public class GameStatisticConfig : ScriptableObject
{
    /// <summary>Total xp for each level after the first (entry 0 reaches level 2).</summary>
    [Header("Levels")]
    [SerializeField] private float[] levelThresholds;

    [Header("Score factors")]
    [SerializeField] private int scorePerWave;
    [SerializeField] private int scorePerLevel;
    [SerializeField] private int scorePerSecond;
    [SerializeField] private int scorePerAccuracyPercent;
    [SerializeField] private float scorePerXp;

    public float[] LevelThresholds => levelThresholds;
    public int ScorePerWave => scorePerWave;
    public int ScorePerLevel => scorePerLevel;
    public int ScorePerSecond => scorePerSecond;
    public int ScorePerAccuracyPercent => scorePerAccuracyPercent;
    public float ScorePerXp => scorePerXp;
}
