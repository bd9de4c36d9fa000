using System;

namespace CustomAttributes
{
    /// <summary>Inspector hint: a string field edited as one of the enum's names (starting with a prefix, if given).</summary>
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
