/*
 * Holds a named wave and its unit weights; each probability is read-only in the inspector and is
 * filled as a running cumulative value by ArenaUnitsWavesConfig before serialization.
 */
using System;
using UnityEngine;

[Serializable]
public class ArenaUnitsWaveInfo
{
    [SerializeField]
    private string name = "";
    
    [SerializeField]
    private WeightInfo[] weights;
    
    public string Name => name;
    public WeightInfo[] Weights => weights;
    
    [Serializable]
    public struct WeightInfo
    {
        public ArenaUnitType Type => type;
        public float Weight => weight;
        public float Probability => probability;
        
        [SerializeField]
        private ArenaUnitType type;
        
        [SerializeField]
        [CustomAttributes.Positive]
        private float weight;
        
        [SerializeField]
        [CustomAttributes.ReadOnly]
        private float probability;
        
        /// <summary>
        /// The fields have no setters, so updating an entry means replacing the whole struct
        /// through this constructor.
        /// </summary>
        public WeightInfo(ArenaUnitType type, float weight, float probability)
        {
            this.type = type;
            this.weight = weight;
            this.probability = probability;
        }
    }
}
