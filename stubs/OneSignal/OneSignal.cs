// Stands in for the OneSignal Xamarin SDK: the app registers for push with its OneSignal app id and names
// its user; there is no push service here, so no notification ever arrives (NotificationOpened is never
// raised). The registration is kept so it can be read.
using System.Collections.Generic;
using System.Threading.Tasks;
using OneSignalSDK.Xamarin.Core.OneSignalSDKInternal;

namespace OneSignalSDK.Xamarin
{
    public class OneSignal
    {
        public static OneSignal Default { get; } = new OneSignal();

        /// <summary>The OneSignal app id the app registered with (null until Initialize).</summary>
        public string AppId { get; private set; }

        /// <summary>The app's id for the current user (null until set).</summary>
        public string ExternalUserId { get; private set; }

        /// <summary>Raised when the user opens a notification; none arrives here.</summary>
        public event NotificationActionDelegate NotificationOpened;

        public void Initialize(string appId)
        {
            AppId = appId;
        }

        public void SetExternalUserId(string externalId)
        {
            ExternalUserId = externalId;
        }

        /// <summary>There is no user to ask: the answer is that notifications are allowed (no prompt is
        /// needed before Android 13).</summary>
        public Task<bool> PromptForPushNotificationsWithUserResponse() => Task.FromResult(true);
    }
}

namespace OneSignalSDK.Xamarin.Core
{
    public class Notification
    {
        /// <summary>The notification's extra data, sent with it from the dashboard or the API.</summary>
        public Dictionary<string, object> additionalData;
    }

    public class NotificationOpenedResult
    {
        public Notification notification;
    }
}

namespace OneSignalSDK.Xamarin.Core.OneSignalSDKInternal
{
    public delegate void NotificationActionDelegate(OneSignalSDK.Xamarin.Core.NotificationOpenedResult result);
}
