using UnityEngine.EventSystems;

/// <summary>
/// Told when the bindings of a player change, so the component can show its button again.
/// </summary>
public interface IButtonBindingsChanged : IEventSystemHandler
{
    void OnChanged(int playerIndex);
}
