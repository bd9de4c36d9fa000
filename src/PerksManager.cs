/*
 * Scene singleton that routes perk requests to a per-player PerksController, indexed by each
 * hero's PlayerIndex, and ticks all the controllers each frame while not paused. It also tracks
 * which players currently have the perk selection menu open. The selection calls add a player and
 * open the menu, and using a perk removes that player. Init first sets up each controller's HUD
 * and then resets them all.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CustomAttributes;
using UnityEngine;

public class PerksManager : SceneSingletonBehaviour<PerksManager>
{
    /// <summary>
    /// Starts true, so no controller is ticked until Resume is called.
    /// </summary>
    [Header("Dev")]
    [SerializeField]
    [ReadOnly]
    private bool paused = true;

    [Header("Perks controllers for each player")]
    [SerializeField]
    private PerksController[] perksControllers;

    /// <summary>
    /// Zero-based player indices whose perk menu is open. Because it is a set, adding an index
    /// twice has no effect.
    /// </summary>
    private HashSet<int> playersSelectingPerks = new HashSet<int>();

    protected override void Init()
    {
        foreach (var perksController in perksControllers)
        {
            perksController.Init();
        }

        Reset();
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    /// <summary>
    /// Non-generic enumerator over the selecting indices. If the set changes after enumeration
    /// starts, the enumerator throws on MoveNext.
    /// </summary>
    public IEnumerator PlayersSelectingPerks
    {
        get { return playersSelectingPerks.GetEnumerator(); }
    }

    /// <summary>
    /// Write-only. Forwards the mode to every controller, and each one rebuilds its perk lists.
    /// </summary>
    public ModeType GameMode
    {
        set
        {
            foreach (var perksController in perksControllers)
            {
                perksController.SetGameMode(value);
            }
        }
    }

    public void Reset()
    {
        foreach (var perksController in perksControllers)
        {
            perksController.Reset();
        }

        playersSelectingPerks.Clear();
    }

    public void RestorePerks()
    {
        foreach (var perksController in perksControllers)
        {
            perksController.RestorePerks();
        }
    }

    /// <summary>
    /// Taken from the first controller.
    /// </summary>
    public PerksConfig Config
    {
        get { return perksControllers[0].Config; }
    }

    public float GetDurationMultiplier(HeroController heroController)
    {
        return perksControllers[heroController.PlayerIndex].DurationMultiplier;
    }

    public void SetDurationMultiplier(HeroController heroController, float durationMultiplier)
    {
        perksControllers[heroController.PlayerIndex].DurationMultiplier = durationMultiplier;
    }

    /// <summary>
    /// Clears the player's selecting state before applying the perk. removeAfterUse defaults to
    /// true, so a chosen perk leaves that player's offer list.
    /// </summary>
    public void UsePerk(HeroController heroController, PerkType type, bool removeAfterUse = true)
    {
        if (playersSelectingPerks.Contains(heroController.PlayerIndex))
        {
            playersSelectingPerks.Remove(heroController.PlayerIndex);
        }

        perksControllers[heroController.PlayerIndex].UsePerk(heroController, type, removeAfterUse);
    }

    public void UseRandomPerk(HeroController heroController)
    {
        perksControllers[heroController.PlayerIndex].UseRandomPerk(heroController);
    }

    public void FillArrayOfSupportedPerks(HeroController heroController, ref PerkConfig[] arrayToFill)
    {
        perksControllers[heroController.PlayerIndex].FillArrayOfSupportedPerks(ref arrayToFill);
    }

    public void FillArrayOfRandomPerks(HeroController heroController, ref PerkConfig[] arrayToFill)
    {
        perksControllers[heroController.PlayerIndex].FillArrayOfRandomPerks(ref arrayToFill);
    }

    public void FinishActivePerks(HeroController heroController, PerkClassType type)
    {
        perksControllers[heroController.PlayerIndex].FinishActivePerks(type);
    }

    public void FinishActivePerks(HeroController heroController, PerkType type)
    {
        perksControllers[heroController.PlayerIndex].FinishActivePerks(type);
    }

    public IPerkHandler GetActivePerkHandler(HeroController heroController, PerkClassType type)
    {
        return perksControllers[heroController.PlayerIndex].GetActivePerkHandler(type);
    }

    public IPerkHandler GetActivePerkHandler(HeroController heroController, PerkType type)
    {
        return perksControllers[heroController.PlayerIndex].GetActivePerkHandler(type);
    }

    public void SelectPerk(HeroController heroController)
    {
        if (!playersSelectingPerks.Contains(heroController.PlayerIndex))
        {
            playersSelectingPerks.Add(heroController.PlayerIndex);
            // The menu call takes the player enum value one above the zero-based index.
            SceneSingletonBehaviour<MenuManager>.Instance.Show((TiltFive.PlayerIndex)heroController.PlayerIndex + 1, MenuType.Perks);
        }
    }

    /// <summary>
    /// Marks every alive, non-transformed hero as selecting and opens the perk menu for all of them
    /// together, including heroes that were already selecting.
    /// </summary>
    public void SelectPerksForLivingPlayers()
    {
        var heroControllers = SceneSingletonBehaviour<HeroesManager>.Instance.AliveNontransformedPlayerHeroes;

        foreach (var heroController in heroControllers)
        {
            if (!playersSelectingPerks.Contains(heroController.PlayerIndex))
            {
                playersSelectingPerks.Add(heroController.PlayerIndex);
            }
        }

        SceneSingletonBehaviour<MenuManager>.Instance.ShowPlayers(heroControllers, MenuType.Perks);
    }

    public void ForceReleaseAll(HeroController heroController)
    {
        perksControllers[heroController.PlayerIndex].ForceReleaseAll();
    }

    /// <summary>
    /// Skips ticking while paused or when deltaTime is exactly zero, for example while the time
    /// scale is 0.
    /// </summary>
    private void Update()
    {
        float deltaTime = Time.deltaTime;
        if (!paused && deltaTime != 0f)
        {
            foreach (var perksController in perksControllers)
            {
                perksController.Update(deltaTime);
            }
        }
    }
}
