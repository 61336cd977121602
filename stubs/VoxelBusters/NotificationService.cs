// Stand-in for VoxelBusters Native Plugins' local notifications: scheduled notifications are kept in Notifications.json in the data folder.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    /// <summary>
    /// Unlike the plugin, nothing is ever delivered or shown: registering only logs. An id is the
    /// stored list's count plus one, so ids start again at 1 after CancelAllLocalNotification
    /// empties the file.
    /// </summary>
    [Flags]
    public enum NotificationType
    {
        Badge = 1,
        Sound = 2,
        Alert = 4,
    }

    public enum eNotificationRepeatInterval
    {
        NONE,
    }

    public sealed class CrossPlatformNotification
    {
        public string AlertBody { get; set; }
        public DateTime FireDate { get; set; }
        public eNotificationRepeatInterval RepeatInterval { get; set; }
        public AndroidSpecificProperties AndroidProperties { get; set; }

        public sealed class AndroidSpecificProperties
        {
            public string ContentTitle { get; set; }
        }
    }

    public sealed class NotificationService
    {
        const string FileName = "Notifications.json";

        internal NotificationService()
        {
        }

        public void RegisterNotificationTypes(NotificationType types)
        {
            Debug.Log("Notifications: registered " + types);
        }

        // Returns the new notification's id.
        public string ScheduleLocalNotification(CrossPlatformNotification notification)
        {
            var scheduled = DataFile.Read<List<Scheduled>>(FileName);
            var entry = new Scheduled
            {
                Id = (scheduled.Count + 1).ToString(),
                ContentTitle = notification.AndroidProperties?.ContentTitle,
                AlertBody = notification.AlertBody,
                FireDate = notification.FireDate,
                RepeatInterval = notification.RepeatInterval.ToString(),
            };
            scheduled.Add(entry);
            DataFile.Write(FileName, scheduled);
            Debug.Log("Notifications: scheduled \"" + entry.ContentTitle + "\" at " + entry.FireDate.ToString("o"));
            return entry.Id;
        }

        public void CancelAllLocalNotification()
        {
            DataFile.Write(FileName, new List<Scheduled>());
        }

        internal sealed class Scheduled
        {
            public string Id { get; set; }
            public string ContentTitle { get; set; }
            public string AlertBody { get; set; }
            public DateTime FireDate { get; set; }
            public string RepeatInterval { get; set; }
        }
    }
}
