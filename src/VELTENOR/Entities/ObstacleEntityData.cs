using System;
using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>
    /// A circle that blocks movement. unit is set for arena units (projectiles damage them);
    /// idChanged, if given, is called with the new id when the slot moves on another's destroy.
    /// </summary>
    public struct ObstacleEntityData
    {
        public Vector2 position;
        public float radius;
        public BaseArenaUnitController unit;
        public Action<int> idChanged;
    }
}
