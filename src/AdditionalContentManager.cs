/*
 * Holds a self-creating singleton, built before the first scene loads, that reports whether
 * seasonal content is open by the local clock.
 */
using System;
using UnityEngine;

[AddComponentMenu("")]
public class AdditionalContentManager : AutoSingletonBehaviour<AdditionalContentManager>
{
    private AdditionalContentManager(){}
    
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void InstantiateSingleton()
    {
        InstantiateAutoSingleton();
    }
    
    public bool HasAccess(AdditionalContentType type)
    {
        // Each call reads local time afresh; the Christmas window spans the year end, so it ORs a
        // December test with a January test, with && binding tighter than ||.
        switch (type)
        {
            case AdditionalContentType.Halloween:
            {
                DateTime now = DateTime.Now;
                return now.Month == 10 && now.Day > 24;
            }
            case AdditionalContentType.Christmas:
            {
                DateTime now = DateTime.Now;
                return now.Month == 12 && now.Day > 19 || now.Month == 1 && now.Day < 8;
            }
            default:
            {
                return false;
            }
        }
    }
    
    protected override void Init(){}
}
