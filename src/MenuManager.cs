/*
 * A scene singleton that builds and routes the per-player menus. In Start it finds every object
 * with the configured tag that carries a PlayerIdentifier, creates one copy of each menu prefab
 * under it, and records each copy under its (player, menu type) pair. Showing a menu first
 * deactivates every menu, and hiding or closing one reactivates the rest. Input axes are reset
 * around each switch so held input doesn't carry over into the next menu.
 */
using CustomAttributes;
using System;
using System.Collections.Generic;
using TiltFive;
using UnityEngine;
using UnityEngine.EventSystems;

public sealed class MenuManager : SceneSingletonBehaviour<MenuManager>
{
    [Serializable]
    private class MenuItem
    {
        public MenuComponent menu;
        public MenuType type = MenuType.Main;
    }

    [SerializeField]
    [TagAsString]
    private string menuRootTag = "";

    [SerializeField]
    [Expand(true, false, "type", "menu")]
    private List<MenuItem> menuPrefabs;

    [Space(5.0f)]
    [SerializeField]
    private MenuType menuOpendAtStart;

    [SerializeField]
    private Material NoZTestMaterial;

    /// <summary>
    /// Tuple compares by value, so a freshly built tuple with the same player and type finds the
    /// stored menu. A prefab list with the same type twice makes Add throw in Start.
    /// </summary>
    private Dictionary<Tuple<PlayerIndex, MenuType>, MenuComponent> playerMenus = new Dictionary<Tuple<PlayerIndex, MenuType>, MenuComponent>();

    public void Show(PlayerIndex playerIndex, MenuType menuType)
    {
        MenuComponent menu;
        if (playerMenus.TryGetValue(new Tuple<PlayerIndex, MenuType>(playerIndex, menuType), out menu))
        {
            UnityEngine.Input.ResetInputAxes();

            // Deactivating every menu first saves each selection and releases all locks before
            // this menu takes over.
            DeactivateAll();
            menu.Show();
        }
        else
        {
            Debug.LogError("Menu not found " + menuType);
        }
    }

    public void ShowAllPlayers(MenuType menuType, bool livingPlayersOnly = false)
    {
        // Chooses between the living heroes and all player heroes as HeroesManager lists them.
        IEnumerable<HeroController> heroes = livingPlayersOnly ?
            SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes :
            SceneSingletonBehaviour<HeroesManager>.Instance.AllPlayerHeroes;

        UnityEngine.Input.ResetInputAxes();

        DeactivateAll();
        ShowPlayers(heroes, menuType);
    }

    public void ShowPlayers(IEnumerable<HeroController> heroControllers, MenuType menuType)
    {
        UnityEngine.Input.ResetInputAxes();

        DeactivateAll();
        // Deactivation happens once, before the loop, so the menus shown here stay active
        // together, one per player.
        foreach (var hero in heroControllers)
        {
            // Hero indices are zero-based and PlayerIndex is one-based, so hero 0 maps to
            // PlayerIndex value 1.
            PlayerIndex playerIndex = (PlayerIndex)(hero.PlayerIndex + 1);

            MenuComponent menu;
            if (playerMenus.TryGetValue(new Tuple<PlayerIndex, MenuType>(playerIndex, menuType), out menu))
            {
                menu.Show();
            }
            else
            {
                // A missing menu is logged and skipped, and the loop goes on to the other heroes.
                Debug.LogError($"Player {playerIndex} {menuType} Menu not found.");
            }
        }
    }

    /// <summary>
    /// Hide keeps the menu's remembered selection. ActivateAll reaches every menu, but Activate
    /// returns early for hidden ones, so only the menus still showing become active again.
    /// </summary>
    public void Hide(PlayerIndex playerIndex, MenuType menuType)
    {
        MenuComponent menu;
        if (playerMenus.TryGetValue(new Tuple<PlayerIndex, MenuType>(playerIndex, menuType), out menu))
        {
            menu.Hide();

            UnityEngine.Input.ResetInputAxes();

            ActivateAll();
        }
        else
        {
            Debug.LogError("Menu not found " + menuType);
        }
    }

    /// <summary>
    /// Works like Hide but also forgets the remembered selection.
    /// </summary>
    public void Close(PlayerIndex playerIndex, MenuType menuType)
    {
        MenuComponent menu;
        if (playerMenus.TryGetValue(new Tuple<PlayerIndex, MenuType>(playerIndex, menuType), out menu))
        {
            menu.Close();

            UnityEngine.Input.ResetInputAxes();

            ActivateAll();
        }
        else
        {
            Debug.LogError("Menu not found " + menuType);
        }
    }

    /// <summary>
    /// Acts on the first entry whose object matches. It does nothing when no menu matches, whereas
    /// the typed overloads log an error.
    /// </summary>
    public void Hide(GameObject menuGameObject)
    {
        foreach (var item in playerMenus)
        {
            if (item.Value.gameObject == menuGameObject)
            {
                item.Value.Hide();

                UnityEngine.Input.ResetInputAxes();

                ActivateAll();
                return;
            }
        }
    }

    public void Close(GameObject menuGameObject)
    {
        foreach (var item in playerMenus)
        {
            if (item.Value.gameObject == menuGameObject)
            {
                item.Value.Close();

                UnityEngine.Input.ResetInputAxes();

                ActivateAll();
                return;
            }
        }
    }

    /// <summary>
    /// Unlike the single-menu calls, HideAll and CloseAll neither reset input nor reactivate
    /// anything.
    /// </summary>
    public void HideAll()
    {
        foreach (var item in playerMenus)
        {
            item.Value.Hide();
        }
    }

    public void CloseAll()
    {
        foreach (var item in playerMenus)
        {
            item.Value.Close();
        }
    }

    /// <summary>
    /// Activate skips inactive menus, so this affects only menus that are showing.
    /// </summary>
    private void ActivateAll()
    {
        foreach (var item in playerMenus)
        {
            item.Value.Activate();
        }
    }

    private void DeactivateAll()
    {
        foreach (var item in playerMenus)
        {
            item.Value.Deactivate();
        }
    }

    protected override void Init()
    {
    }

    /// <summary>
    /// Menus are built in Start rather than Init, and the dictionary is cleared first, so it only
    /// ever holds the copies created here.
    /// </summary>
    private void Start()
    {
        // FindGameObjectsWithTag returns only active objects and throws if the tag is not defined.
        GameObject[] menuRootGameObjects = GameObject.FindGameObjectsWithTag(menuRootTag);

        playerMenus.Clear();
        for (int i = 0; i < menuRootGameObjects.Length; ++i)
        {
            GameObject menuRoot = menuRootGameObjects[i];
            PlayerIdentifier playerIdentifier = null;
            // A root for which this lookup fails gets no menus.
            if (menuRoot.TryGetComponent(ref playerIdentifier))
            {
                PlayerIndex playerIndex = playerIdentifier.PlayerIndex;
                foreach (MenuItem item in menuPrefabs)
                {
                    // Passing false for worldPositionStays keeps each copy's prefab local layout
                    // under its root.
                    var menu = Instantiate(item.menu, menuRoot.transform, false);
                    // Init hides the copy right away, so no menu is visible until one is shown.
                    menu.Init();
                    playerMenus.Add(new Tuple<PlayerIndex, MenuType>(playerIndex, item.type), menu);

                    // Passing true includes inactive children, so images in initially hidden
                    // sub-panels also get the material.
                    var images = menu.GetComponentsInChildren<UnityEngine.UI.Image>(true);
                    foreach (var image in images)
                    {
                        image.material = NoZTestMaterial;
                    }
                }
            }
        }

        // Opens the start menu for every player hero, living or not.
        if (menuOpendAtStart != MenuType.None)
        {
            ShowAllPlayers(menuOpendAtStart);
        }
    }
}
