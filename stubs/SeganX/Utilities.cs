// Stand-in for SeganX's Utilities (SeganX): device helpers.
using UnityEngine;

namespace SeganX
{
    public static class Utilities
    {
        public static bool IsConnectedToInternet()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
