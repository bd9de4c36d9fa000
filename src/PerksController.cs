/*
 * Manages one player's perks: which perks the current game mode offers, which timed perks are
 * running, and the HUD icons that show them. SetGameMode and Reset rebuild the supported list from
 * the config and then derive the random and restorable lists from it, so that order matters.
 * Activating a perk creates a handler through CreateHandler and starts it. Perks with a positive,
 * finite duration are then tracked as ActivePerk entries whose list index matches a HUD panel
 * slot. Update ticks those entries each frame, refreshes their fill and removes the ones that
 * report done. Init has to run first, because it creates the HUD.
 */
using System;
using System.Collections.Generic;
using CustomAttributes;
using TiltFive;
using UnityEngine;

[Serializable]
public sealed class PerksController
{
    #region Config
    [Header("Config")]
    [SerializeField]
    private PerksConfig config;
    public PerksConfig Config { get { return config; } }
    #endregion

    #region Prefabs
    [Header("Prefab")]
    [SerializeField]
    private PerksHud hudPrefab;
    #endregion

    /// <summary>
    /// Upper bound on tracked timed perks. When a new timed perk arrives at this count, the oldest
    /// one (index 0) is finished to make room.
    /// </summary>
    [SerializeField]
    [Positive]
    private int maxActivePerks = 1;

    #region Tags
    [Header("Tags")]
    [SerializeField]
    [TagAsString]
    private string hudTag = "";
    #endregion

    /// <summary>
    /// Player slot this controller serves. Init compares it with PlayerIdentifier.PlayerIndex to
    /// find this player's HUD.
    /// </summary>
    [SerializeField]
    private PlayerIndex playerIndex;

    #region AudioClips
    [Header("AudioClips")]
    [SerializeField]
    private AudioClip activateAudioClip;
    [SerializeField]
    private AudioClip deactivateAudioClip;
    #endregion

    /// <summary>
    /// Created by InitHud from hudPrefab. Update, Reset and UpdateHudIcons all use it, so Init has
    /// to have found a matching HUD object first.
    /// </summary>
    private PerksHud hud;

    /// <summary>
    /// Running timed perks, oldest first: new ones are appended and eviction takes index 0. Element
    /// i is drawn by hud.Panel[i].
    /// </summary>
    private List<ActivePerk> activePerks = new List<ActivePerk>();
    /// <summary>
    /// Config perks whose ModeType flags include the current mode and that can still be offered.
    /// UsePerk with removeAfterUse drops entries; RestorePerks and ResetSupportedPerks add them
    /// back.
    /// </summary>
    private List<PerkConfig> supportedPerks = new List<PerkConfig>();
    /// <summary>
    /// Snapshot of the supportedPerks entries flagged Random, taken at the last reset. Later
    /// removals from supportedPerks don't change it.
    /// </summary>
    private List<PerkConfig> randomPerks = new List<PerkConfig>();
    /// <summary>
    /// Snapshot of the supportedPerks entries flagged Restorable. RestorePerks copies these back
    /// into supportedPerks.
    /// </summary>
    private List<PerkConfig> restorablePerks = new List<PerkConfig>();
    /// <summary>
    /// Flag value tested with a bitwise AND against each PerkConfig.ModeType.
    /// </summary>
    private PerkModeType modeType;

    /// <summary>
    /// Scales each perk's configured duration when the perk becomes active.
    /// </summary>
    private float durationMultiplier = 1f;

    public float DurationMultiplier
    {
        get { return durationMultiplier; }
        // Every running perk is rescaled from its base config duration, not from its current
        // value, so repeated sets don't compound. A 10-second perk becomes 20 at a multiplier of
        // 2, and 15 if the multiplier is later set to 1.5.
        set
        {
            durationMultiplier = value;

            foreach (ActivePerk activePerk in activePerks)
            {
                activePerk.Duration = activePerk.Info.Duration * durationMultiplier;
            }
        }
    }

    /// <summary>
    /// Searches every object carrying hudTag. It builds the HUD under the first one whose
    /// PlayerIdentifier, on the object itself or an ancestor, has this controller's player index.
    /// Later matches are ignored.
    /// </summary>
    public void Init()
    {
        Transform hudRoot = GameObject.FindGameObjectWithTag(hudTag).transform;
        GameObject[] hudObjects = GameObject.FindGameObjectsWithTag(hudTag);

        foreach (GameObject hudObject in hudObjects)
        {
            var playerIdentifier = hudObject.GetComponentInParent<PlayerIdentifier>();
            if (playerIdentifier != null && playerIdentifier.PlayerIndex == playerIndex)
            {
                InitHud(hudObject.transform);

                return;
            }
        }
    }

    /// <summary>
    /// Walks the active perks from last to first, so RemoveAt(i) doesn't shift entries that are
    /// still to be visited. A perk whose Update returns true stays and gets its icon fill set to 1
    /// minus its progress. A perk whose Update returns false plays the deactivate sound and is
    /// removed. The HUD is then redrawn, so later perks move down one panel.
    /// </summary>
    public void Update(float deltaTime)
    {
        for (int i = activePerks.Count - 1; i >= 0; i--)
        {
            if (activePerks[i].Update(deltaTime))
            {
                hud.Panel[i].Icon.fillAmount = 1f - activePerks[i].Progress;
            }
            else
            {
                SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(deactivateAudioClip);
                
                activePerks.RemoveAt(i);
                UpdateHudIcons();
            }
        }
    }

    /// <summary>
    /// Maps the game mode to its perk-mode flag and rebuilds all three perk lists. An unmapped mode
    /// logs a warning and sets the flag to 0. Since any value ANDed with 0 is 0, the supported,
    /// random and restorable lists then all end up empty.
    /// </summary>
    public void SetGameMode(ModeType mode)
    {
        switch (mode)
        {
            case ModeType.Survival:
                modeType = PerkModeType.Survival;
                break;
            case ModeType.Td:
                modeType = PerkModeType.Td;
                break;
            case ModeType.Coop:
                modeType = PerkModeType.Coop;
                break;
            default:
                Debug.LogWarning("Unsupported mode" + mode);
                modeType = 0;
                break;
        }

        // Supported has to be rebuilt first, because the random and restorable lists are filtered
        // from it.
        ResetSupportedPerks();
        ResetRandomPerks();
        ResetRestorablePerks();
    }

    /// <summary>
    /// Finishes and drops every running perk, rebuilds the perk lists for the current mode, clears
    /// the HUD and sets the duration multiplier back to 1.
    /// </summary>
    public void Reset()
    {
        for (int i = activePerks.Count - 1; i >= 0; i--)
            activePerks[i].Finish();

        activePerks.Clear();

        ResetSupportedPerks();
        ResetRandomPerks();
        ResetRestorablePerks();

        hud.Reset();

        // Assigned to the field rather than the property, because the active list is already empty
        // and nothing needs rescaling.
        durationMultiplier = 1f;
    }

    /// <summary>
    /// Activates the config entry that matches type. When removeAfterUse is set, every supported
    /// entry of that type is then removed, so the fill methods stop offering it until RestorePerks
    /// or a reset brings it back. randomPerks is left untouched.
    /// </summary>
    public void UsePerk(HeroController hero, PerkType type, bool removeAfterUse)
    {
        // The entry is looked up in config.Perks, not in supportedPerks, so a type already removed
        // from the offer list can still be used.
        int index = Array.FindIndex(config.Perks, (value) => (value.Type == type));
        UsePerk(hero, config.Perks[index]);

        if (removeAfterUse)
        {
            supportedPerks.RemoveAll((value) => (value.Type == type));
        }

        UpdateHudIcons();
    }

    /// <summary>
    /// Picks uniformly among randomPerks; the int overload of Range excludes its max. Does nothing
    /// when the list is empty.
    /// </summary>
    public void UseRandomPerk(HeroController hero)
    {
        if (randomPerks.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, randomPerks.Count);

            UsePerk(hero, randomPerks[index]);
        }
    }

    /// <summary>
    /// Re-adds each restorable perk to supportedPerks unless that type is already supported or
    /// currently running. Restoring therefore never adds a duplicate entry and never re-offers an
    /// active perk.
    /// </summary>
    public void RestorePerks()
    {
        foreach (PerkConfig perk in restorablePerks)
        {
            bool add = supportedPerks.FindIndex((value) => (value.Type == perk.Type)) < 0 &&
                        activePerks.FindIndex((value) => (value.Info.Type == perk.Type)) < 0;
            if (add)
            {
                supportedPerks.Add(perk);
            }
        }
    }

    /// <summary>
    /// Fills every slot of arrayToFill with supported perks of distinct types. If fewer perks are
    /// supported than there are slots, the list is first rebuilt from config, which brings back
    /// perks that UsePerk removed.
    /// </summary>
    public void FillArrayOfSupportedPerks(ref PerkConfig[] arrayToFill)
    {
        if (supportedPerks.Count < arrayToFill.Length)
            ResetSupportedPerks();

        // Rejection sampling: draw a random supported perk and accept it only if no slot in [0, i)
        // holds the same type; i advances only on acceptance. With supported types A, B, C and 2
        // slots, the draws A, A, C give [A, C], because the second A is rejected.
        for (int i = 0; i < arrayToFill.Length;)
        {
            int randomIndex = UnityEngine.Random.Range(0, supportedPerks.Count);

            // The range overload of FindIndex checks only the slots already filled in this call.
            // Entries left in later slots from an earlier fill don't block a pick.
            bool add = Array.FindIndex(arrayToFill, 0, i, (value) => value.Type == supportedPerks[randomIndex].Type) < 0;
            if (add)
            {
                arrayToFill[i] = supportedPerks[randomIndex];
                i++;
            }
        }
    }

    /// <summary>
    /// Uses the same distinct-type sampling as FillArrayOfSupportedPerks, but draws from
    /// randomPerks and never refills the list when it is shorter than the array.
    /// </summary>
    public void FillArrayOfRandomPerks(ref PerkConfig[] arrayToFill)
    {
        for (int i = 0; i < arrayToFill.Length;)
        {
            int randomIndex = UnityEngine.Random.Range(0, randomPerks.Count);

            bool add = Array.FindIndex(arrayToFill, 0, i, (value) => value.Type == randomPerks[randomIndex].Type) < 0;
            if (add)
            {
                arrayToFill[i] = randomPerks[randomIndex];
                i++;
            }
        }
    }

    /// <summary>
    /// Ends every running perk of the given class. Each match is finished, plays the deactivate
    /// sound, is removed, and the HUD is redrawn. The loop runs backwards so removals don't skip
    /// entries.
    /// </summary>
    public void FinishActivePerks(PerkClassType type)
    {
        for (int i = activePerks.Count - 1; i >= 0; i--)
        {
            if (activePerks[i].Info.ClassType == type)
            {
                activePerks[i].Finish();
                SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(deactivateAudioClip);
                
                activePerks.RemoveAt(i);
                UpdateHudIcons();
            }
        }
    }

    /// <summary>
    /// Same as the class overload, but matches on the exact perk type.
    /// </summary>
    public void FinishActivePerks(PerkType type)
    {
        for (int i = activePerks.Count - 1; i >= 0; i--)
        {
            if (activePerks[i].Info.Type == type)
            {
                activePerks[i].Finish();
                SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(deactivateAudioClip);
                
                activePerks.RemoveAt(i);
                UpdateHudIcons();
            }
        }
    }

    /// <summary>
    /// Returns the handler of the newest running perk in the class, because the scan starts at the
    /// end of the oldest-first list. Returns null when nothing matches.
    /// </summary>
    public IPerkHandler GetActivePerkHandler(PerkClassType type)
    {
        for (int i = activePerks.Count - 1; i >= 0; i--)
        {
            if (type == activePerks[i].Info.ClassType)
            {
                return activePerks[i].Handler;
            }
        }

        return null;
    }

    /// <summary>
    /// Newest-first lookup by exact perk type; returns null when that type isn't running.
    /// </summary>
    public IPerkHandler GetActivePerkHandler(PerkType type)
    {
        for (int i = activePerks.Count - 1; i >= 0; i--)
        {
            if (type == activePerks[i].Info.Type)
            {
                return activePerks[i].Handler;
            }
        }

        return null;
    }

    /// <summary>
    /// Advances each running perk with a finite duration by its whole Duration in a single step and
    /// leaves infinite ones alone. The return value is ignored, so nothing is removed here. Removal
    /// happens in Update, once a perk's own Update returns false.
    /// </summary>
    public void ForceReleaseAll()
    {
        for (int i = activePerks.Count - 1; i >= 0; i--)
        {
            if (!float.IsInfinity(activePerks[i].Duration))
            {
                activePerks[i].Update(activePerks[i].Duration);
            }
        }
    }

    /// <summary>
    /// Starts a perk for hero. Any running perk with the same type or the same class type is ended
    /// first, so activePerks holds at most one perk per class. A handler is created and started for
    /// every perk. Only perks with a positive, finite duration are kept in activePerks; for the
    /// others, OnStart is all that runs here.
    /// </summary>
    private void UsePerk(HeroController hero, PerkConfig perkConfig)
    {
        for (int i = activePerks.Count - 1; i >= 0; i--)
        {
            if (perkConfig.Type == activePerks[i].Info.Type ||
                perkConfig.ClassType == activePerks[i].Info.ClassType)
            {
                activePerks[i].Finish();
                SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(deactivateAudioClip);
                
                activePerks.RemoveAt(i);
                UpdateHudIcons();
            }
        }

        SceneSingletonBehaviour<GameStatisticManager>.Instance.AddUsingPerks(perkConfig.Type, 1);
        // The announcer receives the localized perk name and the hero's zero-based player index,
        // shifted up by one into the PlayerIndex enum.
        SceneSingletonBehaviour<AnnouncerManager>.Instance.Add(AutoSingletonBehaviour<LocalizationManager>.Instance.Get(perkConfig.NameId), (PlayerIndex)hero.PlayerIndex + 1);

        var handler = CreateHandler(perkConfig.Type);
        handler.OnStart(hero, perkConfig);

        // Example: a Duration of 10 with a multiplier of 1.5 is stored as 15. A Duration of 0 or
        // Infinity skips tracking and the HUD update entirely.
        if (perkConfig.Duration > 0 && !float.IsInfinity(perkConfig.Duration))
        {
            // At capacity, the oldest perk (index 0) is evicted. Its panel is redrawn by the
            // UpdateHudIcons call that follows the Add.
            if (activePerks.Count == maxActivePerks)
            {
                activePerks[0].Finish();
                SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(deactivateAudioClip);
                
                activePerks.RemoveAt(0);
            }

            activePerks.Add(new ActivePerk(hero, perkConfig, handler, perkConfig.Duration * durationMultiplier));
            UpdateHudIcons();
        }
        // The activation sound plays for every perk, whether or not it is tracked.
        SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(activateAudioClip);
    }

    /// <summary>
    /// Keeps, in config order, the config perks whose ModeType shares at least one flag bit with
    /// the current mode.
    /// </summary>
    private void ResetSupportedPerks()
    {
        supportedPerks.Clear();

        for (int i = 0; i < config.Perks.Length; i++)
        {
            if ((config.Perks[i].ModeType & modeType) != 0)
            {
                supportedPerks.Add(config.Perks[i]);
            }
        }
    }

    /// <summary>
    /// Filters from supportedPerks, so it has to run after ResetSupportedPerks.
    /// </summary>
    private void ResetRandomPerks()
    {
        randomPerks.Clear();

        for (int i = 0; i < supportedPerks.Count; i++)
        {
            if (supportedPerks[i].Random)
            {
                randomPerks.Add(supportedPerks[i]);
            }
        }
    }

    /// <summary>
    /// Also filters from supportedPerks and depends on the same ordering.
    /// </summary>
    private void ResetRestorablePerks()
    {
        restorablePerks.Clear();

        for (int i = 0; i < supportedPerks.Count; i++)
        {
            if (supportedPerks[i].Restorable)
            {
                restorablePerks.Add(supportedPerks[i]);
            }
        }
    }

    /// <summary>
    /// Instantiates the HUD prefab as a child of hudParent with worldPositionStays set to false, so
    /// its local placement comes from the prefab. It then copies the parent's layer onto the root
    /// and onto every descendant, inactive ones included through the true argument, so the whole
    /// HUD shares that layer.
    /// </summary>
    private void InitHud(Transform hudParent)
    {
        hud = GameObject.Instantiate(hudPrefab, hudParent, false);
        hud.gameObject.layer = hudParent.gameObject.layer;
        
        var children = hud.GetComponentsInChildren<Transform>(true);
        foreach (var child in children)
        {
            child.gameObject.layer = hudParent.gameObject.layer;
        }
    }

    /// <summary>
    /// Shows panel i for active perk i, with its icon, faded icon and remaining fill (1 minus
    /// progress), and hides every panel past the active count. With 2 perks and 3 panels, panels 0
    /// and 1 are shown and panel 2 is hidden.
    /// </summary>
    private void UpdateHudIcons()
    {
        for (int i = 0; i < hud.Panel.Length; i++)
        {
            if (i < activePerks.Count)
            {
                hud.Panel[i].GameObject.SetActive(true);
                hud.Panel[i].Icon.sprite = activePerks[i].Info.Icon;
                hud.Panel[i].Icon.fillAmount = 1f - activePerks[i].Progress;
                hud.Panel[i].IconFade.sprite = activePerks[i].Info.IconFade;
            }
            else
            {
                hud.Panel[i].GameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Maps each perk type to a new handler instance. Each timed-weapon family shares one handler
    /// class, parameterised by weapon type. An unknown type logs a message and gets an
    /// EmptyHandler, so the caller always receives a non-null handler.
    /// </summary>
    private IPerkHandler CreateHandler(PerkType type)
    {
        switch (type)
        {
            case PerkType.FastLoader:
                return new PerkHandlers.FastLoader();
            case PerkType.FatalLottery:
                return new PerkHandlers.FatalLottery();
            case PerkType.ExtendedAmmobox:
                return new PerkHandlers.ExtendedAmmobox();
            case PerkType.AnxiousLoader:
                return new PerkHandlers.AnxiousLoader();
            case PerkType.FinalRevenge:
                return new PerkHandlers.FinalRevenge();
            case PerkType.GrimDeal:
                return new PerkHandlers.GrimDeal();
            case PerkType.Dodger:
                return new PerkHandlers.Dodger();
            case PerkType.Highlander:
                return new PerkHandlers.Highlander();
            case PerkType.Ninja:
                return new PerkHandlers.Ninja();
            case PerkType.Regeneration:
                return new PerkHandlers.Regeneration();
            case PerkType.HotTempered:
                return new PerkHandlers.HotTempered();
            case PerkType.Unstoppable:
                return new PerkHandlers.Unstoppable();
            case PerkType.Untouchable:
                return new PerkHandlers.Untouchable();
            case PerkType.TheEnd:
                return new PerkHandlers.TheEnd();
            case PerkType.DeadlyTouch:
                return new PerkHandlers.DeadlyTouch();
            case PerkType.BurningPhoenix:
                return new PerkHandlers.BurningPhoenix();
            case PerkType.SwordMaster:
                return new PerkHandlers.SwordMaster();
            case PerkType.Freezer:
                return new PerkHandlers.Freezer();
            case PerkType.NukeDamage:
                return new PerkHandlers.NukeDamage();
            case PerkType.FreezingBullets:
                return new PerkHandlers.FreezingBullets();
            case PerkType.WindRose:
                return new PerkHandlers.WindRose();
            case PerkType.Miner:
                return new PerkHandlers.Miner();
            case PerkType.Heavyload:
                return new PerkHandlers.Heavyload();
            case PerkType.Lightweight:
                return new PerkHandlers.Lightweight();
            case PerkType.Minesweeper:
                return new PerkHandlers.Minesweeper();
            case PerkType.Doppelganger:
                return new PerkHandlers.Doppelganger();
            case PerkType.Scarebomb:
                return new PerkHandlers.Scarebomb();
            case PerkType.Doomed:
                return new PerkHandlers.Doomed();
            case PerkType.BarrelGreaser:
                return new PerkHandlers.BarrelGreaser();
            case PerkType.FastMetabolism:
                return new PerkHandlers.FastMetabolism();
            case PerkType.SlowMetabolism:
                return new PerkHandlers.SlowMetabolism();
            case PerkType.BreathingRoom:
                return new PerkHandlers.BreathingRoom();
            case PerkType.Invisible:
                return new PerkHandlers.Invisible();
            case PerkType.InfernalContract:
                return new PerkHandlers.InfernalContract();
            case PerkType.ExpBooster:
                return new PerkHandlers.ExpBooster();
            case PerkType.NoFate:
                return new PerkHandlers.NoFate();
            case PerkType.Pyrokinetic:
                return new PerkHandlers.Pyrokinetic();
            case PerkType.PiercingBullets:
                return new PerkHandlers.PiercingBullets();
            case PerkType.RandomWeapon:
                return new PerkHandlers.RandomWeapon();
            case PerkType.RandomBullets:
                return new PerkHandlers.RandomBullets();
            case PerkType.HardBones:
                return new PerkHandlers.HardBones();
            case PerkType.Hexawall:
                return new PerkHandlers.Hexawall();
            case PerkType.Hexahole:
                return new PerkHandlers.Hexahole();
            case PerkType.Hexapit:
                return new PerkHandlers.Hexapit();
            case PerkType.Hexaring:
                return new PerkHandlers.Hexaring();
            case PerkType.RainbowBlast:
                return new PerkHandlers.RainbowBlast();
            case PerkType.FateDices:
                return new PerkHandlers.FateDices();
            case PerkType.BloodyBullets:
                return new PerkHandlers.BloodyBullets();
            case PerkType.SmallHexawave:
                return new PerkHandlers.SmallHexawave();
            case PerkType.Healer:
                return new PerkHandlers.Healer();
            case PerkType.RamboRage:
                return new PerkHandlers.RamboRage();
            case PerkType.ArenaClean:
                return new PerkHandlers.ArenaClean();
            case PerkType.AirStrike:
                return new PerkHandlers.AirStrike();
            case PerkType.UziTimed:
                return new PerkHandlers.WeaponTimed(WeaponType.Uzi);
            case PerkType.CrossbowTimed:
                return new PerkHandlers.WeaponTimed(WeaponType.Crossbow);
            case PerkType.M16Timed:
                return new PerkHandlers.WeaponTimed(WeaponType.M16);
            case PerkType.M60Timed:
                return new PerkHandlers.WeaponTimed(WeaponType.M60);
            case PerkType.PlasmagunTimed:
                return new PerkHandlers.WeaponTimed(WeaponType.Plasmagun);
            case PerkType.FlaregunTimed:
                return new PerkHandlers.WeaponTimed(WeaponType.Flaregun);
            case PerkType.PipyakagunTimed:
                return new PerkHandlers.WeaponTimed(WeaponType.Pipyakagun);
            case PerkType.VolcanoTimed:
                return new PerkHandlers.WeaponTimed(WeaponType.Volcano);
            case PerkType.SpreadgunTimed:
                return new PerkHandlers.WeaponTimed(WeaponType.Spreadgun);
            case PerkType.FlagShield:
                return new PerkHandlers.FlagShield();
            case PerkType.ReloadTurrets:
                return new PerkHandlers.ReloadTurrets();
            case PerkType.UpgradeTurrets:
                return new PerkHandlers.UpgradeTurrets();
            case PerkType.UpgradeTurretsCrossbowTimed:
                return new PerkHandlers.UpgradeTurretsWeaponTimed(WeaponType.Crossbow);
            case PerkType.UpgradeTurretsUziTimed:
                return new PerkHandlers.UpgradeTurretsWeaponTimed(WeaponType.Uzi);
            case PerkType.UpgradeTurretsM16Timed:
                return new PerkHandlers.UpgradeTurretsWeaponTimed(WeaponType.M16);
            case PerkType.UpgradeTurretsM60Timed:
                return new PerkHandlers.UpgradeTurretsWeaponTimed(WeaponType.M60);
            case PerkType.UpgradeTurretsPlasmagunTimed:
                return new PerkHandlers.UpgradeTurretsWeaponTimed(WeaponType.Plasmagun);
            case PerkType.UpgradeTurretsFlaregunTimed:
                return new PerkHandlers.UpgradeTurretsWeaponTimed(WeaponType.Flaregun);
            case PerkType.UpgradeTurretsPipyakagunTimed:
                return new PerkHandlers.UpgradeTurretsWeaponTimed(WeaponType.Pipyakagun);
            case PerkType.UpgradeTurretsVolcanoTimed:
                return new PerkHandlers.UpgradeTurretsWeaponTimed(WeaponType.Volcano);
            case PerkType.UpgradeTurretsSpreadgunTimed:
                return new PerkHandlers.UpgradeTurretsWeaponTimed(WeaponType.Spreadgun);
            case PerkType.ExpensiveSell:
                return new PerkHandlers.ExpensiveSell();
            case PerkType.GiveTurretMoney:
                return new PerkHandlers.GiveTurretMoney();
            case PerkType.FreeTurret:
                return new PerkHandlers.FreeTurret();
            case PerkType.FreeMoney:
                return new PerkHandlers.FreeMoney();
            case PerkType.FlagMoat:
                return new PerkHandlers.FlagMoat();
            case PerkType.AllHealed:
                return new PerkHandlers.AllHealed();
            case PerkType.FriendHealer:
                return new PerkHandlers.FriendHealer();
            case PerkType.Transplantation:
                return new PerkHandlers.Transplantation();
            case PerkType.Tank:
                return new PerkHandlers.Tank();
            case PerkType.ArmyOfOne:
                return new PerkHandlers.ArmyOfOne();
            case PerkType.InstantRevive:
                return new PerkHandlers.InstantRevive();
            case PerkType.BloodTransfusion:
                return new PerkHandlers.BloodTransfusion();
            case PerkType.LifeStealer:
                return new PerkHandlers.LifeStealer();
            case PerkType.CoopUziTimed:
                return new PerkHandlers.CoopWeaponTimed(WeaponType.Uzi);
            case PerkType.CoopCrossbowTimed:
                return new PerkHandlers.CoopWeaponTimed(WeaponType.Crossbow);
            case PerkType.CoopM16Timed:
                return new PerkHandlers.CoopWeaponTimed(WeaponType.M16);
            case PerkType.CoopM60Timed:
                return new PerkHandlers.CoopWeaponTimed(WeaponType.M60);
            case PerkType.CoopPlasmagunTimed:
                return new PerkHandlers.CoopWeaponTimed(WeaponType.Plasmagun);
            case PerkType.CoopFlaregunTimed:
                return new PerkHandlers.CoopWeaponTimed(WeaponType.Flaregun);
            case PerkType.CoopPipyakagunTimed:
                return new PerkHandlers.CoopWeaponTimed(WeaponType.Pipyakagun);
            case PerkType.CoopVolcanoTimed:
                return new PerkHandlers.CoopWeaponTimed(WeaponType.Volcano);
            case PerkType.CoopSpreadgunTimed:
                return new PerkHandlers.CoopWeaponTimed(WeaponType.Spreadgun);
            case PerkType.ShuffleWeapons:
                return new PerkHandlers.ShuffleWeapons();
            case PerkType.SpeedForHealth:
                return new PerkHandlers.SpeedForHealth();
            case PerkType.DamageForHealth:
                return new PerkHandlers.DamageForHealth();
            case PerkType.BadBurningPhoenix:
                return new PerkHandlers.BadBurningPhoenix();
            case PerkType.GoodBurningPhoenix:
                return new PerkHandlers.GoodBurningPhoenix();
            case PerkType.BossBurningPhoenix:
                return new PerkHandlers.BossBurningPhoenix();
            case PerkType.Bullseye:
                return new PerkHandlers.Bullseye();
            case PerkType.StandingGun:
                return new PerkHandlers.StandingGun();
            case PerkType.Turret:
                return new PerkHandlers.Turret();
            case PerkType.DongerinoTouch:
                return new PerkHandlers.DongerinoTouch();
            case PerkType.WaveNorth:
                return new PerkHandlers.WaveNorth();
            case PerkType.WaveSouth:
                return new PerkHandlers.WaveSouth();
            case PerkType.WaveWest:
                return new PerkHandlers.WaveWest();
            case PerkType.WaveEast:
                return new PerkHandlers.WaveEast();
            case PerkType.Timelapse:
                return new PerkHandlers.Timelapse();
            default:
                Debug.Log("Perk handler not found for " + type);
                return new EmptyHandler();
        }
    }
}
