/*
 * Game-mode flags whose powers of two can be combined.
 */
using System;

[Flags]
public enum PerkModeType
{
    /// <summary>
    /// For example, Survival combined with Coop gives 5.
    /// </summary>
    Survival = 1,
    Td = 2,
    Coop = 4
}
