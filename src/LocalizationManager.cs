using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks the locale for the language and serves its strings. In LocalesSettings the entry whose
/// systemLocale is the language is used; when its localeOverride names another language, the
/// entry of that language supplies the locale instead (one step). A language without an entry
/// falls back to English.
/// </summary>
public class LocalizationManager : AutoSingletonBehaviour<LocalizationManager>
{
    private const SystemLanguage fallbackLanguage = SystemLanguage.English;

    private ILanguageReceiver languageReceiver;
    private ILocalesSettingsReceiver localesSettingsReceiver;
    private ILocalizationReceiver localizationReceiver;

    private SystemLanguage language;
    private Dictionary<string, string> strings = new Dictionary<string, string>();

    protected override void Init()
    {
        languageReceiver = new DefaultLanguageReceiver();
        localesSettingsReceiver = new ResourceLocalesSettingsReceiver();
        localizationReceiver = new DefaultLocalizationReceiver();

        language = languageReceiver.Language;
        Load();
    }

    /// <summary>
    /// Setting the language loads its strings and tells every ILocalizationChanged component in
    /// the loaded scenes.
    /// </summary>
    public SystemLanguage Language
    {
        get => language;
        set
        {
            language = value;
            Load();

            foreach (Transform transform in FindObjectsOfType<Transform>())
            {
                if (transform.parent == null)
                {
                    transform.gameObject.ExecuteHierarchyAll<ILocalizationChanged>(null, (x, y) => x.OnChanged());
                }
            }
        }
    }

    /// <summary>
    /// Returns the id itself when the table has no such entry.
    /// </summary>
    public string Get(string id)
    {
        return id != null && strings.TryGetValue(id, out string value) ? value : id;
    }

    public string Get(LocalizationKey key)
    {
        return Get(key.ToString());
    }

    private void Load()
    {
        strings = localizationReceiver.Get(FindLocaleName(localesSettingsReceiver.Get, language));
    }

    private static string FindLocaleName(LocalesSettings settings, SystemLanguage language)
    {
        if (settings == null || settings.locales == null || settings.locales.Length == 0)
        {
            return "";
        }

        LocalesSettings.LocaleInfo info = Find(settings, language) ?? Find(settings, fallbackLanguage) ?? settings.locales[0];
        if (info.localeOverride != info.systemLocale)
        {
            info = Find(settings, info.localeOverride) ?? info;
        }

        return info.name;
    }

    private static LocalesSettings.LocaleInfo Find(LocalesSettings settings, SystemLanguage language)
    {
        return System.Array.Find(settings.locales, x => x.systemLocale == language);
    }
}
