using System;
using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>A blocking circle; idChanged gets the new id when another's destroy moves its slot.</summary>
    public struct ObstacleEntityData
    {
        public Vector2 position;
        public float radius;
        public BaseArenaUnitController unit;
        public Action<int> idChanged;
    }
}
