/*
 * Android service that reads the app's version code and shares text through a send Intent, calling
 * into Java via Unity's AndroidJavaClass and AndroidJavaObject. Share routes through InternalShare
 * to ShareAndroid, which builds the Intent, adds an optional URL or file attachment, grants read
 * permission on URIs and starts it, by default through a system chooser.
 */
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.PlatformFunctionality;
using System;
using UnityEngine;

namespace Norbevex.Foundation.Unity.PlatformFunctionality
{
    public class AndroidPlatformFunctionalityManager : PlatformFunctionalityManager, Service
    {
        public int VersionCode()
        {
            // Walks from the current activity to its PackageManager and queries this app's own
            // package; flags 0 requests no extra package details.
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            var packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
            var packageName = currentActivity.Call<string>("getPackageName");
            var packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);
            return packageInfo.Get<int>("versionCode");
        }

        public void Share(string message, string imagePath = "")
        {
            InternalShare(message, imagePath, true);
        }
        
        private void InternalShare(string message, string imagePath, bool noImage = false)
        {
            // noImage replaces the array with null, which makes ShareAndroid skip the
            // file-attachment branch.
            var imagePaths = new String[] { imagePath };
            if(noImage)
            {
                imagePaths = null;
            }
            ShareAndroid(message, "", "", imagePaths, "image/*", true, "");
        }
        
        static int AndroidSDKVersion()
        {
            // Reads Build.VERSION.SDK_INT, the API level of the running device; the using block
            // releases the Java class reference.
            using (var buildClass = new AndroidJavaClass("android.os.Build$VERSION"))
            {
                return buildClass.GetStatic<int>("SDK_INT");
            }
        }

        static void ShareAndroid(string body, string subject, string url, string[] filePaths, string mimeType, bool chooser, string chooserText)
        {
            using (var intentClass = new AndroidJavaClass("android.content.Intent"))
            using (var intentObject = new AndroidJavaObject("android.content.Intent"))
            {
                // Intent setters return the Intent itself; each empty using just releases that
                // returned reference at once.
                using (intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"))) { }
                using (intentObject.Call<AndroidJavaObject>("setType", mimeType)) { }
                using (intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject)) { }
                using (intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body)) { }

                // A URL takes precedence: when url is set, filePaths are ignored and the parsed
                // URI becomes EXTRA_STREAM.
                if (!string.IsNullOrEmpty(url))
                {
                    using (var uriClass = new AndroidJavaClass("android.net.Uri"))
                    using (AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", url))
                    using (intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject)) { }
                }
                else if (filePaths != null && AndroidSDKVersion() <= 25) //25 is Android 7.1.x
                {
                    // This branch runs only on API level 25 or lower, so newer devices send the
                    // text without the files; one path goes in as a single EXTRA_STREAM URI,
                    // several as a parcelable ArrayList.
                    if (filePaths.Length == 1) //Single Attachment
                    {
                        var uriObject = new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("parse", "file://" + filePaths[0]);
                        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
                    }
                    else //Multiple Attachments
                    {
                        using (var uriClass = new AndroidJavaClass("android.net.Uri"))
                        using (var arrayListObject = new AndroidJavaObject("java.util.ArrayList"))
                        {
                            for (int i = 0; i < filePaths.Length; i++)
                            {
                                using (var uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + filePaths[i]))
                                {
                                    // Each URI is added to the Java list, then its C# wrapper is
                                    // disposed; the list keeps its own reference to the Java
                                    // object.
                                    arrayListObject.Call<bool>("add", uriObject);
                                }
                            }
                            using (intentObject.Call<AndroidJavaObject>("putParcelableArrayListExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), arrayListObject)) { }
                        }
                    }
                }

                using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    //Read Permission is needed for Gmail Intent to Work. This Permission might not be needed for other mail apps.
                    int FLAG_GRANT_READ_URI_PERMISSION = intentObject.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION");
                    // The flag is read as a static field of Intent and added to the sending
                    // Intent, not to the chooser.
                    intentObject.Call<AndroidJavaObject>("addFlags", FLAG_GRANT_READ_URI_PERMISSION);

                    if (chooser)
                    {
                        // createChooser wraps the Intent in a system picker titled with
                        // chooserText; InternalShare always passes chooser true and an empty
                        // title.
                        var chooserIntentObject = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, chooserText);
                        currentActivity.Call("startActivity", chooserIntentObject);
                    }
                    else
                    {
                        currentActivity.Call("startActivity", intentObject);
                    }
                }
            }
        }
    }
}
