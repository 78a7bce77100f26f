/*
 * Starts the OneSignal SDK with a notification action callback and switches notification handling
 * on or off.
 */
using OneSignalSDK.Xamarin.Core.OneSignalSDKInternal;

namespace Wolf.Core.Source.Services {
    public interface IPushNotificationService {
        void InitializeOneSignal(NotificationActionDelegate notificationActionDelegate);
        void InitNotificationHandling(bool enable);
    }
}
