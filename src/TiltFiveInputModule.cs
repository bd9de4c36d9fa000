/*
 * Drives UI navigation for four players, each read through its own wand. Every Process call reads
 * each player's stick and trigger, moves that player's selection in TiltFiveEventSystem, and sends
 * move, submit and cancel events that carry the player index. Stick and trigger are edge-triggered
 * through a per-player WandState, so holding either one gives a single action until it falls back
 * past a lower threshold. Submit marks the selection confirmed, and later submits are ignored
 * until a cancel clears the confirmation; cancel fires only on a confirmed selection.
 */
using System.Collections.Generic;
using TiltFive;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Input = TiltFive.Input;

[RequireComponent(typeof(TiltFiveEventSystem))]
public class TiltFiveInputModule : CustomInputModule
{
    public ControllerIndex controllerIndex;
    public WandOrientation wandOrientation = WandOrientation.Normal;

    public Input.WandButton[] SubmitButtons;
    public Input.WandButton[] CancelButtons;

    public bool UseWandTriggerSubmit = true;
    /// <summary>
    /// The trigger counts as pressed at 0.5 or more and rearms only after falling to 0.35 or less.
    /// Values in between keep the current state, so a trigger hovering near 0.5 does not fire
    /// twice.
    /// </summary>
    public float triggerPressThreshold = 0.5f;
    public float triggerReleaseThreshold = 0.35f;

    public bool UseWandStick = true;
    /// <summary>
    /// A tilt larger than this magnitude counts as a move, and the stick must return to this
    /// magnitude or less before the next move.
    /// </summary>
    public float stickReleaseThreshold = 0.15f;

    private TiltFiveEventSystem eventSystem;       // Unity's EventSystem this module is assigned to
    
    /// <summary>
    /// WandState is a struct, so every change must write the copy back into the dictionary.
    /// </summary>
    private Dictionary<PlayerIndex, WandState> wandStates = new Dictionary<PlayerIndex, WandState>(); 

    private void Awake()
    {
        // Find our event system that this module is assigned to
        eventSystem = GetComponent<TiltFiveEventSystem>();

        // Populate input states
        for (PlayerIndex playerIndex = PlayerIndex.FIRST; playerIndex <= PlayerIndex.FOURTH; ++playerIndex)
        {
            // Each of the four players gets an entry that starts released; the helpers index the
            // dictionary directly and rely on it.
            wandStates.Add(playerIndex, new WandState() { stickReleased = true, triggerReleased = true });
        }
    }

    public override void Process()
    {
        for (PlayerIndex playerIndex = PlayerIndex.FIRST; playerIndex <= PlayerIndex.FOURTH; ++playerIndex)
        {
            // Get input axis
            Vector2 axisData = GetAxisData(playerIndex);

            // Send the move event
            TiltFiveAxisEventData axisEventData = new TiltFiveAxisEventData(eventSystem, playerIndex);
            // Constructing the event data has already made this player's selection the
            // EventSystem's current one; see TiltFiveAxisEventData.
            axisEventData.moveVector = axisData;
            axisEventData.moveDir = GetMoveDirection(axisData);

            Selectable selectable = null;
            if (eventSystem.TryGetSelected(playerIndex, out Selectable currentSelectable) && currentSelectable != null)
            {
                selectable = GetSelectableInDirection(currentSelectable, axisEventData.moveDir);
                // When the dominant axis has no neighbour, the weaker axis is tried. For example,
                // (0.8, 0.3) tries Right and then Up, and the event's direction changes only if Up
                // finds something.
                if(selectable == null)
                {
                    MoveDirection secondaryMoveDir = GetSecondaryMoveDirection(axisEventData.moveVector);
                    selectable = GetSelectableInDirection(currentSelectable, secondaryMoveDir);
                    if(selectable != null)
                    {
                        axisEventData.moveDir = secondaryMoveDir;
                    }
                }
                
                // An inactive neighbour blocks the move. The selection changes before the event is
                // sent, and the move event goes to the previously selected object.
                if (selectable != null && selectable.gameObject.activeInHierarchy)
                {
                    eventSystem.SetSelected(playerIndex, selectable);
                    ExecuteEvents.Execute(currentSelectable.gameObject, axisEventData, ExecuteEvents.moveHandler);
                }
            } 
            else
            {
                Debug.Log("Could not find the current selectable.");
            }

            // Check cancel and submit buttons
            bool cancel = CancelPressed(playerIndex);
            // SubmitPressed runs even when cancel wins, so a trigger pull in the same frame is
            // still used up by its edge tracking.
            bool submit = SubmitPressed(playerIndex) && !cancel; // Prioritize cancel over submit

            // Send cancel event
            if (cancel && eventSystem.ConfirmedSelection(playerIndex) && eventSystem.TryGetSelected(playerIndex, out Selectable selectableForCancel) && selectableForCancel != null && selectableForCancel.gameObject.activeInHierarchy && eventSystem.TryCancelSelection(playerIndex))
            {
                // Reaching this line means TryCancelSelection has already cleared the
                // confirmation, because it is the last check of the condition and runs only when
                // all the others pass.
                ExecuteEvents.Execute(selectableForCancel.gameObject, new TiltFiveBaseEventData(eventSystem, playerIndex), ExecuteEvents.cancelHandler);
            }

            // Send submit event
            if (submit && !eventSystem.ConfirmedSelection(playerIndex) && eventSystem.TryGetSelected(playerIndex, out Selectable selectableForSubmit) && selectableForSubmit != null && selectableForSubmit.gameObject.activeInHierarchy)
            {
                // Confirming first means a submit in a later frame is ignored until a cancel
                // clears the confirmation.
                eventSystem.ConfirmSelection(playerIndex);

                // There are a few things that don't technically handle ISubmitHandler, so we just "click" these
                if (selectableForSubmit is Button button)
                {
                    // Buttons get their onClick called directly, bypassing the event pipeline and
                    // any ISubmitHandler on the object.
                    button.onClick.Invoke();
                }
                else
                {
                    ExecuteEvents.Execute(selectableForSubmit.gameObject, new TiltFiveBaseEventData(eventSystem, playerIndex), ExecuteEvents.submitHandler);
                }
            }
        }
    }

    /// <summary>
    /// Determine if button was pressed.
    /// </summary>
    /// <returns></returns>
    private bool SubmitPressed(PlayerIndex playerIndex)
    {
        bool submitPressed = false;

        //WandButtons
        foreach (Input.WandButton button in SubmitButtons)
        {
            // A failed query counts as not pressed. Using |= evaluates every button, with no early
            // exit.
            submitPressed |= Input.TryGetButtonDown(button, out bool buttonDown, controllerIndex, playerIndex) && buttonDown;
        }
        // GetTriggerDown runs only when trigger submit is enabled, because && short-circuits;
        // otherwise the trigger's release tracking is never updated.
        submitPressed |= UseWandTriggerSubmit && GetTriggerDown(playerIndex);

        return submitPressed;
    }

    /// <summary>
    /// Determine if cancel was pressed.
    /// </summary>
    /// <returns></returns>
    private bool CancelPressed(PlayerIndex playerIndex)
    {
        bool cancelPressed = false;

        //WandButtons
        foreach (Input.WandButton button in CancelButtons)
        {
            cancelPressed |= Input.TryGetButtonDown(button, out bool buttonDown, controllerIndex, playerIndex) && buttonDown;
        }

        return cancelPressed;
    }

    /// <summary>
    /// Get trigger down events
    /// </summary>
    /// <returns></returns>
    private bool GetTriggerDown(PlayerIndex playerIndex)
    {
        if (Input.TryGetTrigger(out float value, controllerIndex, playerIndex))
        {
            WandState state = wandStates[playerIndex];
            // With 0.5 and 0.35, trigger values 0.6, 0.45, 0.6 give one press because 0.45 does
            // not rearm, while 0.6, 0.3, 0.6 give two.
            if (value >= triggerPressThreshold && state.triggerReleased)
            {
                state.triggerReleased = false;
                wandStates[playerIndex] = state;
                return true;
            }
            else if (value <= triggerReleaseThreshold)
            {
                state.triggerReleased = true;
                wandStates[playerIndex] = state;
            }
        }

        return false;
    }

    /// <summary>
    /// Get stick axis data
    /// </summary>
    /// <returns></returns>
    private Vector2 GetAxisData(PlayerIndex playerIndex)
    {
        // Orientation is applied before the threshold checks; rotating or negating the vector does
        // not change its magnitude.
        if (Input.TryGetStickTilt(out Vector2 rawAxisData, controllerIndex, playerIndex))
        {
            // We cannot rotate the input module like we do the Original input module because 
            // we have a singular controller and 4 potentially independent input modules, so we just adjust the vector to the odjusted orientation.

            if (wandOrientation != WandOrientation.Normal)
            {
                switch (wandOrientation)
                {
                    case WandOrientation.Clockwise90:
                        rawAxisData = MathTools.Rotate(rawAxisData, 90.0f);
                        break;
                    case WandOrientation.Counterclockwise90:
                        rawAxisData = MathTools.Rotate(rawAxisData, -90.0f);
                        break;
                    case WandOrientation.UpsideDown:
                        rawAxisData *= -1.0f;
                        break;
                }
            }

            WandState state = wandStates[playerIndex];
            // The release check comes first so a stick back at centre rearms in the same call.
            // While the stick stays past the threshold, zero is returned, giving one move per
            // tilt.
            if (!state.stickReleased && rawAxisData.magnitude <= stickReleaseThreshold)
            {
                state.stickReleased = true;
                wandStates[playerIndex] = state;
            }

            if (!state.stickReleased)
            {
                return Vector2.zero;
            }

            // A small tilt while released also yields zero. With 0.15, a magnitude of 0.1 gives
            // zero, while 0.4 returns the vector and locks until the stick falls to 0.15 or less.
            if (rawAxisData.magnitude > stickReleaseThreshold)
            {
                state.stickReleased = false;
                wandStates[playerIndex] = state;
                return rawAxisData;
            }
        }

        return Vector2.zero;
    }

    /// <summary>
    /// Helper function for picking the largest move direction
    /// </summary>
    /// <returns></returns>
    private MoveDirection GetMoveDirection(Vector2 vector2)
    {
        // Ties favour horizontal, so (0.5, -0.5) gives Right and (0.2, -0.7) gives Down.
        if (vector2 == Vector2.zero)
        {
            return MoveDirection.None;
        }

        float xMag = Mathf.Abs(vector2.x);
        float yMag = Mathf.Abs(vector2.y);

        if (xMag >= yMag)
        {
            return vector2.x >= 0 ? MoveDirection.Right : MoveDirection.Left;
        }

        return vector2.y >= 0.0f ? MoveDirection.Up : MoveDirection.Down;
    }

    /// <summary>
    /// Helper function for getting the secondary move direction, which is basically get move derection but inverted.
    /// </summary>
    /// <returns></returns>
    private MoveDirection GetSecondaryMoveDirection(Vector2 vector2)
    {
        if (vector2 == Vector2.zero)
        {
            return MoveDirection.None;
        }

        float xMag = Mathf.Abs(vector2.x);
        float yMag = Mathf.Abs(vector2.y);

        // Returns the weaker axis; at an exact tie it returns the vertical axis. A weaker axis of
        // zero gives None.
        if (xMag >= yMag)
        {
            return vector2.y > 0 ? MoveDirection.Up : vector2.y < 0 ? MoveDirection.Down : MoveDirection.None;
        }

        return vector2.x > 0.0f ? MoveDirection.Right : vector2.x < 0.0f ? MoveDirection.Left : MoveDirection.None;
    }

    /// <summary>
    /// Returns a selectable from the selectables current move direction.
    /// </summary>
    /// <param name="originSelectable"></param>
    /// <param name="moveDirection"></param>
    /// <returns></returns>
    private Selectable GetSelectableInDirection(Selectable originSelectable, MoveDirection moveDirection)
    {
        // Uses each Selectable's own navigation settings; None and any other direction give null.
        switch (moveDirection)
        {
            case MoveDirection.Left:
                return originSelectable.FindSelectableOnLeft();
            case MoveDirection.Right:
                return originSelectable.FindSelectableOnRight();
            case MoveDirection.Up:
                return originSelectable.FindSelectableOnUp();
            case MoveDirection.Down:
                return originSelectable.FindSelectableOnDown();
            default:
                return null;
        }
    }

    /// <summary>
    /// Event data that tags an event with a player, presetting selectedObject to that player's
    /// selection.
    /// </summary>
    public class TiltFiveBaseEventData : BaseEventData
    {
        public PlayerIndex PlayerIndex;

        public TiltFiveBaseEventData(EventSystem eventSystem, PlayerIndex playerIndex)
            : base(eventSystem)
        {
            PlayerIndex = playerIndex;

            if (eventSystem is TiltFiveEventSystem tfEventSystem && tfEventSystem.TryGetSelected(playerIndex, out Selectable selectedObj) && selectedObj != null)
            {
                // The selectedObject setter goes through the EventSystem's SetSelectedGameObject,
                // so building this event data makes the player's selection the system-wide one and
                // passes this data to the select and deselect handlers.
                selectedObject = selectedObj.gameObject;
            }
        }

    }

    public class TiltFiveAxisEventData : AxisEventData
    {
        public PlayerIndex PlayerIndex;

        public TiltFiveAxisEventData(EventSystem eventSystem, PlayerIndex playerIndex)
            : base(eventSystem)
        {
            PlayerIndex = playerIndex;

            if (eventSystem is TiltFiveEventSystem tfEventSystem && tfEventSystem.TryGetSelected(playerIndex, out Selectable selectedObj) && selectedObj != null)
            {
                selectedObject = selectedObj.gameObject;
            }
        }
    }

    /// <summary>
    /// True means the control has returned past its release threshold and the next press or tilt
    /// will count.
    /// </summary>
    private struct WandState
    {
        public bool stickReleased;
        public bool triggerReleased;
    }
}
