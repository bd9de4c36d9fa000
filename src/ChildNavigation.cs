/*
 * Turns a player's stick into discrete steps for one control. Each frame it checks that this
 * control is the player's current selection in the TiltFive event system, and it finds that
 * player's input once. It fires onAxis when the axis passes pressThreshold after first dropping to
 * releaseThreshold, so a tilt that is held fires only once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>While this control is its player's selection, each stick tilt past the threshold calls onAxis once with value x valueScale.</summary>
public class ChildNavigation : MonoBehaviour
{
    [Header("Axis")]
    [SerializeField] private string axisName = "Horizontal";
    [SerializeField] private float pressThreshold = 0.5f;
    [SerializeField] private float releaseThreshold = 0.15f;
    [SerializeField] private float valueScale = 1.0f;

    [Header("Handler")]
    [SerializeField] private UnityEvent<float> onAxis = new UnityEvent<float>();

    private Selectable selectable;
    private PlayerIdentifier player;
    /// <summary>
    /// Found lazily by FindInput and kept afterwards.
    /// </summary>
    private TiltFiveBaseInput input;
    private bool released;
    private bool paused;

    public void Pause() => paused = true;

    public void Resume() => paused = false;

    private void Awake()
    {
        selectable = GetComponent<Selectable>();
        player = GetComponentInParent<PlayerIdentifier>();
    }

    private void Update()
    {
        // A tilt already held when the control got selected (or resumed) does not count.
        if (paused || player == null || !IsSelected() || !FindInput())
        {
            released = false;
            return;
        }

        float value = input.GetAxisRaw(axisName);
        // Reads the other axis, so a diagonal counts only when this axis is at least as strong.
        float crossValue = input.GetAxisRaw(axisName.ToLower() == "vertical" ? "Horizontal" : "Vertical");
        if (Mathf.Abs(value) <= releaseThreshold)
        {
            // Re-arms only once the stick is back near the centre; a value between 0.15 and 0.5
            // neither arms nor fires. Example: with the stick armed, value 0.7 and cross 0.3 fire
            // onAxis(0.7 x valueScale).
            released = true;
        }
        else if (released && Mathf.Abs(value) >= pressThreshold && Mathf.Abs(value) >= Mathf.Abs(crossValue))
        {
            released = false;
            onAxis.Invoke(value * valueScale);
        }
    }

    private bool IsSelected()
    {
        return EventSystem.current is TiltFiveEventSystem eventSystem &&
            eventSystem.TryGetSelected(player.PlayerIndex, out Selectable selected) && selected == selectable;
    }

    private bool FindInput()
    {
        if (input == null)
        {
            // If several inputs match the player, the last one found is kept.
            foreach (TiltFiveBaseInput candidate in FindObjectsOfType<TiltFiveBaseInput>())
            {
                if (candidate.playerIndex == player.PlayerIndex)
                {
                    input = candidate;
                }
            }
        }

        return input != null;
    }
}
