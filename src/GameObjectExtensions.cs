using UnityEngine;
using UnityEngine.EventSystems;

public static class GameObjectExtensions
{
    /// <summary>
    /// Sends the event to the root and every descendant, inactive ones included.
    /// </summary>
    public static void ExecuteHierarchyAll<T>(this GameObject root, BaseEventData eventData, ExecuteEvents.EventFunction<T> functor) where T : IEventSystemHandler
    {
        foreach (Transform child in root.GetComponentsInChildren<Transform>(true))
        {
            ExecuteEvents.Execute(child.gameObject, eventData, functor);
        }
    }

    /// <summary>
    /// Sets component to the object's T, or to null when it has none.
    /// </summary>
    public static bool TryGetComponent<T>(this GameObject go, ref T component)
    {
        component = go.GetComponent<T>();
        return component != null;
    }
}
