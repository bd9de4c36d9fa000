using UnityEngine.EventSystems;

/// <summary>
/// Told when a shown option value may have changed.
/// </summary>
public interface IValueChanged : IEventSystemHandler
{
    void OnValueChanged();
}
