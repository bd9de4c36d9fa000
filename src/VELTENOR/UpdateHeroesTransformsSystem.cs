/*
 * Copies each hero's 2D state into its transform each frame, for alive and dead heroes alike,
 * without scheduling jobs. The position gets a height looked up in the hex grid, and the rotation
 * gets a yaw taken from the heading.
 */
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

namespace VELTENOR
{
    namespace Entities
    {
        public class UpdateHeroesTransformsSystem : SystemBase
        {
            /// <summary>
            /// Hex heights are stored row by row in an 81 by 81 grid.
            /// </summary>
            const int GridSize = 81;

            public override void OnCreateManager(int capacitys)
            {
            }

            public override JobHandle OnUpdate(JobHandle inputDeps)
            {
                HeroArrayData aliveHeroesData;
                SceneSingletonBehaviour<SystemsManager>.Instance.HeroesSystem.GetDataArraysUnsafe(out aliveHeroesData);

                HeroArrayData deadHeroesData;
                SceneSingletonBehaviour<SystemsManager>.Instance.DeadHeroesSystem.GetDataArraysUnsafe(out deadHeroesData);

                HexagonArrayData hexes;
                SceneSingletonBehaviour<HexManager>.Instance.GetHexesDataArraysUnsafe(out hexes);

                UpdateTransforms(ref aliveHeroesData, ref hexes);
                UpdateTransforms(ref deadHeroesData, ref hexes);
                return inputDeps;
            }

            public override void OnDestroyManager()
            {

            }

            private void UpdateTransforms(ref HeroArrayData heroesData, ref HexagonArrayData hexes)
            {
                for (int i = 0; i < heroesData.count; i++)
                {
                    Vector2 heroPosition = heroesData.positions[i];
                    Vector2 heroHeading = heroesData.headings[i];
                    float heroHeight = 0;

                    Vector2 heroPosQR = HexTools.PosToQR(heroPosition);
                    // Cells outside the grid leave the height at 0, and the float coordinates are
                    // truncated by the cast. Example: QR (3, 5) reads heights[3 * 81 + 5], which
                    // is heights[248].
                    if(heroPosQR.x >= 0 && heroPosQR.y >= 0 && heroPosQR.x < GridSize && heroPosQR.y < GridSize)
                    {
                        heroHeight = hexes.heights[(int)heroPosQR.x * GridSize + (int)heroPosQR.y];
                    }

                    heroesData.transforms[i].localPosition = MathTools.XAY(heroPosition, heroHeight);
                    // Atan2(x, y) measures the angle from the +y heading axis: heading (0, 1)
                    // gives 0 degrees and (1, 0) gives 90.
                    heroesData.transforms[i].localRotation = Quaternion.Euler(0, Mathf.Rad2Deg * Mathf.Atan2(heroHeading.x, heroHeading.y), 0);
                }
            }
        }
    }
}
