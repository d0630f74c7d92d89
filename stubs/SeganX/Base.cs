// Stand-in for SeganX's Base (global namespace): the MonoBehaviour base of SeganX components.
using System;
using System.Collections;
using UnityEngine;

public class Base : MonoBehaviour
{
    /// <summary>Calls back after `seconds` of game time, through a coroutine of this component.</summary>
    public void DelayCall(float seconds, Action callback)
    {
        StartCoroutine(DelayedCall(seconds, callback));
    }

    private static IEnumerator DelayedCall(float seconds, Action callback)
    {
        yield return new WaitForSeconds(seconds);
        callback();
    }
}
