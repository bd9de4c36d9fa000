/*
 * An account identified only by its name; two accounts are equal when they are the same instance
 * or their names compare equal.
 */
using System;

public sealed class DefaultAccount : IAccount, IEquatable<IAccount>
{
    public DefaultAccount(string name)
    {
        Name = name;
    }

    #region IAccount

    public string Name { get; private set; }

    #endregion

    #region IEquatable<IAccount>

    public bool Equals(IAccount other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // string.CompareTo uses culture-sensitive comparison, so equality follows the current
        // culture's ordering rather than ordinal bytes.
        if (Name.CompareTo(other.Name) == 0)
        {
            return true;
        }

        return false;
    }

    #endregion
}
