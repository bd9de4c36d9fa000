using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu ModeSelect
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public sealed class ModeSelectMenuHandler : MenuHandler
{
    /// <summary>
    /// Компонент <see cref="CanvasGroup"/>
    /// </summary>
    private CanvasGroup canvasGroup;

    /// <summary>
    /// Обработчик активации меню выбора игрового режима
    /// </summary>
    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// Старт выбранного режима
    /// </summary>
    /// <param name="mode">Игровой режим</param>
    private void SelectMode(ModeType mode)
    {
        SceneSingletonBehaviour<GameManager>.Instance.CurrentGameMode = mode;
        SceneSingletonBehaviour<GameManager>.Instance.CurrentGameState = GameState.Prepare;
    }

    /// <summary>
    /// Обработчик закрытия меню ModeSelect
    /// </summary>
    public void OnBack()
    {
        ShowMenu(MenuType.Main, CloseOptions.CloseAll);
    }

    /// <summary>
    /// Обработчик начала игры в режиме Survival
    /// </summary>
    public void OnModeSurvival()
    {
        SelectMode(ModeType.Survival);
    }

    /// <summary>
    /// Обработчик начала игры в режиме TD
    /// </summary>
    public void OnModeTd()
    {
        SelectMode(ModeType.Td);
    }

    /// <summary>
    /// Обработчик начала игры в режиме Co-op
    /// </summary>
    public void OnModeCoop()
    {
        ShowMenu(MenuType.Tilt5CoopLobby, CloseOptions.CloseAll);
    }

    /// <summary>
    /// Interaction is turned off one frame after the menu opens and turned back on only when
    /// OnAnimationFinished runs.
    /// </summary>
    public void OnMenuActivated()
    {
        InvokeTools.Invoke(this, DisableInteractable, float.Epsilon);
    }

    private void DisableInteractable()
    {
        canvasGroup.interactable = false;
    }

    private void OnAnimationFinished()
    {
        canvasGroup.interactable = true;
    }
}
