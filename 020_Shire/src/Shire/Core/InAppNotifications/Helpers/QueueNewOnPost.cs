using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Logger;
using Shire.Core.Services.InAppNotifications;

namespace Shire.Core.InAppNotifications.Helpers
{
    /// <summary>
    /// This notification handler trys to be what Android does.  All notifcations are queued up and mostly only one is
    /// active (visible) at a time.  It handles messages that don't get dismissed by moving on to the next queued
    /// message after all handlers have had their say via setting Dismissed = true.
    /// There's some additonal handling in here for temporarily pausing notifications (i.e. because keyboard is in uses so don't
    /// interrup the user).
    /// </summary>
    public class QueueNewOnPost : BaseNotificationHelper
    {
        /// <summary>
        /// Notifications waiting to be shown, in post order. Every access goes through objLock.
        /// </summary>
        private readonly Queue<NotificationData> queue = new Queue<NotificationData>();

        /// <summary>
        /// Non-null while a pause timer is scheduled. ShouldCreatePauseTimer stores a completed
        /// placeholder under the lock so that only one timer starts.
        /// </summary>
        private Task pausingTask;

        /// <summary>
        /// Starts at the minimum DateTime, so nothing is paused until Pause is called.
        /// </summary>
        private DateTime pausedTill = new DateTime(0);

        public QueueNewOnPost(Subject<(NotificationChangeType type, NotificationData data)> notificationNotify) : base(notificationNotify)
        {
        }

        public override bool AnyRunning()
        {
            int count = 0;
            lock (objLock)
            {
                count = queue.Count;
            }

            // Work counts as running while a visible notification is undismissed or anything is
            // still queued.
            return (activeNotification != null && activeNotification.Dismissed == false) || count > 0;
        }

        public override void Pause(TimeSpan pausedFor)
        {
            // Each call replaces the end time rather than extending it, so a shorter pause can cut
            // an existing one short.
            pausedTill = DateTime.Now + pausedFor;
        }

        public override void Post(NotificationData notification)
        {
            base.Post(notification);
            
            // Prevent Duplicates in Queue
            if (IsDuplicateMessage(notification))
            {
                Log.Trace(InAppNotificationService.Tag, $"Duplicate notification {notification}");
                return;
            }

            // Add to Queue, may or may not be active notification
            lock (objLock)
            {
                queue.Enqueue(notification);
            }

            // The new item is shown at once only if nothing is active and not paused. Otherwise it
            // waits for OnDismissed or the pause timer.
            PostNextQueueNotification();
        }

        public override void DismissAll()
        {
            lock (objLock)
            {
                queue.Clear();
            }

            base.DismissAll();
        }

        private void PostNextQueueNotification()
        {
            // While paused, items stay queued. The timer scheduled below calls back here once the
            // pause ends.
            if (PauseNotificationsIfNeeded() == true)
            {
                // Handle notifications being paused
                return;
            }

            NotificationData notificationToSetup = null;
            // The dequeue and the assignment of activeNotification share one lock, so two callers
            // cannot both take the head of the queue.
            lock (objLock)
            {
                // Show Top of Queue if we can
                if (activeNotification == null || activeNotification.Dismissed == true)
                {
                    // Get the top Notification from the Queue
                    if (queue.Count > 0)
                    {
                        notificationToSetup = queue.Dequeue();

                        // Post the Notification
                        activeNotification = notificationToSetup;
                    }
                }
            }

            if (notificationToSetup != null)
            {
                // Setup happens outside the lock so it never holds objLock while the notification
                // is being shown.
                SetupNotificationAdd(notificationToSetup);
            }
        }

        /// <summary>
        /// Each dismissal pulls the next queued notification, unless a pause is in effect.
        /// </summary>
        protected override void OnDismissed()
        {
            // Show the next queued up notification if we are not paused
            PostNextQueueNotification();
        }

        private bool PauseNotificationsIfNeeded()
        {
            var pausing = false;

            var pauseTime = pausedTill - DateTime.Now;
            if (pauseTime.TotalMilliseconds > 0)
            {
                pausing = true;

                // Only create pausing timer if needed
                if (ShouldCreatePauseTimer())
                {
                    pausingTask = Task.Run(async () =>
                    {
                        // The extra 10 ms puts the recheck past pausedTill, so it does not see a
                        // tiny positive remainder and stay paused.
                        await Task.Delay(pauseTime + TimeSpan.FromMilliseconds(10));

                        // The field is cleared before rechecking, so a pause extended in the
                        // meantime can schedule a fresh timer.
                        pausingTask = null;
                        if (PauseNotificationsIfNeeded() == false)
                        {
                            PostNextQueueNotification();
                        }
                    });
                }
            }

            return pausing;
        }

        private bool ShouldCreatePauseTimer()
        {
            var doTask = false;

            lock (objLock)
            {
                if (pausingTask == null)
                {
                    doTask = true;
                    pausingTask = Task.FromResult(1);
                }
            }

            return doTask;
        }

        /// <summary>
        /// A notification is dropped if it duplicates the active undismissed one or any queued one.
        /// </summary>
        private bool IsDuplicateMessage(NotificationData notification)
        {
            // Compares Current Displaying notification with new one
            if (activeNotification?.Dismissed == false)
            {
                if (activeNotification?.IsDuplicateMessage(notification) == true)
                {
                    return true;
                }
            }

            var result = false;

            lock (objLock)
            {
                result = queue.Any(x => x.IsDuplicateMessage(notification));
            }

            return result;
        }
    }
}
