/*
 * Carries list-drawing options for the inspector: whether the list starts unfolded, whether
 * indices show, and which fields of each element are drawn. The shorter constructors set the flags
 * they omit to false.
 */
using System;

namespace CustomAttributes
{
    /// <summary>Inspector hint: draws a list unfolded, showing the named fields of each element.</summary>
    public class ExpandAttribute : Attribute
    {
        public readonly bool expanded;
        public readonly bool showIndices;
        public readonly string[] fields;

        public ExpandAttribute(params string[] fields) : this(false, false, fields) { }

        public ExpandAttribute(bool expanded, params string[] fields) : this(expanded, false, fields) { }

        public ExpandAttribute(bool expanded, bool showIndices, params string[] fields)
        {
            this.expanded = expanded;
            this.showIndices = showIndices;
            this.fields = fields;
        }
    }
}
