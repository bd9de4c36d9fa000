using System;
using System.Linq;
using CustomAttributes;
using UnityEngine;

/// <summary>
/// Each player's controls HUD (Prepare) and game HUD (Started) with health, ammo, level, score and,
/// in vault defence, money; and the pause button, which opens the pause menu for all players.
/// </summary>
public class HudManager : SceneSingletonBehaviour<HudManager>
{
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
    [SerializeField]
    private PlayerHud[] playerHuds;

    [Header("Pause button")]
    [SerializeField]
    private string pauseButtonName = "Pause";
    [SerializeField]
    private TiltFive.Input.WandButton pauseWandButton = TiltFive.Input.WandButton.T5;

    [Header("Dev")]
    [SerializeField]
    [ReadOnly]
    private bool paused = true;

    private ModeType gameMode;
    private bool gameHudShown;

    protected override void Init()
    {
        Reset();
    }

    public ModeType GameMode { set { gameMode = value; } }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    /// <summary>
    /// Hides every HUD.
    /// </summary>
    public void Reset()
    {
        gameHudShown = false;
        foreach (var hud in playerHuds)
        {
            hud.controlsHud.SetActive(false);
            hud.gameHud.SetActive(false);
        }
    }

    public void ShowControlsHud()
    {
        SetHudsInPlay(hud => hud.controlsHud);
    }

    public void HideControlsHud()
    {
        foreach (var hud in playerHuds)
        {
            hud.controlsHud.SetActive(false);
        }
    }

    public void ShowGameHud()
    {
        SetHudsInPlay(hud => hud.gameHud);
        foreach (var hud in playerHuds)
        {
            hud.money.gameObject.SetActive(gameMode == ModeType.Td);
        }

        gameHudShown = true;
        UpdateGameHud();
    }

    public void OnPausePressed()
    {
        SceneSingletonBehaviour<MenuManager>.Instance.ShowAllPlayers(MenuType.Pause);
    }

    /// <summary>
    /// Shows the chosen HUD of each player whose hero is in play and hides the others.
    /// </summary>
    private void SetHudsInPlay(Func<PlayerHud, GameObject> hudObject)
    {
        var heroesInPlay = HeroesManager.Instance.AlivePlayerHeroes.Concat(HeroesManager.Instance.DeadPlayerHeroes).ToList();
        for (int i = 0; i < playerHuds.Length; i++)
        {
            hudObject(playerHuds[i]).SetActive(heroesInPlay.Contains(HeroesManager.Instance.GetHero(i)));
        }
    }

    private void UpdateGameHud()
    {
        var statistic = GameStatisticManager.Instance;
        for (int i = 0; i < playerHuds.Length; i++)
        {
            var hud = playerHuds[i];
            if (!hud.gameHud.activeInHierarchy)
            {
                continue;
            }

            var hero = HeroesManager.Instance.GetHero(i);
            var weapon = hero.GetWeapon();
            SetValue(hud.health, Mathf.CeilToInt(hero.HeroStateInfo.Health));
            SetValue(hud.ammo, weapon != null ? weapon.Ammo : 0);
            SetValue(hud.level, statistic.XpStateInfo.Level);
            SetValue(hud.score, statistic.TotalScore);
            SetValue(hud.money, TdManager.Instance.Money);
        }
    }

    /// <summary>
    /// Writes only to a shown wrapper (a hidden one has not cached its text yet).
    /// </summary>
    private static void SetValue(IntTextWrapperComponent wrapper, int value)
    {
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
            return;
        }

        if (gameHudShown)
        {
            UpdateGameHud();
        }
    }
}
