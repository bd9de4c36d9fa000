using UnityEngine.EventSystems;

/// <summary>
/// Told when the language changes, so the component can show its text again.
/// </summary>
public interface ILocalizationChanged : IEventSystemHandler
{
    void OnChanged();
}
