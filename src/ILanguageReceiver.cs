using UnityEngine;

/// <summary>
/// Source of the language the player uses.
/// </summary>
public interface ILanguageReceiver
{
    SystemLanguage Language { get; }
}
