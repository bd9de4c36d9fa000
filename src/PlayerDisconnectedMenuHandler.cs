/*
 * Pause screen shown while Tilt Five players are disconnected. It pauses like the pause menu and
 * lists, for each monitored missing player, whether the glasses or the wand is missing. Resume and
 * back buttons appear only once nobody is missing. Update polls the player monitor each frame,
 * rewrites the indicators and caption, and moves this player's wand selection to resume when the
 * state turns ready.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TiltFive;

/// <summary>
/// Menu PlayerDisconnected
/// </summary>
public class PlayerDisconnectedMenuHandler : PauseMenuHandler
{
    [SerializeField] private TextMeshProUGUI caption;
    [SerializeField] private TextMeshProUGUI[] playerStatusIndicators = new TextMeshProUGUI[4];
    [SerializeField] private Button resumeButton;
    [SerializeField] private Button mainMenuButton;
    [SerializeField] private Button backButton;
    [SerializeField] private GameObject indicatorRoot;

    /// <summary>
    /// Captions are chosen as singular or plural from the missing count while waiting and from the
    /// monitored player count once ready.
    /// </summary>
    private readonly string CAPTION_WAITING_SINGULAR = "Waiting for missing player" + System.Environment.NewLine + "to reconnect...";
    private readonly string CAPTION_WAITING_PLURAL = "Waiting for missing players" + System.Environment.NewLine + "to reconnect...";
    private readonly string CAPTION_READY_SINGULAR = "Player reconnected!" + System.Environment.NewLine + "Resume game?";
    private readonly string CAPTION_READY_PLURAL = "All players connected!" + System.Environment.NewLine + "Resume game?";

    private readonly string INDICATOR_MISSING_GLASSES = "Missing" + System.Environment.NewLine + "Glasses";
    private readonly string INDICATOR_MISSING_WAND = "Missing" + System.Environment.NewLine + "Wand";
    private readonly string INDICATOR_READY = "Ready";

    private TiltFivePlayerMonitor tiltFivePlayerMonitor;
    /// <summary>
    /// Ready state seen by the last Update; selection moves to resume only on the change from not
    /// ready to ready.
    /// </summary>
    private bool previousConnectionState;

    public void OnMenuActivated()
    {
        // Pauses the game and all sound as the pause menu does.
        base.OnMenuActivated();

        // Starts as not ready with resume and back hidden, so the first ready Update selects
        // resume; until then the main menu button holds the selection.
        previousConnectionState = false;
        indicatorRoot.SetActive(true);

        resumeButton.interactable = false;
        resumeButton.gameObject.SetActive(false);

        backButton.interactable = false;
        backButton.gameObject.SetActive(false);

        Select(mainMenuButton);
    }

    /// <summary>
    /// Moves this menu's player's selection, which its wand reads from the TiltFiveEventSystem.
    /// </summary>
    private void Select(Selectable selectable)
    {
        TiltFiveEventSystem eventSystem = EventSystem.current as TiltFiveEventSystem;
        PlayerIndex playerIndex = GetComponentInParent<PlayerIdentifier>().PlayerIndex;
        TiltFiveInputModule.TiltFiveBaseEventData eventData = new TiltFiveInputModule.TiltFiveBaseEventData(eventSystem, playerIndex);
        // The previous selection gets its deselect event before the new one is stored and
        // selected.
        if (eventSystem.TryGetSelected(playerIndex, out Selectable selected) && selected != null)
        {
            ExecuteEvents.Execute(selected.gameObject, eventData, ExecuteEvents.deselectHandler);
        }
        eventSystem.SetSelected(playerIndex, selectable);
        ExecuteEvents.Execute(selectable.gameObject, eventData, ExecuteEvents.selectHandler);
    }

    private void SetStatusIndicators(out int missingPlayerCount)
    {
        PlayerIndex[] missingplayers = tiltFivePlayerMonitor.GetMissingPlayers();

        missingPlayerCount = 0;
        for (int i = 0; i < missingplayers.Length; i++)
        {
            var indicator = playerStatusIndicators[i];

            // Indicator slot i follows entry i of the missing-players array; its parent row is
            // shown only when that player is monitored.
            indicator.transform.parent.gameObject.SetActive(tiltFivePlayerMonitor.IsPlayerMonitored(missingplayers[i]));

            if (tiltFivePlayerMonitor.IsPlayerMonitored(missingplayers[i]))
            {
                // An entry of PlayerIndex.None is shown as ready and is not added to the missing
                // count.
                if (missingplayers[i] != PlayerIndex.None)
                {
                    missingPlayerCount++;
                    indicator.color = Color.red;
                    // A listed player that TiltFive.Player reports as connected is shown as
                    // missing a wand; otherwise the glasses are shown as missing.
                    indicator.text = TiltFive.Player.IsConnected(missingplayers[i]) ? INDICATOR_MISSING_WAND : INDICATOR_MISSING_GLASSES;
                }
                else
                {
                    indicator.color = Color.white;
                    indicator.text = INDICATOR_READY;
                }
            }
        }
    }

    private void Update()
    {
        if (tiltFivePlayerMonitor == null)
        {
            // Looked up lazily and kept once found.
            tiltFivePlayerMonitor = SceneSingletonBehaviour<TiltFivePlayerMonitor>.Instance;
        }

        int missingPlayerCount;

        SetStatusIndicators(out missingPlayerCount);

        bool isReady = missingPlayerCount < 1;
        indicatorRoot.SetActive(!isReady);

        resumeButton.interactable = isReady;
        resumeButton.gameObject.SetActive(isReady);

        backButton.interactable = isReady;
        backButton.gameObject.SetActive(isReady);

        if (isReady)
        {
            caption.text = tiltFivePlayerMonitor.GetMonitoredPlayerCount() > 1 ? CAPTION_READY_PLURAL : CAPTION_READY_SINGULAR;
        }
        else
        {
            caption.text = missingPlayerCount > 1 ? CAPTION_WAITING_PLURAL : CAPTION_WAITING_SINGULAR;
        }

        // Fires once per change to ready, including the first Update after activation if everyone
        // is already connected.
        if (isReady && previousConnectionState != isReady)
        {
            Select(resumeButton);
        }

        previousConnectionState = isReady;
    }
}
