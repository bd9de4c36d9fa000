using System;

namespace CustomAttributes
{
    /// <summary>Inspector hint: keeps a number field at zero or above.</summary>
    public class PositiveAttribute : Attribute
    {
    }
}
