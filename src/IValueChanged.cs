/*
 * A UI event handler called, with no arguments, when a value changes.
 */
using UnityEngine.EventSystems;

public interface IValueChanged : IEventSystemHandler
{
    void OnValueChanged();
}
