/*
 * The serialized shape of the localization table: entries by id, each holding its text for every
 * locale id.
 */
using System;
using System.Collections.Generic;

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
