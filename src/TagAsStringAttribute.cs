using System;

namespace CustomAttributes
{
    /// <summary>Inspector hint: edits a string field as a choice of the project's tags.</summary>
    public class TagAsStringAttribute : Attribute
    {
    }
}
