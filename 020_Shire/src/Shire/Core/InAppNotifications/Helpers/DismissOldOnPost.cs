using System;
using System.Reactive.Subjects;
using Shire.Core.Services.InAppNotifications;

namespace Shire.Core.InAppNotifications.Helpers
{
    /// <summary>
    /// This notification handler trys to be what iOS and macOS do.  There is only one active (visible)
    /// notification and as soon as another one is posted it replaces the old one.
    /// </summary>
    public class DismissOldOnPost : BaseNotificationHelper
    {
        public DismissOldOnPost(Subject<(NotificationChangeType type, NotificationData data)> notificationNotify) : base(notificationNotify)
        {
        }

        /// <summary>
        /// Post runs the base handling first and then makes the new notification active straight
        /// away. Nothing is queued, so the previous notification is replaced.
        /// </summary>
        public override void Post(NotificationData notification)
        {
            base.Post(notification);

            SetNotificationToActive(notification);
        }

        /// <summary>
        /// Without a queue there is nothing to hold back, so this handler rejects pausing outright.
        /// </summary>
        public override void Pause(TimeSpan pausedFor)
        {
            throw new NotSupportedException();
        }

        public override bool AnyRunning()
        {
            return activeNotification != null && activeNotification.Dismissed == false;
        }
    }
}
