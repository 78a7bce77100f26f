using System;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Logger;
using Shire.Core.Services.InAppNotifications;

namespace Shire.Core.InAppNotifications.Helpers
{
    /// <summary>
    /// This should be an abstract class that only contains shared logic across different versions of a platform's notifidcation helper
    /// Android Notification Helper Existing and New - Shared
    /// Or iOS has 3 implementation
    /// </summary>

    public abstract class BaseNotificationHelper : IBaseNotificationHelper
    {
        /// <summary>
        /// Guards swapping activeNotification and the Dismissed flag. Observers are notified
        /// outside it.
        /// </summary>
        protected readonly object objLock = new object();

        protected Subject<(NotificationChangeType, NotificationData)> notificationNotify;

        protected NotificationData activeNotification;

        public abstract void Pause(TimeSpan pausedFor);

        public abstract bool AnyRunning();

        protected BaseNotificationHelper(Subject<(NotificationChangeType, NotificationData)> notificationNotify)
        {
            this.notificationNotify = notificationNotify;
        }

        
        /// <summary>
        /// Returns the active notification when guid is null or equals its Id, and it is not
        /// dismissed; otherwise null. The field is read once, so a concurrent swap cannot change it
        /// mid-check.
        /// </summary>
        public NotificationData Get(string guid = null)
        {
            NotificationData notification = activeNotification;
            if (notification != null)
            {
                if (guid == null || notification.Id.Equals(guid))
                {
                    if (!notification.Dismissed)
                    {
                        return notification;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// This will attempt to dismiss a notification that matches the guid. 
        /// If matching guid is not found, Dismiss will not remove any existing notification
        /// If guid is null, will attempt to remove the active notification
        /// </summary>
        /// <returns><c>true</c>, if dismiss was successful, <c>false</c> otherwise.</returns>
        /// <param name="guid">Guid.</param>
        public bool Dismiss(string guid = null)
        {
            bool result = false;
            // Goes through Get, so a guid that is not the active notification, or one already
            // dismissed, returns false.
            NotificationData notificationToDismiss = Get(guid);

            if (notificationToDismiss != null)
            {
                result = DismissNotification(notificationToDismiss);
            }

            return result;
        }

        /// <summary>
        /// Dismisses all dismissables notifications.
        /// Will fire callback for each notification
        /// </summary>
        public virtual void DismissAll()
        {
            // Only one notification is active at a time, so this dismisses at most one.
            NotificationData notification = Get();
            if (notification != null)
            {
                DismissNotification(notification);
            }
        }

        /// <summary>
        /// The base implementation only logs.
        /// </summary>
        public virtual void Post(NotificationData notification)
        {
            Log.Trace(InAppNotificationService.Tag, $"Posting notification {notification}");
        }

        protected virtual void OnDismissed()
        {
        }

        protected void SetNotificationToActive(NotificationData notification)
        {
            NotificationData old;

            // Swap under the lock, then dismiss outside it. Remove for the old notification is
            // therefore published before Add for the new one.
            lock (objLock)
            {
                old = activeNotification;
                activeNotification = notification;
            }

            // Dismiss old
            if (old != null)
            {
                DismissNotification(old);
            }

            SetupNotificationAdd(notification);
        }

        /// <summary>
        /// A Duration greater than zero starts a pool-thread timer that dismisses this exact
        /// instance. If it was already dismissed or replaced, the timer does nothing. A zero or
        /// negative Duration stays until dismissed.
        /// </summary>
        protected void SetupNotificationAdd(NotificationData notification)
        {
            // Any notification with duration greater than zero will auto dismiss
            if (notification.Duration > TimeSpan.Zero)
            {
                Task.Run(async () =>
                {
                    await Task.Delay(notification.Duration);
                    DismissNotification(notification);
                });
            }

            notificationNotify.OnNext((NotificationChangeType.Add, notification));
        }

        /// <summary>
        /// Sets the notification as dismissed, 
        /// and sends out notification to all observers
        /// that the notification is te be removed.
        /// This function will only dismiss a notification once
        /// </summary>
        /// <returns><c>true</c>, if notification was actually dismissed, <c>false</c> otherwise (i.e. already dismissed).</returns>
        /// <param name="notification">Notification.</param>
        private bool DismissNotification(NotificationData notification)
        {
            // Test-and-set under the lock makes dismissal idempotent. Remove and OnDismissed fire
            // once per notification, even with concurrent callers.
            bool wasNotDismissed;
            lock (objLock)
            {
                wasNotDismissed = !notification.Dismissed;
                notification.Dismissed = true;
            }

            if (wasNotDismissed)
            {
                Log.Trace(InAppNotificationService.Tag, $"Dismissing notification {notification}");

                // Published outside the lock, so observers run without holding objLock.
                notificationNotify.OnNext((NotificationChangeType.Remove, notification));
                OnDismissed();
            }

            return wasNotDismissed;
        }
    }
}
