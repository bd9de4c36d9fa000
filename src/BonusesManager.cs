/*
 * Keeps one pool per bonus prefab. While resumed it adds frame time to a timer, and once the
 * cooldown has run out and fewer than maxBonuses are out, it spawns a random kind at a free spot.
 * Each spawned bonus is listed in spawnedBonuses and registered in BonusesSystem under its
 * EntityId; Release undoes both and returns the bonus to its kind's pool. The manager starts
 * paused, and Reset releases every bonus and restarts the timer.
 */
using System.Collections.Generic;
using UnityEngine;
using VELTENOR.Entities;

/// <summary>Drops a random bonus at a free spot on a timer while resumed, up to a limit.</summary>
public class BonusesManager : SceneSingletonBehaviour<BonusesManager>
{
    [Header("Bonuses prefabs")]
    [SerializeField]
    private BonusController[] bonusesPrefabs;

    [Header("Spawn settings")]
    [SerializeField]
    private float spawnCooldown = 10f;
    [SerializeField]
    private int maxBonuses = 2;

    [Header("Pool settings")]
    [SerializeField]
    private int bonusesPoolsInitialSize = 1;

    [Header("Dev"), SerializeField, CustomAttributes.ReadOnly]
    private bool paused = true;

    private Pool<BonusController>[] pools;
    private readonly List<BonusController> spawnedBonuses = new List<BonusController>();
    private float currentSpawnCooldown;

    protected override void Init()
    {
        pools = new Pool<BonusController>[bonusesPrefabs.Length];
        for (int i = 0; i < pools.Length; i++)
        {
            BonusController prefab = bonusesPrefabs[i];
            // Copied on each pass so that each factory lambda tags its bonuses with its own pool
            // index, which Release uses to pick the pool.
            int kind = i;
            pools[i] = new Pool<BonusController>(
                bonusesPoolsInitialSize,
                () =>
                {
                    var bonus = Instantiate(prefab, transform);
                    bonus.Kind = kind;
                    return bonus;
                },
                value => Destroy(value.gameObject),
                value => value.gameObject.SetActive(true),
                value => value.gameObject.SetActive(false));
        }
    }

    public IEnumerable<BonusController> AliveBonuses
    {
        get
        {
            // Walks backwards, so a caller can Release the current bonus during enumeration
            // without skipping the next one.
            for (int i = spawnedBonuses.Count - 1; i >= 0; i--)
            {
                yield return spawnedBonuses[i];
            }
        }
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        // With no prefabs there is no kind to pick, and a zero deltaTime holds the timer still.
        if (paused || deltaTime == 0 || pools.Length == 0)
        {
            return;
        }
        currentSpawnCooldown += deltaTime;
        // As with the arena units, a failed try (no free spot) retries next frame.
        if (currentSpawnCooldown >= spawnCooldown && spawnedBonuses.Count < maxBonuses && Spawn(Random.Range(0, pools.Length)))
        {
            // The timer resets only after a successful spawn, so once the cooldown has passed, a
            // bonus appears as soon as there is both a spot and room under the limit.
            currentSpawnCooldown = 0;
        }
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    public void Reset()
    {
        for (int i = spawnedBonuses.Count - 1; i >= 0; i--)
        {
            Release(spawnedBonuses[i]);
        }
        currentSpawnCooldown = 0;
    }

    public void Release(BonusController bonus)
    {
        // A bonus that is no longer listed is ignored, so a timeout and a pickup in the same frame
        // cannot free it twice.
        if (!spawnedBonuses.Remove(bonus))
        {
            return;
        }
        bonus.PrepareToFinish();
        int id = bonus.EntityId;
        BonusesSystem system = SystemsManager.Instance.BonusesSystem;
        system.DestroyEntity(new Entity(id));
        system.GetDataArraysUnsafe(out BonusArrayData bonuses);
        // If slot id still exists after the removal, another bonus now sits there; its EntityId is
        // set to id so that its own Release frees the right slot.
        if (id < bonuses.count)
        {
            bonuses.bonuses[id].EntityId = id;
        }
        pools[bonus.Kind].Release(bonus);
    }

    private bool Spawn(int kind)
    {
        // With no free spot nothing is taken from the pool, and returning false keeps the cooldown
        // expired.
        if (!ObstaclesTools.FindPosition(out Vector2 position, bonusesPrefabs[kind].Radius))
        {
            return false;
        }
        BonusController bonus = pools[kind].GetNewObject();
        bonus.transform.localPosition = position.XAY(0);
        bonus.PrepareToStart();
        spawnedBonuses.Add(bonus);
        BonusesSystem system = SystemsManager.Instance.BonusesSystem;
        system.GetDataArraysUnsafe(out BonusArrayData bonuses);
        // Takes the next slot, the current count; for example, with one bonus out the new one gets
        // id 1.
        bonus.EntityId = bonuses.count;
        var data = new BonusEntityData { position = position, radius = bonus.Radius, bonus = bonus };
        system.CreateEntity(new Entity(bonus.EntityId), ref data);
        return true;
    }
}
