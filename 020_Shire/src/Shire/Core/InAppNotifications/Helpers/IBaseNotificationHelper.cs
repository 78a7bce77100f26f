/*
 * Manages in-app notifications: post one, get or dismiss one by an optional guid, dismiss all,
 * pause for a time span, and ask whether any is running.
 */
using System;
using Shire.Core.Services.InAppNotifications;

namespace Shire.Core.InAppNotifications.Helpers
{
    public interface IBaseNotificationHelper
    {
        NotificationData Get(string guid = null);

        bool Dismiss(string guid = null);

        void DismissAll();

        void Post(NotificationData notification);

        void Pause(TimeSpan pausedFor);

        bool AnyRunning();
    }
}
