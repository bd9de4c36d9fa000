/*
 * A UI event handler called, with no arguments, when the localization changes.
 */
using UnityEngine.EventSystems;

public interface ILocalizationChanged : IEventSystemHandler
{
    void OnChanged();
}
