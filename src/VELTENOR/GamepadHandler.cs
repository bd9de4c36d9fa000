/*
 * Reads one player's gamepad through Unity's named input axes and buttons, with each name built by
 * InputTools from the player index. Directions come straight from the axis values on every call,
 * and action queries report only the frame in which a button goes down. The handler holds no state
 * of its own, so its Update has nothing to do.
 */
using UnityEngine;

namespace VELTENOR
{
    namespace Entities
    {
        public class GamepadHandler : IInputHandler
        {
            public Vector2 MoveDirection(int playerIndex)
            {
                // The two axes are not normalized together: a full diagonal push of 1 on each axis
                // gives a vector of length about 1.41.
                return new Vector2(Input.GetAxis(InputTools.MoveHorizontalName(playerIndex)), Input.GetAxis(InputTools.MoveVerticalName(playerIndex)));
            }

            public Vector2 AimDirection(int playerIndex)
            {
                return new Vector2(Input.GetAxis(InputTools.AimHorizontalName(playerIndex)), Input.GetAxis(InputTools.AimVerticalName(playerIndex)));
            }

            public Bool UsePerk(int playerIndex)
            {
                // GetButtonDown is true only in the frame the button is pressed, so holding it
                // down yields one Bool.True, not one per frame.
                if (!Input.GetButtonDown(InputTools.ShowPerksName(playerIndex)))
                {
                    return Bool.False;
                }
                return Bool.True;
            }

            public Bool UseMelee(int playerIndex)
            {
                if (!Input.GetButtonDown(InputTools.MeleeName(playerIndex)))
                {
                    return Bool.False;
                }
                return Bool.True;
            }

            public Bool UseReload(int playerIndex)
            {
                if (!Input.GetButtonDown(InputTools.RelaodName(playerIndex)))
                {
                    return Bool.False;
                }
                return Bool.True;
            }
            public Bool UseResurrect(int playerIndex)
            {
                if (!Input.GetButtonDown(InputTools.ResurrectName(playerIndex)))
                {
                    return Bool.False;
                }
                return Bool.True;
            }

            public Bool BuyTurret(int playerIndex)
            {
                if (!Input.GetButtonDown(InputTools.BuyTurretName(playerIndex)))
                {
                    return Bool.False;
                }
                return Bool.True;
            }

            public Bool SwapTurretWeapon(int playerIndex)
            {
                if (!Input.GetButtonDown(InputTools.SwapTurretWeaponName(playerIndex)))
                {
                    return Bool.False;
                }
                return Bool.True;
            }

            /// <summary>
            /// Empty because every query reads Unity input at call time.
            /// </summary>
            public void Update(int playerIndex, Vector2 heroPosition)
            {
            }
        }
    }
}
