/*
 * Passes deep link, session id and user id strings unchanged to the matching static Metrix
 * handlers, as public methods on a scene object.
 */
using MetrixSDK;
using UnityEngine;

public class MetrixMessageHandler : MonoBehaviour
{
    public void OnDeferredDeeplink(string uri)
    {
        Metrix.OnDeferredDeeplink(uri);
    }
    
    public void OnSessionIdListener(string sessionId)
    {
        Metrix.OnSessionIdListener(sessionId);
    }

    public void OnReceiveUserIdListener(string userId)
    {
        Metrix.OnReceiveUserIdListener(userId);
    }
}
