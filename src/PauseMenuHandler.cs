using UnityEngine;

/// <summary>
/// Menu <see cref="PauseMenuHandler"/>
/// </summary>
public class PauseMenuHandler : MenuHandler
{
    /// <summary>
    /// Обработчик меню ресум
    /// </summary>
    public void OnResume()
    {
        SceneSingletonBehaviour<MenuManager>.Instance.CloseAll();
    }

    /// <summary>
    /// Обработчик возобновления игры
    /// </summary>
    public void OnRestart()
    {
        SceneSingletonBehaviour<GameManager>.Instance.CurrentGameState = GameState.Prepare;
    }

    /// <summary>
    /// Обработчик меню выхода в основное меню
    /// </summary>
    public void OnMainMenu()
    {
        ShowMenu(MenuType.Main, CloseOptions.CloseAll);
    }

    /// <summary>
    /// Обработчик активации меню  паузы
    /// </summary>
    public void OnMenuActivated()
    {
        // Pause and Resume are called in pairs through the activate and deactivate handlers;
        // PlayerDisconnectedMenuHandler reuses them by calling base.
        SceneSingletonBehaviour<GameManager>.Instance.Pause();
        SceneSingletonBehaviour<AudioManager>.Instance.PauseAllSound();
    }

    /// <summary>
    /// Обработчик закрытия меню паузы
    /// </summary>
    public void OnMenuDeactivated()
    {
        SceneSingletonBehaviour<GameManager>.Instance.Resume();
        SceneSingletonBehaviour<AudioManager>.Instance.ResumeAllSound();
    }
}
