/*
 * Generic base that formats a value into the sibling TextMeshProUGUI. Setting Value stores it and
 * calls the derived OnValueChanged to refresh the text.
 */
using TMPro;
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(TextMeshProUGUI))]
public abstract class TextWrapperComponent<T> : MonoBehaviour
{
    protected TextMeshProUGUI text;
    protected T value;

    private void Awake()
    {
        text = GetComponent<TextMeshProUGUI>();
    }

    public T Value
    {
        get { return value; }
        // Every assignment refreshes the text, even when the value is unchanged.
        set
        {
            this.value = value;
            OnValueChanged();
        }
    }

    public TextMeshProUGUI Text
    {
        get { return text; }
    }

    protected abstract void OnValueChanged();
}
