/*
 * Returns the table of strings by id for a locale name.
 */
using System.Collections.Generic;

public interface ILocalizationReceiver
{
    Dictionary<string, string> Get(string localeName);
}
