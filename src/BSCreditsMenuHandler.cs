using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Used for missing BS Credits menu functionality
/// </summary>
public sealed class BSCreditsMenuHandler : MenuHandler
{
    /// <summary>
    /// Closes every open menu first, so the main menu is the only one left on screen.
    /// </summary>
    public void OnBack()
    {
        ShowMenu(MenuType.Main, CloseOptions.CloseAll);
    }

    /// <summary>
    /// Steps back to the previous credits page, again closing everything before showing it.
    /// </summary>
    public void OnPrev()
    {
        ShowMenu(MenuType.TILT5Credits, CloseOptions.CloseAll);
    }
}
