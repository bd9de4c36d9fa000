using Unity.Collections;
using UnityEngine;
using VELTENOR.Entities;

public static class Tools
{
    /// <summary>An empty damage slot; receivers are reset to this every frame.</summary>
    public static readonly DamageData defaultDamageData = new DamageData { freezing = 1 };

    public static void AddDamage(NativeArray<DamageData> damageDatas, int index, float damage, float freezing)
    {
        DamageData data = damageDatas[index];
        data.attacksCount++;
        data.damage += damage;
        data.freezing = Mathf.Min(data.freezing, freezing);
        damageDatas[index] = data;
    }

    /// <summary>Index of the first circle the given circle overlaps, or -1.</summary>
    public static int GetFirstCollisionIndex(Vector2 position, float radius, int count, NativeArray<Vector2> positions, NativeArray<float> radiuses)
    {
        for (int i = 0; i < count; i++)
        {
            float distance = radius + radiuses[i];
            if ((positions[i] - position).sqrMagnitude < distance * distance)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Where a circle moved by delta may end: one it would enter pushes it to its rim, so it slides,
    /// and it stays if that lands it in another. Circles it overlaps (but itself) stop it going deeper.
    /// </summary>
    public static Vector2 AvoidCollisions(Vector2 position, Vector2 delta, float radius, int count, NativeArray<Vector2> positions, NativeArray<float> radiuses)
    {
        const float selfDistanceSqr = 0.0001f;
        Vector2 target = position + delta;
        for (int i = 0; i < count; i++)
        {
            float distance = radius + radiuses[i];
            Vector2 offset = target - positions[i];
            if (offset.sqrMagnitude >= distance * distance)
            {
                continue;
            }
            Vector2 startOffset = position - positions[i];
            if (startOffset.sqrMagnitude < distance * distance)
            {
                if (startOffset.sqrMagnitude > selfDistanceSqr && offset.sqrMagnitude < startOffset.sqrMagnitude)
                {
                    // Keeps only the sideways part of the move.
                    Vector2 normal = startOffset.normalized;
                    Vector2 move = target - position;
                    target = position + move - normal * Vector2.Dot(move, normal);
                }
                continue;
            }
            target = positions[i] + (offset.sqrMagnitude > selfDistanceSqr ? offset.normalized : startOffset.normalized) * distance;
        }
        for (int i = 0; i < count; i++)
        {
            float distance = radius + radiuses[i];
            if ((target - positions[i]).sqrMagnitude < distance * distance * 0.999f && (position - positions[i]).sqrMagnitude >= distance * distance)
            {
                return position;
            }
        }
        return target;
    }

    /// <summary>Position of the living zombie or rhino nearest to the point.</summary>
    public static bool FindNearestZombiePosition(Vector2 position, out Vector2 zombiePosition)
    {
        SystemsManager.Instance.ZombiesSystem.GetDataArraysUnsafe(out ZombieArrayData zombies);
        SystemsManager.Instance.RhinosSystem.GetDataArraysUnsafe(out RhinoArrayData rhinos);
        float bestDistanceSqr = float.MaxValue;
        zombiePosition = Vector2.zero;
        for (int i = 0; i < zombies.count; i++)
        {
            float distanceSqr = (zombies.positions[i] - position).sqrMagnitude;
            if (zombies.zombies[i].IsAlive && distanceSqr < bestDistanceSqr)
            {
                bestDistanceSqr = distanceSqr;
                zombiePosition = zombies.positions[i];
            }
        }
        for (int i = 0; i < rhinos.count; i++)
        {
            float distanceSqr = (rhinos.positions[i] - position).sqrMagnitude;
            if (rhinos.rhinos[i].IsAlive && distanceSqr < bestDistanceSqr)
            {
                bestDistanceSqr = distanceSqr;
                zombiePosition = rhinos.positions[i];
            }
        }
        return bestDistanceSqr < float.MaxValue;
    }
}
