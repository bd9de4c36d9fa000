/*
 * Supplies the system language used to pick a locale.
 */
using UnityEngine;

public interface ILanguageReceiver
{
    SystemLanguage Language { get; }
}
