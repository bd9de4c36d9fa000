/*
 * One hero's input for a frame: two directions plus Bool flags that InputSystem ORs across
 * handlers.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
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
