// Stand-in for the Simple Android Notifications plug-in: no device, so scheduled notifications
// are only kept in NotificationManager.pending until cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell, Clock, Event, Heart, Message, Return, Star }

    public enum NotificationExecuteMode { Inexact, Exact, ExactAndAllowWhileIdle }

    public static class NotificationManager
    {
        public static List<NotificationParams> pending = new List<NotificationParams>();
        private static int lastId;

        // Schedules a notification with the app icon as large icon and returns its id.
        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor,
            NotificationIcon smallIcon = NotificationIcon.Bell)
        {
            NotificationParams notification = new NotificationParams
            {
                Id = ++lastId,
                Delay = delay,
                Title = title,
                Message = message,
                Ticker = message,
                SmallIcon = smallIcon,
                SmallIconColor = smallIconColor,
                LargeIcon = "app_icon",
                ExecuteMode = NotificationExecuteMode.Inexact
            };
            pending.Add(notification);
            Debug.Log("Notification " + notification.Id + " in " + delay + ": " + title + " - " + message);
            return notification.Id;
        }

        public static void CancelAll()
        {
            pending.Clear();
        }
    }
}
