/*
 * Reports the device's system language as Unity detects it, read anew on each access.
 */
using UnityEngine;

public sealed class DefaultLanguageReceiver : ILanguageReceiver
{
    // ILanguageReceiver
    public SystemLanguage Language => Application.systemLanguage;
};
