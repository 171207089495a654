// Stand-in for Assets.SimpleAndroidNotifications.NotificationManager (Simple Android Notifications
// plug-in): keeps the notifications scheduled with the OS in Scheduled. Like OS notifications they
// outlive an app restart (Engine.Reset); CancelAll removes them.
// The plug-in's enums (NotificationIcon ...) are declared in the game's own
// src/Assets/SimpleAndroidNotifications, which this assembly cannot see, so the icon parameter is
// generic over the enum type; callers write it exactly as with the plug-in.
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public static partial class NotificationManager
    {
        /// <summary>One scheduled notification as the game asked for it.</summary>
        public partial class Notification
        {
            public int Id;
            public DateTime ScheduledAt;
            public TimeSpan Delay;
            public string Title;
            public string Message;
            public Color SmallIconColor;
            public string SmallIcon;
            public bool Silent;

            /// <summary>When it fires (machine clock, UTC).</summary>
            public DateTime FireTime
            {
                get { return ScheduledAt + Delay; }
            }
        }

        public static readonly List<Notification> Scheduled = new List<Notification>();

        private static int s_lastId;

        public static int SendWithAppIcon<TIcon>(TimeSpan delay, string title, string message, Color smallIconColor, TIcon smallIcon, bool silent = false)
            where TIcon : struct, Enum
        {
            var notification = new Notification
            {
                Id = ++s_lastId,
                ScheduledAt = DateTime.UtcNow,
                Delay = delay,
                Title = title,
                Message = message,
                SmallIconColor = smallIconColor,
                SmallIcon = smallIcon.ToString(),
                Silent = silent,
            };
            Scheduled.Add(notification);
            return notification.Id;
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
        }
    }
}
