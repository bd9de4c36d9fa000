/*
 * Loads one locale's strings on Init and serves them by id, returning the id itself when a string
 * is missing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>Serves the strings of the system language's locale (its localeOverride entry, if any; else English's).</summary>
public class LocalizationManager : AutoSingletonBehaviour<LocalizationManager>
{
    private const SystemLanguage fallbackLanguage = SystemLanguage.English;

    private Dictionary<string, string> strings;

    protected override void Init()
    {
        var settings = new ResourceLocalesSettingsReceiver().Get;
        strings = new DefaultLocalizationReceiver().Get(FindLocaleName(settings, new DefaultLanguageReceiver().Language));
    }

    public string Get(string id) => id != null && strings.TryGetValue(id, out string value) ? value : id;

    public string Get(LocalizationKey key) => Get(key.ToString());

    private static string FindLocaleName(LocalesSettings settings, SystemLanguage language)
    {
        // With no locales configured, the receiver gets an empty locale name.
        if (settings == null || settings.locales == null || settings.locales.Length == 0)
        {
            return "";
        }

        // Lookup order is the system language, then English, then the first locale listed.
        var info = Find(settings, language) ?? Find(settings, fallbackLanguage) ?? settings.locales[0];
        if (info.localeOverride != info.systemLocale)
        {
            // The override is followed one step only, and an override with no entry keeps the
            // matched locale. For example, French overriding to English uses English's name.
            info = Find(settings, info.localeOverride) ?? info;
        }

        return info.name;
    }

    private static LocalesSettings.LocaleInfo Find(LocalesSettings settings, SystemLanguage language) => System.Array.Find(settings.locales, x => x.systemLocale == language);
}
