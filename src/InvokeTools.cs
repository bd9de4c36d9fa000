/*
 * Runs Actions as coroutines of a given MonoBehaviour: once after a delay, forever at a rate, or
 * at a rate for a set time followed by a finish callback.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>Delayed and repeated calls as coroutines of the given behaviour, so they stop with it.</summary>
public static class InvokeTools
{
    public static Coroutine Invoke(this MonoBehaviour mb, Action action, float delay) => mb.StartCoroutine(CoInvoke(action, delay));

    public static Coroutine InvokeRepeating(this MonoBehaviour mb, Action action, float delay, float repeatRate) => mb.StartCoroutine(CoInvokeRepeating(action, delay, repeatRate));

    /// <summary>Repeats while less than duration seconds have passed since the first call, then runs onFinish.</summary>
    public static Coroutine InvokeRepeatingWithDuration(this MonoBehaviour mb, Action action, Action onFinish, float delay, float repeatRate, float duration)
    {
        return mb.StartCoroutine(CoInvokeRepeatingWithDuration(action, onFinish, delay, repeatRate, duration));
    }

    private static IEnumerator CoInvoke(Action action, float delay)
    {
        // With no positive delay the action runs at once, inside the StartCoroutine call, because
        // a coroutine runs up to its first yield immediately.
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

        // Only stopping the coroutine ends this loop; the first call comes right after the delay.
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

        // Time is counted in scaled Time.deltaTime from the end of the delay, with at most one
        // call per frame. Duration 1 and repeatRate 0.25 call near 0, 0.25, 0.5 and 0.75, then
        // onFinish; duration 0 makes no call and runs only onFinish.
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
