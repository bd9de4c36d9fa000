/*
 * Base behaviour for a menu panel that belongs to one Tilt Five player, found through the nearest
 * PlayerIdentifier up the hierarchy. Show and Hide toggle the object and call Activate and
 * Deactivate, which bring the menu to the front, lock other canvas groups, fire the menu events
 * and manage that player's UI selection. Deactivate remembers the selected control inside the menu
 * through a weak reference, and the next Activate restores it; Close also forgets it. Activate and
 * Deactivate do nothing while the object is inactive, so Show enables the object before activating
 * and Hide deactivates before disabling.
 */
using System.Runtime.CompilerServices;
using TiltFive;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
[DisallowMultipleComponent]
public class MenuComponent : MonoBehaviour
{
    [SerializeField]
    private UnityEvent onMenuActivated = new UnityEvent();
    public UnityEvent OnMenuActivated
    {
        get => onMenuActivated;
    }

    [SerializeField]
    private UnityEvent onMenuDeactivated = new UnityEvent();
    public UnityEvent OnMenuDeactivated
    {
        get => onMenuDeactivated;
    }

    /// <summary>
    /// Activate takes the canvas-group locks and Deactivate releases them again.
    /// </summary>
    private CanvasGroupLocker canvasGroupLocker = new CanvasGroupLocker();
    /// <summary>
    /// Deactivate sets this reference and the next Activate uses it up. Because the reference is
    /// weak, it doesn't keep the remembered object alive.
    /// </summary>
    private System.WeakReference lastSelected;

    /// <summary>
    /// Every menu starts hidden once it is set up.
    /// </summary>
    public virtual void Init()
    {
        gameObject.SetActive(false);
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);

        Activate();
    }

    public virtual void Hide()
    {
        Deactivate();

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike Hide, this drops the remembered selection, so the next Show picks a fresh control.
    /// </summary>
    public virtual void Close()
    {
        Hide();

        lastSelected = null;
    }

    public virtual bool IsShowing()
    {
        return isActiveAndEnabled;
    }

    public void Activate()
    {
        if (isActiveAndEnabled)
        {
            // Moving the menu to the last sibling draws it above its siblings in the canvas.
            transform.SetAsLastSibling();

            canvasGroupLocker.LockAllButNotInTransform(transform);

            onMenuActivated.Invoke();

            bool selectedNotFound = true;
            // The selection steps below require the current event system to be a
            // TiltFiveEventSystem.
            TiltFiveEventSystem tfEventSystem = EventSystem.current as TiltFiveEventSystem;
            PlayerIndex tfPlayerIndex = GetPlayerIndex();

            // Restores the selection saved by Deactivate. The reference is cleared either way, so
            // it is used only once.
            if (lastSelected != null)
            {
                var lastSelectedGO = (GameObject)lastSelected.Target;
                // Unity's overloaded null check also treats a destroyed GameObject as null, so a
                // saved selection that was destroyed falls through to picking a new control.
                if (lastSelectedGO != null)
                {
                    TiltFiveInputModule.TiltFiveBaseEventData eventData = new TiltFiveInputModule.TiltFiveBaseEventData(tfEventSystem, tfPlayerIndex);
                    tfEventSystem.SetSelected(tfPlayerIndex, lastSelectedGO.GetComponent<Selectable>());
                    ExecuteEvents.Execute(lastSelectedGO, eventData, ExecuteEvents.selectHandler);
                    selectedNotFound = false;
                }
                lastSelected = null;
            }

            if (selectedNotFound)
            {
                // Picks a new selection when the player has none or the current one lies outside
                // this menu; a selection already inside the menu is kept.
                if (!tfEventSystem.TryGetSelected(tfPlayerIndex, out Selectable sel) || (sel != null && sel.transform.IsChildOf(transform) == false))
                {
                    // Takes the first child in hierarchy order that is active, interactable and
                    // reachable by navigation; controls whose navigation mode is None are passed
                    // over.
                    Selectable[] selectables = GetComponentsInChildren<Selectable>();
                    foreach (Selectable s in selectables)
                    {
                        if (s.isActiveAndEnabled && s.IsInteractable())
                        {
                            if (s.navigation.mode != Navigation.Mode.None)
                            {
                                TiltFiveInputModule.TiltFiveBaseEventData eventData = new TiltFiveInputModule.TiltFiveBaseEventData(tfEventSystem, tfPlayerIndex);
                                tfEventSystem.SetSelected(tfPlayerIndex, s);
                                ExecuteEvents.Execute(s.gameObject, eventData, ExecuteEvents.selectHandler);
                                break;
                            }
                        }
                    }
                }
            }

            HotkeyComponent[] hotkeys = GetComponentsInChildren<HotkeyComponent>();
            foreach(HotkeyComponent hotkey in hotkeys)
            {
                // The subtraction turns the one-based player index into the zero-based index the
                // hotkeys take, the same mapping used elsewhere in this code.
                hotkey.SetPlayerIndex((int)tfPlayerIndex - 1);
            }
        }
    }

    public void Deactivate()
    {
        if (isActiveAndEnabled)
        {
            onMenuDeactivated.Invoke();

            EventSystem eventSystem = EventSystem.current;

            PlayerIndex tfPlayerIndex = GetPlayerIndex();

            TiltFiveEventSystem tfEventSystem = eventSystem as TiltFiveEventSystem;
            // Remembers and cancels the player's selection only when it is inside this menu,
            // leaving selections in other menus alone.
            if (tfEventSystem != null && tfEventSystem.TryGetSelected(tfPlayerIndex, out Selectable sel) && sel.transform.IsChildOf(transform))
            {
                lastSelected = new System.WeakReference(sel.gameObject);
                tfEventSystem.TryCancelSelection(tfPlayerIndex);
            }

            // Releases the canvas-group locks that Activate took.
            canvasGroupLocker.UnlockAll();
        }
    }

    /// <summary>
    /// Searches this object and its parents. A menu with no PlayerIdentifier above it gets None.
    /// </summary>
    private PlayerIndex GetPlayerIndex()
    {
        PlayerIdentifier tfPlayer = transform.GetComponentInParent<PlayerIdentifier>();
        return (tfPlayer != null ? tfPlayer.PlayerIndex : PlayerIndex.None);
    }
}
