/*
 * Shows a boolean as localized text, looking up one of two serialized text ids each time the value
 * is set.
 */
using System;

public sealed class BoolTextWrapperComponent : TextWrapperComponent<Boolean>
{
    [UnityEngine.SerializeField]
    private string trueTextId = "";
    [UnityEngine.SerializeField]
    private string falseTextId = "";

    protected override void OnValueChanged()
    {
        text.text = AutoSingletonBehaviour<LocalizationManager>.Instance.Get(Value ? trueTextId : falseTextId);
    }
}
