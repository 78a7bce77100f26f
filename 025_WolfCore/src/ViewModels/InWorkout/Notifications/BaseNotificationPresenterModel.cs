/*
 * Relays in-app notification changes for one exact data type to show and dismiss callbacks that
 * derived presenters supply. The base constructor subscribes to the service's change stream,
 * before any derived constructor body runs, so events can arrive from then on. Each event is
 * filtered by type, then dispatched; Dispose clears both callbacks and ends the subscription.
 */
using System;
using System.Reactive.Linq;
using Shire.Core.Services.InAppNotifications;

namespace Wolf.Core.ViewModels.InWorkout.Notifications
{
    public abstract class BaseNotificationPresenterModel : INotificationPresenter, IDisposable
    {
        #region Private Data

        protected readonly IInAppNotificationService notificationService;
        private IDisposable notificationSubscription;

        #endregion

        #region Abstract Data

        public abstract Action<NotificationData> OnShow { get; set; }

        public abstract Action<NotificationData> OnDismiss { get; set; }
        
        public abstract Type NotificationDataType { get; }

        #endregion

        #region Public Data

        /// <summary>
        /// Asks the service whether a notification of this type exists now, independent of whether
        /// this presenter is still subscribed.
        /// </summary>
        public bool IsRunning => this.notificationService.Exists(this.NotificationDataType);

        #endregion

        #region Constructors

        protected BaseNotificationPresenterModel(IInAppNotificationService inAppNotificationService)
        {
            this.notificationService = inAppNotificationService;
            this.notificationSubscription = this.notificationService.NotificationChanges
                .Subscribe(this.OnNotification);
        }

        #endregion

        #region Methods

        protected virtual void OnNotification((NotificationChangeType type, NotificationData data) notification)
        {
            // Exact runtime type match, so data whose type derives from NotificationDataType is
            // ignored.
            if (this.NotificationDataType != notification.data.GetType())
                return;

            // Change types other than Add and Remove fall through and are ignored.
            switch (notification.type)
            {
                case NotificationChangeType.Add:
                    this.OnShow(notification.data);
                    break;
                case NotificationChangeType.Remove:
                    this.OnDismiss(notification.data);
                    break;
            }
        }
        
        #endregion

        #region Cleanup

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.OnShow = null;
                this.OnDismiss = null;

                // The null-conditional plus nulling the field makes a second Dispose call a no-op
                // for the subscription.
                this.notificationSubscription?.Dispose();
                this.notificationSubscription = null;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
