/*
 * Handles an incoming push notification; the caller supplies an onCancel callback.
 */
using System;

namespace Wolf.Core.Source.Services {
    public interface IPushNotificationHandlingService {
        void HandlePushNotification(Action onCancel);
    }
}
