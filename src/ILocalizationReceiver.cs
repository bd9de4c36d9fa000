using System.Collections.Generic;

/// <summary>
/// Source of the strings of one locale, by text id.
/// </summary>
public interface ILocalizationReceiver
{
    Dictionary<string, string> Get(string localeName);
}
