using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Delayed and repeated calls run as coroutines of the given behaviour, so they stop with it.
/// </summary>
public static class InvokeTools
{
    /// <summary>
    /// Calls the action once after delay seconds of game time; a zero delay calls it at once.
    /// </summary>
    public static Coroutine Invoke(this MonoBehaviour mb, Action action, float delay)
    {
        return mb.StartCoroutine(CoInvoke(action, delay));
    }

    /// <summary>
    /// Calls the action after delay seconds, then every repeatRate seconds until stopped.
    /// </summary>
    public static Coroutine InvokeRepeating(this MonoBehaviour mb, Action action, float delay, float repeatRate)
    {
        return mb.StartCoroutine(CoInvokeRepeating(action, delay, repeatRate));
    }

    /// <summary>
    /// Calls the action after delay seconds, then every repeatRate seconds while less than
    /// duration seconds have passed since the first call; onFinish runs at the end.
    /// </summary>
    public static Coroutine InvokeRepeatingWithDuration(this MonoBehaviour mb, Action action, Action onFinish, float delay, float repeatRate, float duration)
    {
        return mb.StartCoroutine(CoInvokeRepeatingWithDuration(action, onFinish, delay, repeatRate, duration));
    }

    private static IEnumerator CoInvoke(Action action, float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        action();
    }

    private static IEnumerator CoInvokeRepeating(Action action, float delay, float repeatRate)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        while (true)
        {
            action();
            yield return new WaitForSeconds(repeatRate);
        }
    }

    private static IEnumerator CoInvokeRepeatingWithDuration(Action action, Action onFinish, float delay, float repeatRate, float duration)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        float elapsed = 0.0f;
        float nextCall = 0.0f;
        while (elapsed < duration)
        {
            if (elapsed >= nextCall)
            {
                action();
                nextCall += repeatRate;
            }

            yield return null;
            elapsed += Time.deltaTime;
        }

        onFinish?.Invoke();
    }
}
