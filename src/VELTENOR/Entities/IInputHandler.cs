using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>One input source of a player; Update runs once per frame before the queries.</summary>
    public interface IInputHandler
    {
        Vector2 MoveDirection(int playerIndex);
        Vector2 AimDirection(int playerIndex);
        Bool UsePerk(int playerIndex);
        Bool UseMelee(int playerIndex);
        Bool UseReload(int playerIndex);
        Bool UseResurrect(int playerIndex);
        Bool BuyTurret(int playerIndex);
        Bool SwapTurretWeapon(int playerIndex);
        void Update(int playerIndex, Vector2 heroPosition);
    }
}
