/*
 * Holds show and dismiss callbacks for notification data; assigning either property replaces the
 * earlier handler.
 */
using System;
using System.Reactive.Disposables;
using Shire.Core.Services.InAppNotifications;

namespace Wolf.Core.ViewModels.InWorkout.Notifications {
    public interface INotificationPresenter {
        Action<NotificationData> OnShow { get; set; }
        Action<NotificationData> OnDismiss { get; set; }
        Type NotificationDataType { get; }
    }
}
