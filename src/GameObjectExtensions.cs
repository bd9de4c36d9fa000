/*
 * Helpers: one sends an event to every object under a root, inactive ones included; the other is a
 * TryGetComponent that writes into a ref and reports whether a component was found.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public static class GameObjectExtensions
{
    public static void ExecuteHierarchyAll<T>(this GameObject root, BaseEventData eventData, ExecuteEvents.EventFunction<T> functor) where T : IEventSystemHandler
    {
        foreach (Transform child in root.GetComponentsInChildren<Transform>(true))
        {
            ExecuteEvents.Execute(child.gameObject, eventData, functor);
        }
    }

    public static bool TryGetComponent<T>(this GameObject go, ref T component)
    {
        component = go.GetComponent<T>();
        return component != null;
    }
}
