/*
 * Picks a random spot inside the arena where a circle of the given radius, plus a clearance,
 * overlaps no entity held by the five systems. It reads each system's arrays once, then samples up
 * to 30 points and returns the first free one.
 */
using Unity.Collections;
using UnityEngine;
using VELTENOR.Entities;

public static class ObstaclesTools
{
    private const int maxTries = 30;

    /// <summary>A random spot in the arena clear of obstacles, heroes, the bunker and bonuses; false if none.</summary>
    public static bool FindPosition(out Vector2 position, float radius)
    {
        // Shrinking by the radius keeps the whole circle inside the arena; a radius larger than
        // the arena leaves 0, so every try lands on the centre.
        float arenaRadius = Mathf.Max(0, HexManager.Instance.ArenaRadius - radius);
        // The clearance widens only the overlap test, not the arena limit.
        float freeRadius = radius + HexManager.Instance.FreeSpotClearance;
        SystemsManager systems = SystemsManager.Instance;
        systems.ObstaclesSystem.GetDataArraysUnsafe(out ObstacleArrayData obstacles);
        systems.HeroObstaclesSystem.GetDataArraysUnsafe(out ObstacleArrayData heroObstacles);
        systems.HeroesSystem.GetDataArraysUnsafe(out HeroArrayData heroes);
        systems.BunkerSystem.GetDataArraysUnsafe(out BunkerArrayData bunker);
        systems.BonusesSystem.GetDataArraysUnsafe(out BonusArrayData bonuses);
        for (int i = 0; i < maxTries; i++)
        {
            float angle = Random.Range(0f, 2f * Mathf.PI);
            // The square root spreads the tries evenly over the disc.
            position = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * arenaRadius * Mathf.Sqrt(Random.value);
            if (IsFree(position, freeRadius, obstacles.count, obstacles.positions, obstacles.radiuses) &&
                IsFree(position, freeRadius, heroObstacles.count, heroObstacles.positions, heroObstacles.radiuses) &&
                IsFree(position, freeRadius, heroes.count, heroes.positions, heroes.radiuses) &&
                IsFree(position, freeRadius, bunker.count, bunker.positions, bunker.radiuses) &&
                IsFree(position, freeRadius, bonuses.count, bonuses.positions, bonuses.radiuses))
            {
                return true;
            }
        }
        // After 30 failed tries the out value is zero, so the caller must check the returned bool.
        position = Vector2.zero;
        return false;
    }

    private static bool IsFree(Vector2 position, float radius, int count, NativeArray<Vector2> positions, NativeArray<float> radiuses)
    {
        return Tools.GetFirstCollisionIndex(position, radius, count, positions, radiuses) < 0;
    }
}
