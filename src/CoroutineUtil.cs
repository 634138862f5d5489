/*
 * Waits a span of real time by counting down unscaled frame deltas, so a time scale of zero does
 * not stall it.
 */
using System.Collections;
using UnityEngine;

public static class CoroutineUtil
{
    public static IEnumerator WaitForRealSeconds(float _time)
    {
        while (_time > 0)
        {
            _time -= Time.unscaledDeltaTime;
            yield return null;
        }
    }
}
