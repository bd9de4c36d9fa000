/*
 * A UI event handler that is told which player index its button bindings changed for.
 */
using UnityEngine.EventSystems;

public interface IButtonBindingsChanged : IEventSystemHandler
{
    void OnChanged(int playerIndex);
}
