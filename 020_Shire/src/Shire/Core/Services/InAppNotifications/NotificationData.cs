using System;

namespace Shire.Core.Services.InAppNotifications
{
    /// <summary>
    /// One in-app notification: its id (a guid), how long it stays up (zero or less: until it is
    /// dismissed) and whether it was dismissed.
    /// </summary>
    public abstract class NotificationData
    {
        public static readonly TimeSpan DefaultNotificationTime = TimeSpan.FromSeconds(5);

        public string Id { get; } = Guid.NewGuid().ToString();

        public TimeSpan Duration { get; protected set; }

        public bool Dismissed { get; set; }

        /// <summary>
        /// Set when the user acted on the notification (tapped its action) before it went away.
        /// </summary>
        public bool ActionHappened { get; set; }

        protected NotificationData() : this(DefaultNotificationTime)
        {
        }

        protected NotificationData(TimeSpan duration)
        {
            Duration = duration;
        }

        /// <summary>
        /// True when the notification says the same as this one, so a queue can drop it.
        /// </summary>
        public virtual bool IsDuplicateMessage(NotificationData notification)
        {
            return false;
        }
    }
}
