using System;

namespace CustomAttributes
{
    /// <summary>Inspector hint: shows the field without letting it be edited.</summary>
    public class ReadOnlyAttribute : Attribute
    {
    }
}
