// Stand-in for Simple Android Notifications (Assets.SimpleAndroidNotifications): notifications are
// printed as one line each through Headless.Log ("[notification] ...").
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Star
    }

    public static class SimpleNotificationManager
    {
        /// <summary>Returns the notification's id.</summary>
        public static int SendWithAppIcon(int id, TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
        {
            Headless.Log("[notification] send id=" + id + " in " + delay.TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture) + "s: " + title);
            return id;
        }

        public static void CancelAll()
        {
            Headless.Log("[notification] cancel all");
        }
    }
}
