/*
 * Wraps an Android notification library to schedule notifications with a fixed colour and icon, or
 * to cancel them all.
 */
using System;
using Assets.SimpleAndroidNotifications;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;
using UnityEngine;

public class NotificationManager : Service
{
    /// <summary>
    /// delay counts seconds: 3600 schedules the notification an hour ahead.
    /// </summary>
    public void SetNotification(long delay, string title, string body, int id = -1)
    {
        SimpleNotificationManager.SendWithAppIcon(id, TimeSpan.FromSeconds(delay), title, body, Color.green,
            NotificationIcon.Star);
    }

    public void CancelAllNotification()
    {
        SimpleNotificationManager.CancelAll();
    }
}
