using System;
using CustomAttributes;
using UnityEngine;

/// <summary>
/// Weapons lying at fixed spots around the start during Prepare; a hero who walks onto one takes
/// it. The spots stay, so every hero can arm and change its choice.
/// </summary>
public class ArsenalManager : SceneSingletonBehaviour<ArsenalManager>
{
    [Serializable]
    private class ArsenalItem
    {
        public WeaponType type;
        public Vector2 position;
    }

    [Header("Weapons to pick up")]
    [SerializeField]
    private ArsenalItem[] items;
    [SerializeField]
    private float pickupRadius;

    [Header("Dev")]
    [SerializeField]
    [ReadOnly]
    private bool paused = true;

    private bool started;

    protected override void Init()
    {
        Reset();
    }

    /// <summary>
    /// Lays the weapons out; pickups work until FinishArsenal.
    /// </summary>
    public void StartArsenal()
    {
        started = true;
        paused = false;
    }

    public void FinishArsenal()
    {
        started = false;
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
        started = false;
    }

    private void Update()
    {
        if (!started || paused)
        {
            return;
        }

        foreach (var hero in HeroesManager.Instance.AlivePlayerHeroes)
        {
            var heroPosition = hero.Position;
            var reach = pickupRadius + hero.Config.Radius;
            foreach (var item in items)
            {
                var heroWeapon = hero.GetWeapon();
                if ((heroWeapon == null || heroWeapon.Type != item.type) && (item.position - heroPosition).sqrMagnitude <= reach * reach)
                {
                    hero.SetWeapon(item.type, false);
                    break;
                }
            }
        }
    }
}
