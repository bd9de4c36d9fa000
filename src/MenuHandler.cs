/*
 * Base for menu components that switch between menus. Derived handlers call ShowMenu, which first
 * closes or hides menus through the scene's MenuManager and then shows the target menu to all
 * players.
 */
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(MenuComponent))]
public abstract class MenuHandler : MonoBehaviour
{
    protected enum CloseOptions
    {
        None,
        Hide,
        Close,
        HideAll,
        CloseAll,
    }

    /// <summary>
    /// Closes or hides menus as requested, then shows the given menu to all players
    /// </summary>
    protected void ShowMenu(MenuType type, CloseOptions closeOptions = CloseOptions.None)
    {
        // None matches no case, so nothing is closed or hidden and the new menu opens over the
        // current ones. Hide and Close act only on this menu's own object.
        switch (closeOptions)
        {
            case CloseOptions.Hide:
                SceneSingletonBehaviour<MenuManager>.Instance.Hide(gameObject);
                break;
            case CloseOptions.Close:
                SceneSingletonBehaviour<MenuManager>.Instance.Close(gameObject);
                break;
            case CloseOptions.HideAll:
                SceneSingletonBehaviour<MenuManager>.Instance.HideAll();
                break;
            case CloseOptions.CloseAll:
                SceneSingletonBehaviour<MenuManager>.Instance.CloseAll();
                break;
        }

        SceneSingletonBehaviour<MenuManager>.Instance.ShowAllPlayers(type, false);
    }
}
