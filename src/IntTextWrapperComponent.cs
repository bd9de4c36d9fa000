/*
 * Shows an int as invariant-culture text, optionally with comma group separators.
 */
using System.Globalization;

public sealed class IntTextWrapperComponent : TextWrapperComponent<int>
{
    [UnityEngine.SerializeField] private bool useNumberGroupSeparator = false;

    protected override void OnValueChanged()
    {
        // With the flag on, "#,0" turns 1234567 into "1,234,567" and 0 into "0".
        if (useNumberGroupSeparator)
        {
            text.text = Value.ToString("#,0", CultureInfo.InvariantCulture.NumberFormat);
        }
        else
        {
            text.text = Value.ToString(CultureInfo.InvariantCulture.NumberFormat);
        }
    }
}
