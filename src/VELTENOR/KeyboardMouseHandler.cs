/*
 * Reads a player's movement from named input axes and takes action presses from button-down
 * events, but produces aim in Update instead of at query time. For player 0, holding the shoot
 * button casts a ray from the main camera through the mouse cursor onto a horizontal plane and
 * aims from the hero toward the hit point. Other players use their aim axes. AimDirection only
 * returns the value stored by the latest Update, so Update has to run before it each frame.
 */
using UnityEngine;

namespace VELTENOR
{
    namespace Entities
    {
        public class KeyboardMouseHandler : IInputHandler
        {
            /// <summary>
            /// Horizontal plane facing up through height 1.5, which the cursor ray is intersected
            /// with.
            /// </summary>
            Plane plane = new Plane(Vector3.up, new Vector3(0, 1.5f, 0));
            /// <summary>
            /// One field for all players: AimDirection returns the last stored value whatever index
            /// it is given.
            /// </summary>
            Vector2 aimDirection = Vector2.zero;

            public Vector2  MoveDirection(int playerIndex)
            {
                return new Vector2(Input.GetAxis(InputTools.MoveHorizontalName(playerIndex)), Input.GetAxis(InputTools.MoveVerticalName(playerIndex)));
            }

            public Vector2 AimDirection(int playerIndex)
            {
                return aimDirection;
            }

            public Bool UsePerk(int playerIndex)
            {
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
                if(!Input.GetButtonDown(InputTools.RelaodName(playerIndex)))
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

            public void Update(int playerIndex, Vector2 heroPosition)
            {
                var shoot = Input.GetButton(InputTools.ShootName(playerIndex));
                // Cleared first so that player 0 aims nowhere when shoot is not held or the ray
                // misses the plane.
                aimDirection = Vector2.zero;
                if (playerIndex == 0)
                {
                    if (shoot)
                    {
                        Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
                        float distanceToP;
                        if(this.plane.Raycast(ray, out distanceToP))
                        {
                            Vector3 cursorPosition = ray.GetPoint(distanceToP);
                            // The local shadows the field, hence this. on the next line. Example:
                            // a hero at (2, 3) and a cursor hit at x 5, z 7 give (3, 4),
                            // normalized to (0.6, 0.8).
                            var aimDirection = new Vector2(cursorPosition.x, cursorPosition.z) - heroPosition;
                            this.aimDirection = aimDirection.normalized;
                        }
                    }
                }
                else
                {
                    // Raw axis values, unnormalized and set whether or not shoot is held.
                    aimDirection = new Vector2(Input.GetAxis(InputTools.AimHorizontalName(playerIndex)), Input.GetAxis(InputTools.AimVerticalName(playerIndex)));
                }
            }
        }
    }
}
