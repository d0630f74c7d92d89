/*
 * Reads identifiers of the device. The Android ID and the advertising ID come through Java calls
 * made from the current Unity activity, and the third comes from Unity's own device identifier.
 * Each Java wrapper sits in a using block, so its JNI reference is released when the call returns.
 */
using UnityEngine;

namespace Norbevex.Foundation.Base.PlatformFunctionality
{
    /// <summary>
    /// The identifiers a server uses to recognise this device, read from Android through JNI.
    /// </summary>
    public class AndroidDeviceInformation : Service
    {
        public string AndroidID()
        {
            using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver"))
            using (var secureSettings = new AndroidJavaClass("android.provider.Settings$Secure"))
            {
                // Settings.Secure.getString reads the android_id entry through the activity's
                // content resolver.
                return secureSettings.CallStatic<string>("getString", contentResolver, "android_id");
            }
        }

        public string GoogleAdID()
        {
            using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var advertisingIdClient = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient"))
            using (var advertisingIdInfo = advertisingIdClient.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", currentActivity))
            {
                return advertisingIdInfo.Call<string>("getId");
            }
        }

        public string DeviceID()
        {
            // Uses Unity's own property rather than JNI, so it does not need the Android Java
            // classes the other two methods call.
            return SystemInfo.deviceUniqueIdentifier;
        }
    }
}
