using UnityEngine;

/// <summary>Shows a saved option or statistic in the int or bool text wrapper; refreshes when enabled and on OnValueChanged.</summary>
public class PrefsValueComponent : MonoBehaviour, IValueChanged
{
    [Header("Saved value")]
    [SerializeField] private PrefsKey key;
    [SerializeField] private int defaultValue;

    [Header("Text")]
    [SerializeField] private TextWrapperComponent<int> intText;
    [SerializeField] private TextWrapperComponent<bool> boolText;

    private bool started;

    /// <summary>The first refresh waits for Start, when the wrappers have run their Awake.</summary>
    private void Start()
    {
        started = true;
        Refresh();
    }

    private void OnEnable()
    {
        if (started)
        {
            Refresh();
        }
    }

    void IValueChanged.OnValueChanged() => Refresh();

    private void Refresh()
    {
        if (intText != null)
        {
            intText.Value = SaveTools.GetInt(key, defaultValue);
        }

        if (boolText != null)
        {
            boolText.Value = SaveTools.GetBool(key, defaultValue != 0);
        }
    }
}
