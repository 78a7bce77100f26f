/*
 * Sets up OneSignal with the app id of the configured environment and stores a notification-opened
 * handler. The handler is attached or detached later, on request.
 */
using fenreVio.Api.Environments;
using OneSignalSDK.Xamarin;
using OneSignalSDK.Xamarin.Core.OneSignalSDKInternal;
using Wolf.Core.Services;
using Wolf.Core.Util;


namespace Wolf.Core.Source.Services
{
    public class PushNotificationService : IPushNotificationService
    {
        private readonly ILocalSettings localSettings;
        private NotificationActionDelegate notificationActionDelegate;

        public PushNotificationService(ILocalSettings localSettings) {
            this.localSettings = localSettings;
        }

        /// <summary>
        /// Detaches the stored handler from OneSignal's event when this instance is finalized.
        /// </summary>
        ~PushNotificationService() {
            UnregisterNotificationDelegate();
        }

        private void UnregisterNotificationDelegate() {
            OneSignal.Default.NotificationOpened -= notificationActionDelegate;
        }
        
        /// <summary>
        /// Must run before InitNotificationHandling(true), because until then the stored handler is
        /// null.
        /// </summary>
        public void InitializeOneSignal(NotificationActionDelegate notificationActionDelegate) {
            OneSignal.Default.Initialize(localSettings.EnvironmentToUse.OneSignalAppId());
            this.notificationActionDelegate = notificationActionDelegate;
        }

        public void InitNotificationHandling(bool enable) {
            if (enable) {
                // Each enabling call adds the handler again, so two enables without a disable make
                // it run twice per opened notification.
                OneSignal.Default.NotificationOpened += notificationActionDelegate;
            } else {
                UnregisterNotificationDelegate();
            }
        }
    }
}
