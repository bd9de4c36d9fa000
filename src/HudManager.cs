/*
 * Shows each player's controls HUD or game HUD only when the hero at the same index is in play,
 * alive or dead, and keeps the game HUD numbers current every frame. Update does nothing while
 * paused, and paused is the starting state, so Resume must be called first. ShowGameHud sets
 * gameHudShown and fills in the values at once; Reset clears it and hides everything. Set GameMode
 * before ShowGameHud, because the money field is shown only in Td mode. A pause press on the
 * keyboard button or on any player's right wand during Prepare or Started opens the Pause menu for
 * all players, and the HUD is not refreshed in that frame.
 */
using System;
using System.Linq;
using CustomAttributes;
using UnityEngine;

/// <summary>Each player's controls HUD (Prepare) and game HUD (Started), and the pause button for all players.</summary>
public class HudManager : SceneSingletonBehaviour<HudManager>
{
    /// <summary>
    /// One entry per hero index; its position in playerHuds must match the index used with
    /// HeroesManager.GetHero.
    /// </summary>
    [Serializable]
    private class PlayerHud
    {
        public GameObject controlsHud;
        public GameObject gameHud;
        public IntTextWrapperComponent health;
        public IntTextWrapperComponent ammo;
        public IntTextWrapperComponent level;
        public IntTextWrapperComponent score;
        public IntTextWrapperComponent money;
    }

    [Header("HUDs by hero index")]
    [SerializeField] private PlayerHud[] playerHuds;

    [Header("Pause button")]
    [SerializeField] private string pauseButtonName = "Pause";
    [SerializeField] private TiltFive.Input.WandButton pauseWandButton = TiltFive.Input.WandButton.T5;

    [Header("Dev")]
    [SerializeField, ReadOnly] private bool paused = true;

    private ModeType gameMode;
    private bool gameHudShown;

    protected override void Init()
    {
        Reset();
    }

    public ModeType GameMode { set { gameMode = value; } }

    public void Pause() => paused = true;

    public void Resume() => paused = false;

    public void Reset()
    {
        gameHudShown = false;
        HideControlsHud();
        Array.ForEach(playerHuds, hud => hud.gameHud.SetActive(false));
    }

    public void ShowControlsHud() => SetHudsInPlay(hud => hud.controlsHud);

    public void HideControlsHud() => Array.ForEach(playerHuds, hud => hud.controlsHud.SetActive(false));

    public void ShowGameHud()
    {
        SetHudsInPlay(hud => hud.gameHud);
        Array.ForEach(playerHuds, hud => hud.money.gameObject.SetActive(gameMode == ModeType.Td));
        gameHudShown = true;
        UpdateGameHud();
    }

    public void OnPausePressed()
    {
        SceneSingletonBehaviour<MenuManager>.Instance.ShowAllPlayers(MenuType.Pause);
    }

    private void SetHudsInPlay(Func<PlayerHud, GameObject> hudObject)
    {
        // Heroes in play are the living and dead player heroes together, so a dead player's HUD
        // stays visible.
        var heroesInPlay = HeroesManager.Instance.AlivePlayerHeroes.Concat(HeroesManager.Instance.DeadPlayerHeroes).ToList();
        for (int i = 0; i < playerHuds.Length; i++)
        {
            hudObject(playerHuds[i]).SetActive(heroesInPlay.Contains(HeroesManager.Instance.GetHero(i)));
        }
    }

    private void UpdateGameHud()
    {
        for (int i = 0; i < playerHuds.Length; i++)
        {
            var hud = playerHuds[i];
            if (hud.gameHud.activeInHierarchy)
            {
                var hero = HeroesManager.Instance.GetHero(i);
                // Health is rounded up, so a hero with 0.2 health shows 1, not 0.
                SetValue(hud.health, Mathf.CeilToInt(hero.HeroStateInfo.Health));
                // A hero with no weapon shows 0 ammo.
                SetValue(hud.ammo, hero.GetWeapon()?.Ammo ?? 0);
                // Level, score and money are shared values, so every visible HUD gets the same
                // numbers for them.
                SetValue(hud.level, GameStatisticManager.Instance.XpStateInfo.Level);
                SetValue(hud.score, GameStatisticManager.Instance.TotalScore);
                SetValue(hud.money, TdManager.Instance.Money);
            }
        }
    }

    private static void SetValue(IntTextWrapperComponent wrapper, int value)
    {
        // Inactive fields, such as money outside Td mode, are left unchanged.
        if (wrapper.isActiveAndEnabled)
        {
            wrapper.Value = value;
        }
    }

    private bool IsPausePressed()
    {
        if (!string.IsNullOrEmpty(pauseButtonName) && UnityEngine.Input.GetButtonDown(pauseButtonName))
        {
            return true;
        }

        for (var player = TiltFive.PlayerIndex.One; player <= TiltFive.PlayerIndex.Four; player++)
        {
            // A wand counts only when the call succeeds and also reports the button as down.
            if (TiltFive.Input.TryGetButtonDown(pauseWandButton, out bool buttonDown, TiltFive.ControllerIndex.Right, player) && buttonDown)
            {
                return true;
            }
        }

        return false;
    }

    private void Update()
    {
        if (paused)
        {
            return;
        }

        var state = SceneSingletonBehaviour<GameManager>.Instance.CurrentGameState;
        if ((state == GameState.Prepare || state == GameState.Started) && IsPausePressed())
        {
            OnPausePressed();
        }
        else if (gameHudShown)
        {
            UpdateGameHud();
        }
    }
}
