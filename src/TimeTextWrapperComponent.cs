/*
 * Formats a count of seconds as colon-separated, zero-padded fields for whichever of days, hours,
 * minutes and seconds are enabled. The first enabled field keeps its full total, and later fields
 * wrap by the next larger unit.
 */
using UnityEngine;
using System.Globalization;

public sealed class TimeTextWrapperComponent : TextWrapperComponent<int>
{
    [SerializeField] private bool days = true;
    [SerializeField] private bool hours = true;
    [SerializeField] private bool minutes = true;
    [SerializeField] private bool seconds = true;

    protected override void OnValueChanged()
    {
        string timeString = "";

        if (days)
        {
            // The division is done in float before flooring; for example, 90061 gives 1 day.
            int v = Mathf.FloorToInt(Value / (60.0f * 60.0f * 24.0f));
            if (v < 10)
            {
                timeString = "0";
            }

            timeString += v.ToString(CultureInfo.InvariantCulture);
        }

        if (hours)
        {
            int v = Mathf.FloorToInt(Value / (60.0f * 60.0f));
            // Wrapping happens only after an earlier field. With days off, 90061 shows 25 hours,
            // giving 25:01:01; with days on it gives 01:01:01:01.
            if (timeString.Length > 0)
            {
                v %= 24;
                timeString += ":";
            }

            // Values under 10 get one leading zero, and larger values are not cut, so 100 days
            // shows as 100.
            if (v < 10)
            {
                timeString += "0";
            }

            timeString += v.ToString(CultureInfo.InvariantCulture);
        }

        if (minutes)
        {
            int v = Mathf.FloorToInt(Value / 60.0f);
            if (timeString.Length > 0)
            {
                v %= 60;
                timeString += ":";
            }

            if (v < 10)
            {
                timeString += "0";
            }

            timeString += v.ToString(CultureInfo.InvariantCulture);
        }

        if (seconds)
        {
            int v = Value;
            if (timeString.Length > 0)
            {
                v %= 60;
                timeString += ":";
            }

            if (v < 10)
            {
                timeString += "0";
            }

            timeString += v.ToString(CultureInfo.InvariantCulture);
        }

        text.text = timeString;
    }
}
