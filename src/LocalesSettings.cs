/*
 * A settings asset holding an array of entries, each pairing a system language with a name string
 * and an override language, shown as an expanded table in the inspector.
 */
using UnityEngine;
using CustomAttributes;

[CreateAssetMenu (fileName = "LocalesSettings", menuName = "Settings/LocalesSettings")]
public class LocalesSettings : ScriptableObject
{
    [System.Serializable]
    public class LocaleInfo
    {
        public SystemLanguage systemLocale;
        public string name;
        public SystemLanguage localeOverride;
    }

    [Expand(true, false, "systemLocale", "name", "localeOverride")]
    public LocaleInfo[] locales;
}
