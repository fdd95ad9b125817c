/*
 * Runs a callback after a delay through a coroutine on the given MonoBehaviour; a delay of zero or
 * less calls it at once, synchronously.
 */
using System;
using System.Collections;
using UnityEngine;

public static class MonoBehaviourExtensions
{
    public static void ExecuteDelayed(this MonoBehaviour mb, float delay, Action callback)
    {
        if (delay > 0)
        {
            // The coroutine stops if mb is destroyed or deactivated, so the callback may then
            // never run.
            mb.StartCoroutine(RunExecuteDelayed(delay, callback));
        }
        else
        {
            callback.Invoke();
        }
    }

    private static IEnumerator RunExecuteDelayed(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback.Invoke();
    }
}
