/*
 * Each frame while the arsenal is started and not paused, checks every alive hero against the
 * weapon spots. The hero gets the first weapon within reach that it is not already holding.
 * StartArsenal sets started and clears paused, while Reset (called from Init) and FinishArsenal
 * only clear started.
 */
using System;
using CustomAttributes;
using UnityEngine;

/// <summary>Weapons lying at fixed spots during Prepare; a hero who walks onto one takes it.</summary>
public class ArsenalManager : SceneSingletonBehaviour<ArsenalManager>
{
    [Serializable]
    private class ArsenalItem
    {
        public WeaponType type;
        public Vector2 position;
    }

    [Header("Weapons to pick up")]
    [SerializeField] private ArsenalItem[] items;
    [SerializeField] private float pickupRadius;

    [Header("Dev")]
    [SerializeField, ReadOnly] private bool paused = true;

    private bool started;

    protected override void Init()
    {
        Reset();
    }

    public void StartArsenal()
    {
        started = true;
        paused = false;
    }

    public void FinishArsenal() => started = false;

    public void Pause() => paused = true;

    public void Resume() => paused = false;

    public void Reset() => started = false;

    private void Update()
    {
        if (!started || paused)
        {
            return;
        }

        foreach (var hero in HeroesManager.Instance.AlivePlayerHeroes)
        {
            // Reach adds the hero's radius and is compared squared: with pickupRadius 0.6 and
            // radius 0.5, a squared distance of at most 1.21 picks the weapon up.
            var reach = pickupRadius + hero.Config.Radius;
            foreach (var item in items)
            {
                if (hero.GetWeapon()?.Type != item.type && (item.position - hero.Position).sqrMagnitude <= reach * reach)
                {
                    hero.SetWeapon(item.type, false);
                    // At most one weapon changes per hero per frame.
                    break;
                }
            }
        }
    }
}
