/*
 * Implements the input interface as a source that produces nothing: both direction queries return
 * the zero vector, every action query returns Bool.False whatever player index is passed, and
 * Update ignores its arguments. The handler therefore keeps no state, and any caller reading it
 * sees no movement, no aim and no pressed button.
 */
using UnityEngine;

namespace VELTENOR
{
    namespace Entities
    {
        public sealed class EmptyHandler : IInputHandler
        {
            Vector2 IInputHandler.AimDirection(int playerIndex)
            {
                return Vector2.zero;
            }

            Vector2 IInputHandler.MoveDirection(int playerIndex)
            {
                return Vector2.zero;
            }

            Bool IInputHandler.BuyTurret(int playerIndex)
            {
                return Bool.False;
            }

            Bool IInputHandler.SwapTurretWeapon(int playerIndex)
            {
                return Bool.False;
            }

            Bool IInputHandler.UseMelee(int playerIndex)
            {
                return Bool.False;
            }

            Bool IInputHandler.UsePerk(int playerIndex)
            {
                return Bool.False;
            }

            Bool IInputHandler.UseReload(int playerIndex)
            {
                return Bool.False;
            }

            Bool IInputHandler.UseResurrect(int playerIndex)
            {
                return Bool.False;
            }

            /// <summary>
            /// Nothing to refresh, since every query above returns a constant.
            /// </summary>
            void IInputHandler.Update(int playerIndex, Vector2 heroPosition)
            {
            }
        }
    }
}
