using System;

namespace CustomAttributes
{
    /// <summary>
    /// Inspector hint: edits a string field as a choice of the enum's names, optionally only those
    /// starting with one of the prefixes.
    /// </summary>
    public class EnumAsStringAttribute : Attribute
    {
        public readonly Type enumType;
        public readonly string[] prefixes;

        public EnumAsStringAttribute(Type enumType, params string[] prefixes)
        {
            this.enumType = enumType;
            this.prefixes = prefixes;
        }
    }
}
