/*
 * Turns the notification service's change stream into two Feed.fm callbacks. The subscription
 * starts in the constructor and keeps only Add and Remove changes that carry
 * FeedFmNotificationData. It passes just the notification Id to the show or dismiss callback.
 * Dispose clears both callbacks and ends the subscription.
 */
using Shire.Core.Services.InAppNotifications;
using System;

namespace Wolf.Core.ViewModels.InWorkout.Notifications
{
    /// <summary>
    /// A small class that listens for Feed.fm notifications (via.
    /// <see cref="IInAppNotificationService"/>) and delegates to <see cref="OnShowFeedFmNotification"/> and
    /// <see cref="OnDismissFeedFmNotification"/> as appropriate.
    /// </summary>
    public class FeedFmNotificationsPresenterModel : IDisposable
    {
        private readonly IInAppNotificationService notificationService;
        /// <summary>
        /// Subscription handle from the constructor; it is nulled in Dispose, so a second Dispose
        /// does nothing.
        /// </summary>
        private IDisposable postedNotificationsDispose;

        public Action<string> OnShowFeedFmNotification { get; set; }
        public Action<string> OnDismissFeedFmNotification { get; set; }

        public FeedFmNotificationsPresenterModel(IInAppNotificationService inAppNotificationService)
        {
            this.notificationService = inAppNotificationService;
            // Notifications can arrive as soon as this runs, so callers should assign both
            // callbacks right after construction.
            this.postedNotificationsDispose = this.notificationService.NotificationChanges.Subscribe(this.OnNotification);
        }

        private void OnNotification((NotificationChangeType Type, NotificationData e) notification)
        {
            // Only Feed.fm data is forwarded; other notification types, and change types other
            // than Add or Remove, are ignored.
            if (notification.Type == NotificationChangeType.Add && notification.e is FeedFmNotificationData feedFmData)
            {
                // Only the Id leaves this class; consumers look up the rest of the data by that
                // Id.
                this.OnShowFeedFmMessage(notification.e.Id);
            }

            if (notification.Type == NotificationChangeType.Remove && notification.e is FeedFmNotificationData feedFmDismissalData)
            {
                this.OnDismissFeedFmMessage(notification.e.Id);
            }
        }

        private void OnShowFeedFmMessage(string guid) 
        {
            // Invoke is called without a null check, so the callback must be assigned before a
            // matching Add arrives, or a NullReferenceException follows.
            this.OnShowFeedFmNotification.Invoke(guid);
        }

        private void OnDismissFeedFmMessage(string guid) 
        { 
            // Same precondition for Remove changes: the dismiss callback must already be assigned.
            this.OnDismissFeedFmNotification.Invoke(guid);
        }

        public bool AudioNotificationRunning() 
        {
            // This asks the service directly by data type, independent of the subscription, so it
            // still answers after Dispose.
            return this.notificationService.Exists(typeof(FeedFmNotificationData));
        }

        public void Dispose()
        {
            this.OnShowFeedFmNotification = null;
            this.OnDismissFeedFmNotification = null;
            this.postedNotificationsDispose?.Dispose();
            this.postedNotificationsDispose = null;
        }
    }
}
