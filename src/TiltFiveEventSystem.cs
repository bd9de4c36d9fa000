/*
 * Extends the EventSystem with per-player selection state: a selected Selectable and a confirmed
 * flag for each PlayerIndex, kept in dictionaries that the input module reads each frame. The two
 * last-changed properties record which player most recently set a selection or changed its
 * confirmation.
 */
using TiltFive;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TiltFiveEventSystem : EventSystem
{
    private Dictionary<PlayerIndex, Selectable> currentSelectedObjects = new Dictionary<PlayerIndex, Selectable>();
    private Dictionary<PlayerIndex, bool> selectionConfirmed = new Dictionary<PlayerIndex, bool>();

    public PlayerIndex lastPlayerSelectionSet
    {
        get;
        private set;
    }

    public PlayerIndex lastConfirmChanged
    {
        get;
        private set;
    }

    public void SetSelected(PlayerIndex playerIndex, Selectable selectable)
    {
        currentSelectedObjects[playerIndex] = selectable;
        lastPlayerSelectionSet = playerIndex;
    }

    public bool TryGetSelected(PlayerIndex playerIndex, out Selectable selectable)
    {
        return currentSelectedObjects.TryGetValue(playerIndex, out selectable);
    }

    public void ConfirmSelection(PlayerIndex playerIndex)
    {
        selectionConfirmed[playerIndex] = true;
        lastConfirmChanged = playerIndex;
    }

    public bool TryCancelSelection(PlayerIndex playerIndex)
    {
        // Only a player that has been confirmed at least once has an entry, so any other player
        // returns false and still gets no entry.
        if(selectionConfirmed.ContainsKey(playerIndex))
        {
            selectionConfirmed[playerIndex] = false;
            lastConfirmChanged = playerIndex;
            return true;
        }

        return false;
    }

    public bool ConfirmedSelection(PlayerIndex playerIndex)
    {
        // A player with no entry counts as not confirmed.
        return (selectionConfirmed.TryGetValue(playerIndex, out bool confirmed) && confirmed);
    }
}
