using System;
using System.Collections.Generic;

/// <summary>
/// The JSON form of the strings: each entry is a text id with one value per locale name.
/// </summary>
[Serializable]
public class LocalizationData
{
    [Serializable]
    public class Locale
    {
        public string id;
        public string value;
    }

    [Serializable]
    public class Entry
    {
        public string id;
        public List<Locale> locales;
    }

    public List<Entry> localization;
}
