/*
 * Owns four pooled player heroes, created once in Init and left inactive until spawned, plus
 * doppelgangers made on demand. Each spawned player hero has an entity in the alive or the dead
 * heroes system. heroSystems and entities record which system and which id, and a null system
 * means the hero is not in play. Update watches each hero's IsAlive and moves its entity across,
 * ending its perks and announcing deaths and revives. The systems reuse ids by swapping their last
 * slot into a freed one, so destroys go through a helper that repairs the stored id of a player
 * hero that moved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using VELTENOR.Entities;

/// <summary>Holds the four player heroes and keeps each one in play in the alive or the dead heroes system.</summary>
public class HeroesManager : SceneSingletonBehaviour<HeroesManager>
{
    private const int PlayersCount = 4;

    [Header("Prefabs")]
    [SerializeField] private HeroController heroPrefab;

    [Header("Positions")]
    [SerializeField] private Vector2[] defaultHeroPositions = new Vector2[PlayersCount];
    [SerializeField] private Vector2[] defaultCoopHeroPositions = new Vector2[PlayersCount];

    /// <summary>
    /// Parallel arrays indexed by player index.
    /// </summary>
    private readonly HeroController[] heroes = new HeroController[PlayersCount];
    private readonly HeroesSystem[] heroSystems = new HeroesSystem[PlayersCount];
    private readonly Entity[] entities = new Entity[PlayersCount];

    protected override void Init()
    {
        for (int i = 0; i < PlayersCount; i++)
        {
            // Created once under this object; InstantiateHero reactivates these instead of
            // creating new ones.
            heroes[i] = Instantiate(heroPrefab, transform, false);
            heroes[i].Init(i);
            heroes[i].gameObject.SetActive(false);
        }
    }

    public IEnumerable<HeroController> AllPlayerHeroes => heroes;
    /// <summary>
    /// Both filters require a system entry, so a hero not in play counts as neither alive nor dead.
    /// </summary>
    public IEnumerable<HeroController> AlivePlayerHeroes => heroes.Where((hero, i) => heroSystems[i] != null && hero.IsAlive);
    public IEnumerable<HeroController> DeadPlayerHeroes => heroes.Where((hero, i) => heroSystems[i] != null && !hero.IsAlive);
    public IEnumerable<HeroController> AliveNontransformedPlayerHeroes => AlivePlayerHeroes.Where(hero => !hero.PolymorphicEnambled);

    public HeroController GetHero(int index) => heroes[index];

    public Vector2 GetDefaultHeroPosition(int index) => defaultHeroPositions[index];

    public Vector2 GetDefaultCoopHeroPosition(int index) => defaultCoopHeroPositions[index];

    public HeroController InstantiateHero(int index, Vector2 position)
    {
        // Any earlier entity of this player is removed first, so a respawn never leaves two
        // entities.
        DestroyHero(index);

        var hero = heroes[index];
        hero.gameObject.SetActive(true);
        // ResetState must come before GetEntityData, which reads the Priority that it restores.
        hero.ResetState();
        hero.transform.localPosition = position.XAY(0);
        hero.transform.localRotation = Quaternion.identity;

        var data = GetEntityData(hero, position);
        CreateEntity(index, SystemsManager.Instance.HeroesSystem, ref data);
        return hero;
    }

    /// <summary>A hero without a player beside the given one, aiming with the same weapon type, until DestroyDoppelganger.</summary>
    public HeroController InstantiateDoppelganger(HeroController hero)
    {
        // A fresh instance with PlayerIndex -1, tracked only by the system's arrays and never by
        // heroSystems or entities.
        var doppelganger = Instantiate(heroPrefab, transform, false);
        doppelganger.ResetState();
        doppelganger.AimingEnabled = true;
        // Gets the same weapon type, not timed; a hero without a weapon passes None.
        doppelganger.SetWeapon(hero.GetWeapon() != null ? hero.GetWeapon().Type : WeaponType.None, false);
        var position = hero.Position + Vector2.right * hero.Config.Radius * 2;
        doppelganger.transform.localPosition = position.XAY(0);

        var data = GetEntityData(doppelganger, position);
        CreateEntity(SystemsManager.Instance.HeroesSystem, ref data);
        return doppelganger;
    }

    public void DestroyDoppelganger(HeroController doppelganger)
    {
        var system = SystemsManager.Instance.HeroesSystem;
        system.GetDataArraysUnsafe(out HeroArrayData arrays);
        // The current id is searched for in the system's hero array, since ids shift when others
        // are destroyed.
        DestroyEntity(system, new Entity(Array.IndexOf(arrays.heroes, doppelganger, 0, arrays.count)));
        Destroy(doppelganger.gameObject);
    }

    public void DestroyHero(int index)
    {
        // Acts only on a hero in play; Despawn clears the alive state and the weapon before the
        // object is deactivated.
        if (heroSystems[index] != null)
        {
            DestroyEntity(index);
            heroes[index].Despawn();
            heroes[index].gameObject.SetActive(false);
        }
    }

    public void ResurrectHero(HeroController hero, float health)
    {
        // Living heroes are skipped, so each revive is counted once.
        if (!hero.IsAlive)
        {
            hero.Resurrect(health);
            GameStatisticManager.Instance.AddRevives(1);
        }
    }

    public void Reset()
    {
        for (int i = 0; i < PlayersCount; i++)
        {
            DestroyHero(i);
        }
    }

    /// <summary>Moves heroes whose IsAlive changed into the matching system; Kill runs inside the systems' loops.</summary>
    private void Update()
    {
        for (int i = 0; i < PlayersCount; i++)
        {
            if (heroSystems[i] == null)
            {
                continue;
            }

            bool inAliveSystem = heroSystems[i] == SystemsManager.Instance.HeroesSystem;
            if (inAliveSystem && !heroes[i].IsAlive)
            {
                MoveEntity(i, SystemsManager.Instance.DeadHeroesSystem);
                // Every perk class is finished for the dead hero.
                foreach (PerkClassType type in Enum.GetValues(typeof(PerkClassType)))
                {
                    PerksManager.Instance.FinishActivePerks(heroes[i], type);
                }

                Announce(heroes[i], LocalizationKey.ANNOUNCER_DIED, LocalizationKey.ANNOUNCER_ALLY_DIED);
            }
            else if (!inAliveSystem && heroes[i].IsAlive)
            {
                MoveEntity(i, SystemsManager.Instance.HeroesSystem);
                Announce(heroes[i], LocalizationKey.ANNOUNCER_REVIVE, LocalizationKey.ANNOUNCER_ALLY_REVIVED);
            }
        }
    }

    private void Announce(HeroController hero, LocalizationKey ownKey, LocalizationKey allyKey)
    {
        for (int i = 0; i < PlayersCount; i++)
        {
            if (heroSystems[i] != null)
            {
                // Each player in play gets the own message if it is this hero and the ally message
                // otherwise; player index 0 maps to TiltFive index 1.
                AnnouncerManager.Instance.Add(LocalizationManager.Instance.Get(heroes[i] == hero ? ownKey : allyKey), (TiltFive.PlayerIndex)(i + 1));
            }
        }
    }

    private void MoveEntity(int index, HeroesSystem system)
    {
        // The data is read before the destroy frees the id. Speed and pending damage are cleared
        // so nothing carries over into the new system.
        heroSystems[index].GetEntityData(entities[index], out HeroEntityData data);
        DestroyEntity(index);
        data.speed = 0;
        data.damageData = Tools.defaultDamageData;
        CreateEntity(index, system, ref data);
    }

    private static HeroEntityData GetEntityData(HeroController hero, Vector2 position)
    {
        // Heading starts up, and the hash comes from the object's identity rather than its
        // contents.
        return new HeroEntityData
        {
            position = position,
            heading = Vector2.up,
            radius = hero.Config.Radius,
            collisionLayer = CollisionLayer.Hero,
            priority = hero.Priority,
            hash = RuntimeHelpers.GetHashCode(hero),
            damageData = Tools.defaultDamageData,
            transform = hero.transform,
            hero = hero
        };
    }

    private void CreateEntity(int index, HeroesSystem system, ref HeroEntityData data)
    {
        heroSystems[index] = system;
        entities[index] = CreateEntity(system, ref data);
    }

    private static Entity CreateEntity(HeroesSystem system, ref HeroEntityData data)
    {
        system.GetDataArraysUnsafe(out HeroArrayData arrays);
        // A new entity takes the slot at the current count.
        var entity = new Entity(arrays.count);
        system.CreateEntity(entity, ref data);
        return entity;
    }

    private void DestroyEntity(int index)
    {
        DestroyEntity(heroSystems[index], entities[index]);
        heroSystems[index] = null;
    }

    /// <summary>The system swaps its last slot into the freed one, so the player hero that was last takes the freed id.</summary>
    private void DestroyEntity(HeroesSystem system, Entity entity)
    {
        system.GetDataArraysUnsafe(out HeroArrayData arrays);
        // The last hero is read before the destroy, because it is the one that moves into the
        // freed slot. If it is a player hero tracked in this system, its stored id becomes the
        // freed one. If the destroyed entity was itself the last, this just rewrites its own old
        // id.
        var lastHero = arrays.heroes[arrays.count - 1];
        system.DestroyEntity(entity);
        if (lastHero.PlayerIndex >= 0 && heroSystems[lastHero.PlayerIndex] == system)
        {
            entities[lastHero.PlayerIndex] = entity;
        }
    }
}
