using UnityEngine;

/// <summary>
/// Menu <see cref="MainMenuHandler"/>
/// </summary>
public sealed class MainMenuHandler : MenuHandler
{
    /// <summary>
    /// Обработчик меню старта новой игры
    /// </summary>
    public void OnPlay()
    {
        ShowMenu(MenuType.ModeSelect, CloseOptions.HideAll);
    }

    /// <summary>
    /// Обработчик меню настроек
    /// </summary>
    public void OnOptions()
    {
        ShowMenu(MenuType.Options, CloseOptions.HideAll);
    }

    /// <summary>
    /// Обработчик меню статистики
    /// </summary>
    public void OnStatistics()
    {
        ShowMenu(MenuType.Statistics, CloseOptions.HideAll);
    }

    /// <summary>
    /// Обработчик меню таблицы лидеров
    /// </summary>
    public void OnLeaderBoards()
    {
        // The leaderboard is opened only with a network connection and a signed-in account that
        // has network services.
        if (!NetworkServicesManager.Instance.NetworkService.IsNetworkAvailable)
        {
            PopupTools.Show(PopupType.ErrorConnection);
            return;
        }

        if (!NetworkServicesManager.Instance.AccountService.IsSignedIn ||
            !NetworkServicesManager.Instance.AccountService.HasNetworkServices)
        {
            PopupTools.Show(PopupType.ErrorAccount);
            return;
        }

        ShowMenu(MenuType.Leaderboards, CloseOptions.HideAll);
    }

    /// <summary>
    /// Обработчик меню титров
    /// </summary>
    public void OnCredits()
    {
        ShowMenu(MenuType.TILT5Credits, CloseOptions.HideAll);
    }

    /// <summary>
    /// Обработчик активации главного меню
    /// </summary>
    public void OnMenuActivated()
    {
        SceneSingletonBehaviour<GameManager>.Instance.CurrentGameState = GameState.Menu;
    }

    /// <summary>
    /// Обработчик закрытия игры
    /// </summary>
    public void OnExit()
    {
        Application.Quit();
    }
}
