/*
 * Stores the wave list and, whenever Unity serializes the asset, recomputes each wave's cumulative
 * probabilities from its weights for ArenaUnitsManager's random pick.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ArenaUnitsWavesConfig", menuName = "ScriptableObjects/ArenaUnitsWavesConfig")]
public class ArenaUnitsWavesConfig : ScriptableObject, ISerializationCallbackReceiver
{
    [SerializeField]
    private ArenaUnitsWaveInfo[] waves;

    public ArenaUnitsWaveInfo[] Waves => waves;
    
    public void OnAfterDeserialize() { }
    
    public void OnBeforeSerialize()
    {
        if (waves != null && waves.Length > 0)
        {
            for (int waveIndex = 0; waveIndex < waves.Length; ++waveIndex)
            {
                float totalWeights = 0.0f;
                float probability = 0.0f;
                for (int weightIndex = 0; weightIndex < waves[waveIndex].Weights.Length; ++weightIndex)
                {
                    // A zero weight is replaced by 1, so no entry is left without a share of the
                    // total.
                    if (waves[waveIndex].Weights[weightIndex].Weight == 0.0f) {
                        waves[waveIndex].Weights[weightIndex] = new ArenaUnitsWaveInfo.WeightInfo(
                            waves[waveIndex].Weights[weightIndex].Type, 1.0f, 0.0f);
                    }
                    totalWeights += waves[waveIndex].Weights[weightIndex].Weight;
                }
                for (int weightIndex = 0; weightIndex < waves[waveIndex].Weights.Length; ++weightIndex)
                {
                    // Example: weights 1, 1 and 2 sum to 4 and give 0.25, 0.5 and 1.0.
                    probability += waves[waveIndex].Weights[weightIndex].Weight / totalWeights;
                    // The last entry is set to exactly 1 so float rounding in the sum cannot leave
                    // a top range that no entry covers.
                    waves[waveIndex].Weights[weightIndex] = new ArenaUnitsWaveInfo.WeightInfo(
                        waves[waveIndex].Weights[weightIndex].Type,
                        waves[waveIndex].Weights[weightIndex].Weight,
                        weightIndex == waves[waveIndex].Weights.Length - 1 ? 1.0f : probability
                    );
                }
            }
        }
    }
}
