// Stand-in for the local notifications plug-in: there is no phone to notify, so what is scheduled is logged.
using UnityEngine;

namespace Notifications
{
    public abstract class NotificationManager
    {
        public static NotificationManager Instance { get; } = new LoggedNotificationManager();

        public abstract void ClearAllLocalNotifications();

        public abstract void ScheduleLocalNotification(string title, string message, int delayInSeconds);

        private sealed class LoggedNotificationManager : NotificationManager
        {
            public override void ClearAllLocalNotifications()
            {
                Debug.Log("Notifications cleared");
            }

            public override void ScheduleLocalNotification(string title, string message, int delayInSeconds)
            {
                Debug.Log($"Notification in {delayInSeconds} s: {title}: {message}");
            }
        }
    }
}
