using System;
using Shire.Core.Source.Api.FenreVio.Gateway.DataObjects;

namespace Shire.Core.Services.InAppNotifications
{
    /// <summary>
    /// Posts, dismisses and tracks in-app notifications, keyed by guid or by notification type.
    /// </summary>
    public interface IInAppNotificationService
    {
        /// <summary>
        /// From Suppress to Unsuppress, posts of that notification type are held back unless Post
        /// is called with ignoreSuppressed set.
        /// </summary>
        void Suppress(Type type);
        void Unsuppress(Type type);

        /// <summary>
        /// Emits an Add or Remove pair for every notification that is posted or dismissed.
        /// </summary>
        IObservable<(NotificationChangeType, NotificationData)> NotificationChanges { get; }

        bool Exists(string guid);
        bool Exists(Type type);

        NotificationData Get(string guid);

        TData Get<TData>(string guid)
            where TData : NotificationData;

        void Post(NotificationData notification, bool ignoreSuppressed = false);

        void Dismiss(string guid = null);
        void Dismiss(Type type);

        void DismissAll();
        void DismissAll(Type type);

        /// <summary>
        /// Pauses notifications of the given type for the given span.
        /// </summary>
        void Pause(Type type, TimeSpan pausedFor);
    }

    public enum NotificationChangeType
    {
        Add,
        Remove
    }
}
