/*
 * Shows a float as invariant-culture text, so the decimal point is always '.'.
 */
using System.Globalization;

public sealed class FloatTextWrapperComponent : TextWrapperComponent<float>
{
    protected override void OnValueChanged()
    {
        text.text = Value.ToString(CultureInfo.InvariantCulture);
    }
}
