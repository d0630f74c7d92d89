// Stand-in for the native side of the SDKs and plug-ins: their answers come back a frame later, on game
// time, from a hidden DontDestroyOnLoad object (made again when Headless.Reset destroyed it).
using System;
using System.Collections;
using UnityEngine;

internal class PlatformCallbacks : MonoBehaviour
{
    private static PlatformCallbacks instance;

    public static void NextFrame(Action answer)
    {
        if (instance == null)
        {
            var callbacksObject = new GameObject("[PlatformCallbacks]");
            callbacksObject.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(callbacksObject);
            instance = callbacksObject.AddComponent<PlatformCallbacks>();
        }
        instance.StartCoroutine(Answer(answer));
    }

    private static IEnumerator Answer(Action answer)
    {
        yield return null;
        answer();
    }
}
