using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Turns the stick of this control's player into calls of onAxis while the control is that
/// player's selection: one call with the signed axis value (times valueScale) per tilt past the
/// threshold, latched until the stick comes back. The control's navigation along the axis should
/// point to itself, so the input module keeps it selected.
/// </summary>
public class ChildNavigation : MonoBehaviour
{
    [Header("Axis")]
    [SerializeField]
    private string axisName = "Horizontal";
    [SerializeField]
    private float pressThreshold = 0.5f;
    [SerializeField]
    private float releaseThreshold = 0.15f;
    [SerializeField]
    private float valueScale = 1.0f;

    [Header("Handler")]
    [SerializeField]
    private UnityEvent<float> onAxis = new UnityEvent<float>();

    private Selectable selectable;
    private PlayerIdentifier player;
    private TiltFiveBaseInput input;
    private bool released;
    private bool paused;

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    private void Awake()
    {
        selectable = GetComponent<Selectable>();
        player = GetComponentInParent<PlayerIdentifier>();
    }

    private void Update()
    {
        // A tilt that was already held when the control got selected (or resumed) does not count.
        if (paused || player == null || !IsSelected() || !FindInput())
        {
            released = false;
            return;
        }

        float value = input.GetAxisRaw(axisName);
        // A tilt counts only along this control's axis, not when the other axis is stronger.
        float crossValue = input.GetAxisRaw(axisName.ToLower() == "vertical" ? "Horizontal" : "Vertical");

        if (Mathf.Abs(value) <= releaseThreshold)
        {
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
            eventSystem.TryGetSelected(player.PlayerIndex, out Selectable selected) &&
            selected == selectable;
    }

    /// <summary>
    /// The scene holds one TiltFiveBaseInput per player.
    /// </summary>
    private bool FindInput()
    {
        if (input == null)
        {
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
