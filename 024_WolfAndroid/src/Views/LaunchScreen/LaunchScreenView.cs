/*
 * Main launch screen. It navigates once the view model reports that initialisation is complete,
 * and turns on handling for crashed web view renderers. On every start, except on built-in
 * devices, it sets up push notifications. Each opened notification is reported to analytics and
 * passed through the notification-handling service, and a notification whose extra data holds a
 * "branch" entry is routed as a deep link.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Net;
using MvvmCross.Binding.BindingContext;
using OneSignalSDK.Xamarin;
using OneSignalSDK.Xamarin.Core;
using Shire.Android.Controls.WebViews;
using Shire.Core.ShireMvx;
using Wolf.Core.Analytics;
using Wolf.Android.Services;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.LaunchScreen;
using Wolf.Core.Source.Services;
using fenreVio.Logger;
using MvvmCross.Platform;

namespace Wolf.Android.Views.LaunchScreen
{
    [Activity(Label = "fenreVio",
            Theme = "@style/LightNoActionBarTheme.NoAnimation",
            ScreenOrientation = ScreenOrientation.Behind,
            ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.UiMode,
            NoHistory = true)]
    public class LaunchScreenView : BaseLaunchScreenView<LaunchScreenViewModel>
    {
        protected override void SetupView()
        {
            base.SetupView();

            // Binding ShouldNavigate to InitializationComplete is what triggers
            // NavigateToNextScreen in the base class.
            this.CreateBindingSet<LaunchScreenView, LaunchScreenViewModel>().Bind(this)
                .For(x => x.ShouldNavigate)
                .To(vm => vm.InitializationComplete)
                .Apply();

            RendererCrashWebClient.EnableHandlingRenderProcessGone();
        }

        /// <summary>
        /// Runs on every start of the activity, not only when it is created.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            InitializeOneSignal();
        }

        private void InitializeOneSignal()
        {
            IDeviceInformation deviceInfo = Mvx.Resolve<IDeviceInformation>();
            // Built-in devices skip push notification setup entirely.
            if (!deviceInfo.IsBuiltIn)
            {
                IPushNotificationService pushNotificationService = Mvx.Resolve<IPushNotificationService>();
                // The view model's service is set up first, and the OneSignal service after it.
                // Only then is the user asked for push permission.
                pushNotificationService.InitializeOneSignal(HandleNotification);
                pushNotificationService.InitNotificationHandling(true);
                OneSignalService.Initialize();
                OneSignal.Default.PromptForPushNotificationsWithUserResponse();
            }
        }

        private void HandleNotification(NotificationOpenedResult result)
        {
            // The deep-link work is handed over as a callback, so the handling service decides
            // when it runs.
            IPushNotificationHandlingService pushNotificationHandlingService = Mvx.Resolve<IPushNotificationHandlingService>();
             pushNotificationHandlingService.HandlePushNotification(() => { HandleNotificationWithDeepLinks(result); });
        }
        
        private void HandleNotificationWithDeepLinks(NotificationOpenedResult result)
        {
            OneSignalSDK.Xamarin.Core.Notification notification = result.notification;

            var wolfAnalytics = Mvx.Resolve<IWolfAnalytics>();
            
            // Every opened notification is reported, whether or not it carries a link.
            wolfAnalytics.OnPushNotificationOpened(result);

            Dictionary<string, object> additionalData = notification.additionalData;
            // If there is no extra data or no "branch" key, handling stops after the analytics
            // report.
            if (additionalData == null || !additionalData.ContainsKey("branch"))
            {
                return;
            }

            var branchLink = additionalData["branch"].ToString();
            Log.Trace("OneSignal", "OneSignal notification containing Branch Link Selected. Branch Link: " + branchLink);
            // Uri here is Android.Net.Uri, parsed from the string form of the "branch" value.
            DeepLinkService.TryHandlingDeepLink(Uri.Parse(branchLink));
        }
    }
}
