/*
 * Each frame, reads the hero arrays and, for each hero whose PlayerIndex is 0 to 3, merges that
 * player's handlers into an InputData written back into the hero's slot. The ModeType setter
 * rebuilds the handler lists. OnCreateManager sets it to Survival, so the lists exist before the
 * first update. ReadInput updates then queries each handler in list order: the first non-zero
 * direction is kept and button flags are ORed.
 */
using Unity.Jobs;
using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>
    /// Writes the player heroes' InputData each frame from the gamepad and the keyboard and mouse:
    /// the first non-zero direction wins and the buttons add up.
    /// </summary>
    public sealed class InputSystem : SystemBase
    {
        private const int playersCount = 4;

        /// <summary>
        /// One handler list per player index, 0 to 3, replaced wholesale whenever ModeType is set.
        /// </summary>
        private readonly IInputHandler[][] handlers = new IInputHandler[playersCount][];

        /// <summary>Player 0 plays in every mode; players 1 to 3 only in co-op.</summary>
        public ModeType ModeType
        {
            set
            {
                for (int i = 0; i < playersCount; i++)
                {
                    // The gamepad handler comes first, so in ReadInput its non-zero directions
                    // take precedence over the keyboard and mouse.
                    handlers[i] = i == 0 || value == ModeType.Coop
                        ? new IInputHandler[] { new GamepadHandler(), new KeyboardMouseHandler() }
                        : new IInputHandler[] { new EmptyHandler() };
                }
            }
        }

        public override void OnCreateManager(int capacitys)
        {
            ModeType = ModeType.Survival;
        }

        public override JobHandle OnUpdate(JobHandle inputDeps)
        {
            // The hero arrays are live storage, so writing inputDatas[i] updates the heroes system
            // directly; no job is scheduled, so inputDeps is passed on unchanged.
            SystemsManager.Instance.HeroesSystem.GetDataArraysUnsafe(out HeroArrayData heroesData);
            for (int i = 0; i < heroesData.count; i++)
            {
                int playerIndex = heroesData.heroes[i].PlayerIndex;
                // A hero whose PlayerIndex is outside 0 to 3 keeps whatever InputData it already
                // had.
                if (playerIndex >= 0 && playerIndex < playersCount)
                {
                    heroesData.inputDatas[i] = ReadInput(handlers[playerIndex], playerIndex, heroesData.positions[i]);
                }
            }
            return inputDeps;
        }

        public override void OnDestroyManager()
        {
            // Only drops the handler references; ModeType has to be set again before handlers are
            // read.
            System.Array.Clear(handlers, 0, playersCount);
        }

        private static InputData ReadInput(IInputHandler[] playerHandlers, int playerIndex, Vector2 heroPosition)
        {
            var input = new InputData();
            foreach (IInputHandler handler in playerHandlers)
            {
                // Every handler is updated each frame, even when an earlier one already supplied
                // the directions.
                handler.Update(playerIndex, heroPosition);
                // For example, a gamepad stick at (0, 0) and keys giving (1, 0) yield (1, 0),
                // while a stick at (0.3, 0.9) wins over the keys.
                if (input.moveDirection == Vector2.zero)
                {
                    input.moveDirection = handler.MoveDirection(playerIndex);
                }
                if (input.aimDirection == Vector2.zero)
                {
                    input.aimDirection = handler.AimDirection(playerIndex);
                }
                // Bool is a byte enum with True = 1, so |= makes a button True when any handler
                // reports it.
                input.usePerk |= handler.UsePerk(playerIndex);
                input.useMelee |= handler.UseMelee(playerIndex);
                input.useReload |= handler.UseReload(playerIndex);
                input.useResurrect |= handler.UseResurrect(playerIndex);
                input.buyTurret |= handler.BuyTurret(playerIndex);
                input.swapTurretWeapon |= handler.SwapTurretWeapon(playerIndex);
            }
            return input;
        }
    }
}
