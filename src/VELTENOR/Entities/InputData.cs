using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>
    /// One frame of a player's input, written by InputSystem.
    /// </summary>
    public struct InputData
    {
        public Vector2 moveDirection;
        public Vector2 aimDirection;
        public Bool usePerk;
        public Bool useMelee;
        public Bool useReload;
        public Bool useResurrect;
        public Bool buyTurret;
        public Bool swapTurretWeapon;
    }
}
