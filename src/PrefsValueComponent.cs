using UnityEngine;

/// <summary>Shows a saved option or statistic in the int or bool text wrapper; refreshes after being enabled and on OnValueChanged.</summary>
public class PrefsValueComponent : MonoBehaviour, IValueChanged
{
    [Header("Saved value")]
    [SerializeField] private PrefsKey key;
    [SerializeField] private int defaultValue;

    [Header("Text")]
    [SerializeField] private TextWrapperComponent<int> intText;
    [SerializeField] private TextWrapperComponent<bool> boolText;

    private bool refresh;

    /// <summary>
    /// The refresh waits for the next Update, when the wrappers have run their Awake and the menu's
    /// activation has saved what it counts (the statistics views).
    /// </summary>
    private void OnEnable()
    {
        refresh = true;
    }

    private void Update()
    {
        if (refresh)
        {
            refresh = false;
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
