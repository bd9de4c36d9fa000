/*
 * Loads a localization JSON text asset from Resources once, at construction. On request it
 * flattens that data into an id-to-text dictionary for one locale, and an entry with no text for
 * that locale gets an empty string.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class DefaultLocalizationReceiver : ILocalizationReceiver
{
    private const string localizationPath = "Localization/Localization";

    private LocalizationData localizationData;
    private LocalizationData.Locale defaultLocale;

    public DefaultLocalizationReceiver()
    {
        // The path is relative to a Resources folder and leaves out the file extension.
        var localizationJSON = UnityEngine.Resources.Load<TextAsset>(localizationPath);

        localizationData = JsonUtility.FromJson<LocalizationData>(localizationJSON.text);
        // A shared fallback used when an entry has no translation for the requested locale, so a
        // missing text maps to an empty string.
        defaultLocale = new LocalizationData.Locale { id = "", value = "" };
    }

    #region ILocalizationReceiver

    public Dictionary<string, string> Get(string localeName)
    {
        Dictionary<string, string> localization = new Dictionary<string, string>();

        foreach (LocalizationData.Entry entry in localizationData.localization)
        {
            // Dictionary.Add throws if two entries share an id. Locale ids match by exact string,
            // and the first match wins.
            localization.Add(entry.id, (entry.locales.Find(x => x.id == localeName) ?? defaultLocale).value);
        }

        return localization;
    }

    #endregion
}
