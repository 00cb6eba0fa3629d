// Stand-in for ToastNotifications.Lifetime (ToastNotifications package): the supervisor that closes
// each toast after a time and keeps at most a given number open (Notifier does the closing).
using System;

namespace ToastNotifications.Lifetime
{
    public class TimeAndCountBasedLifetimeSupervisor
    {
        public TimeAndCountBasedLifetimeSupervisor(TimeSpan notificationLifetime, MaximumNotificationCount maximumNotificationCount)
        {
            NotificationLifetime = notificationLifetime;
            MaximumCount = maximumNotificationCount?.Count ?? int.MaxValue;
        }

        internal TimeSpan NotificationLifetime { get; }
        internal int MaximumCount { get; }
    }

    public class MaximumNotificationCount
    {
        private MaximumNotificationCount(int count) { Count = count; }

        internal int Count { get; }

        public static MaximumNotificationCount FromCount(int count) => new MaximumNotificationCount(count);
    }
}
