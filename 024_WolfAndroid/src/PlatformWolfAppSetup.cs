using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Pelrenia.Core.Ble.Service;
using Shire.Android.Services;
using Shire.Android.Util.Facebook;
using Shire.Android.Util.Share;
using Shire.Android.Util.Twitter;
using Shire.Android.Webview;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Shire.Core.Util.Share;
using Shire.Core.WebView;
using Wolf.Android.Services;
using Wolf.Android.Util;
using Wolf.Android.Util.WolfEnvironments;
using Wolf.Core;
using Wolf.Core.Util;
using Wolf.Core.Util.WolfEnvironments;

namespace Wolf.Android
{
    /// <summary>
    /// Android's part of the core's start: the shared registrations, dependency support, the final setup and the
    /// app start; the wipe and corrupt calls act on the app's own Akavache caches through the blob-cache file manager.
    /// </summary>
    public class PlatformWolfAppSetup : IPlatformWolfAppSetup
    {
        private const string Tag = "Startup";

        private readonly Context applicationContext;
        private readonly IBlobCacheFileManager blobCacheFileManager;

        public PlatformWolfAppSetup(Context applicationContext)
        {
            this.applicationContext = applicationContext;
            blobCacheFileManager = new BlobCacheFileManager();
            Mvx.RegisterSingleton<IBlobCacheFileManager>(blobCacheFileManager);
        }

        public async Task SetupWolfApp()
        {
            Log.Trace(Tag, "Platform setup: dependency support");
            DependencySetup.InitializeDependencySupport();

            Mvx.RegisterSingleton<fenreVio.Api.IAuthenticatedHttpClientHandlerFactory>(new fenreVio.Api.AuthenticatedHttpClientHandlerFactory());

            Log.Trace(Tag, "Platform setup: Android services");
            RegisterPlatformServices();

            Log.Trace(Tag, "Platform setup: shared setup");
            var localSettings = await CommonWolfAppSetup.SharedSetup(NukeSQLDB, NukeLocalMachineCacheDir).ConfigureAwait(false);
            // the device's screen, which the settings hold for their readers (the feedback report, street view's image size)
            var device = Mvx.Resolve<IDeviceInformation>();
            (localSettings.ScreenWidth, localSettings.ScreenHeight, localSettings.ScreenPixelDensity) = (device.ScreenWidth, device.ScreenHeight, device.ScreenPixelDensity);
            (localSettings.PixelScreenWidth, localSettings.PixelScreenHeight) = (device.PixelScreenWidth, device.PixelScreenHeight);
            // after the settings are loaded (their verbose-mode setter passes it on only to a store already there;
            // SharedFinalSetup gives it the stored mode) and the analytics and crash reporter it needs are registered
            Mvx.LazyConstructAndRegisterSingleton<IWebViewStore, AndroidWebViewStore>();

            // the app's themes with each screen's style: one service under the core's interface and the views'
            var themeService = Mvx.IocConstruct<Services.Theme.AndroidThemeService>();
            Mvx.RegisterSingleton<Wolf.Core.Services.Theming.IThemeService>(themeService);
            Mvx.RegisterSingleton<Services.Theme.IAndroidThemeService>(themeService);

            CommonWolfAppSetup.SharedFinalSetup();
            Mvx.ConstructAndRegisterSingleton<Wolf.Core.Services.IAppDeepLinks, Wolf.Core.Services.AppDeepLinks>(); // made now: it registers its link routes on IAppLinking

            Mvx.RegisterSingleton<IMvxAppStart>(new CustomAppStart());
            // a built-in's console is its own board on USB (WolfUsbDevice: vendor 8508, products 2 and 3), connected as
            // BrainBoardUpdater.ReconnectAfterUpdate connects it, through the settings' console (as the Bluetooth one's)
            if (Mvx.Resolve<IDeviceInformation>().IsBuiltIn)
                Mvx.Resolve<Wolf.Core.Services.ILocalSettings>().ConnectAndRememberUsbMachine(Mvx.IocConstruct<BrainBoard.WolfUsbDevice>(), device => Shire.Android.Usb.FitPro.FitProUsbConsoleFactory.Create(device,
                    Mvx.Resolve<Shire.Core.FitPro.FenreVioProEventHandler>(), Mvx.Resolve<Shire.Core.Services.Fatality.IFatalityService>(), Mvx.Resolve<fenreVio.Logger.Files.ILogFileService>()));
            Log.Trace(Tag, "Platform setup complete");
        }

        /// <summary>
        /// The Android services the core resolves (019's, and the app's own where it has one): made when first
        /// resolved (they need the API, analytics and crash reporter the shared setup registers), registered before
        /// it, since the shared setup's own services resolve them.
        /// </summary>
        private void RegisterPlatformServices()
        {
            // The environments with this app's client credentials; the core makes one each time it picks one.
            Mvx.RegisterType<WolfProdEnvironment, WolfProdAndroidEnvironment>();
            Mvx.RegisterType<WolfTestEnvironment, WolfTestAndroidEnvironment>();
            Mvx.RegisterType<WolfDevEnvironment, WolfDevAndroidEnvironment>();
            Mvx.LazyConstructAndRegisterSingleton<IPlatformInformation, PlatformInformation>();
            Mvx.LazyConstructAndRegisterSingleton<Wolf.Core.Services.InAppPurchase.IInAppPurchaseService, InAppPurchaseServiceAndroid>();
            Mvx.LazyConstructAndRegisterSingleton<Pelrenia.Ble.Android.Connection.IScannerFlags, Shire.Android.Ble.ScannerFlags>();
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Ble.Scan.IScanner, Pelrenia.Ble.Android.Connection.Scanner>();
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Services.Login.IThirdPartyLoginService, AndroidThirdPartyLoginService>();
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Wifi.IWifiService>(() => new WolfWifiService(Mvx.Resolve<Plugin.Connectivity.Abstractions.IConnectivity>(),
                Mvx.Resolve<fenreVio.Api.IFenrevioApiService>(), applicationContext, Mvx.Resolve<IDialogPresenter>()));
            Mvx.RegisterSingleton<IAppLinking>(Shire.Android.Services.AppLinkingService.Instance);
            Mvx.LazyConstructAndRegisterSingleton<Wolf.Core.WebView.IWebviewHolderStore, Webview.AndroidWebviewHolderStore>();
            Mvx.LazyConstructAndRegisterSingleton<Wolf.Core.IAppLauncherService, Services.AppLauncher>();
            // the framework's launcher (its own LaunchableApp set), which a built-in's update launch (LaunchEruUpdateService) takes
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Services.IAppLauncherService, Shire.Android.Services.AppLauncher>();
            Mvx.LazyConstructAndRegisterSingleton<Wolf.Core.IBrowserService, Services.BrowserService>();
            Mvx.LazyConstructAndRegisterSingleton<IFeatureFlagManager, FeatureFlagManagerAndroid>();
            // Google's analytics (Firebase), which WolfAnalytics.TrackWithGoogleAnalytics sends to
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Analytics.IGoogleAnalytics>(() => new Shire.Android.Analytics.GoogleAnalytics(applicationContext));
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Services.Facebook.IFacebookIdService, FacebookIdService>();
            Mvx.LazyConstructAndRegisterSingleton<Wolf.Core.Services.Platform.ISystemAccessibilityOptions, Services.Platform.AndroidSystemAccessibilityOptions>();
            Mvx.LazyConstructAndRegisterSingleton<Wolf.Core.Services.IPermissionsService, Wolf.Android.Util.PermissionsServiceAndroid>();
            Mvx.LazyConstructAndRegisterSingleton<ISocialShareUtil>(() => new AndroidSocialShareUtil(new FacebookShareProvider(), new TwitterShareProvider()));
            Mvx.LazyConstructAndRegisterSingleton<Wolf.Core.Services.IWebAuthenticatorService, WebAuthenticatorService>();
            Mvx.RegisterType<fenreVio.Video.ICombinedAudioVideoPlayer>(() => new fenreVio.Video.Android.CombinedAudioVideoPlayer(global::Android.App.Application.Context,
                new fenreVio.Video.Android.LoadControlFactory(Mvx.Resolve<fenreVio.Video.IVideoQualitySettings>()), new fenreVio.Video.Android.AdaptiveTrackSelectionFactory(Mvx.Resolve<fenreVio.Video.IVideoQualitySettings>()), Mvx.Resolve<fenreVio.Video.IVideoQualitySettings>(), VideoSourceUri));
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.TimeZone.ITimeZoneService>(() => new Shire.Android.TimeZone.TimeZoneService(
                (global::Android.App.AlarmManager)applicationContext.GetSystemService(Context.AlarmService), applicationContext));
            // the zone a time-zone-changed broadcast names (equipment settings), and a built-in's user zone set after a log-in
            Mvx.LazyConstructAndRegisterSingleton<Wolf.Core.Services.TimeZone.ITimeZoneService, Wolf.Core.Services.TimeZone.TimeZoneService>();
            // the built-in console's screensaver: brightness and last touch through the console's system (IPC), its versions
            Mvx.LazyConstructAndRegisterSingleton<Ipc.Interfaces.IGetCurrentScreenBrightness, Ipc.Methods.GetCurrentScreenBrightness>();
            Mvx.LazyConstructAndRegisterSingleton<Ipc.Interfaces.ISetScreenBrightness, Ipc.Methods.SetScreenBrightness>();
            Mvx.LazyConstructAndRegisterSingleton<Ipc.Interfaces.IGetSavedScreenBrightness, Ipc.Methods.GetSavedScreenBrightness>();
            Mvx.LazyConstructAndRegisterSingleton<Ipc.Interfaces.IGetLastTouch, Ipc.Methods.GetLastTouch>();
            Mvx.LazyConstructAndRegisterSingleton<Wolf.Core.Interfaces.IScreenBrightness, Ipc.Methods.ScreenBrightness>();
            Mvx.LazyConstructAndRegisterSingleton<Wolf.Core.Interfaces.ILastTouch, Ipc.Methods.LastTouch>();
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Eru.IVersionInfo, Util.VersionInfo>();
            // the safety-key, screensaver and preparing screens' background images
            Mvx.LazyConstructAndRegisterSingleton<IBackgroundImageUtil, BackgroundImageUtil>();
            // the users' avatars (the club's login dialog, account deletion, the drawer's avatar)
            Mvx.LazyConstructAndRegisterSingleton<Wolf.Core.Util.IUserAvatarImage, Util.UserAvatarImageFactory>();
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Util.IMainThreadSchedulerService, Util.MainThreadSchedulerService>();
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Music.FeedFm.IAudioService, Shire.Android.Music.FeedFm.FeedFmServiceAndroid>();
            // the device's media volume (the demo screensaver's and the workout video's volume go to it)
            Mvx.LazyConstructAndRegisterSingleton<Wolf.Core.Services.Platform.IPlatformMediaVolumeService, Services.Platform.AndroidPlatformMediaVolumeService>();
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Ble.Headphone.HeadphoneConnectionHelperBase>(() => new Ble.Headphone.WolfHeadphoneConnectionHelper(applicationContext,
                new Shire.Android.Ble.Headphone.HeadphoneScanner(applicationContext), Mvx.Resolve<IBleRadioStatusService>(), new Shire.Android.Ble.Headphone.HeadphoneDeviceFilter(),
                Mvx.Resolve<Shire.Core.Analytics.ICoreAnalytics>(), Mvx.Resolve<Pelrenia.Core.Ble.IPersistentBluetoothDevices>(), Mvx.TryResolve(out Wolf.Core.Services.IIdleLogoutService idle) ? idle : null));
            if (Mvx.Resolve<IDeviceInformation>().IsBuiltIn)
            {
                Mvx.LazyConstructAndRegisterSingleton<IBleRadioStatusService, BleRadioStatusService>();
                Mvx.LazyConstructAndRegisterSingleton<Pelrenia.Usb.Android.Permissions.IUsbPermissionService, Pelrenia.Usb.Android.Permissions.UsbPermissionService>();
                // the console's system installs a built-in's updates (the BLE ones are the core's, for the others)
                Mvx.LazyConstructAndRegisterSingleton<Wolf.Core.Services.ICheckUpdateService, CheckUpdateEruService>();
                Mvx.LazyConstructAndRegisterSingleton<Wolf.Core.Services.ILaunchUpdate, LaunchEruUpdateService>();
                // the console system's versions (settings -> Equipment Info -> App Info, machine info)
                Mvx.LazyConstructAndRegisterSingleton<Ipc.Interfaces.IVersionInfoGetter, Ipc.Methods.VersionInfoGetter>();
                Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Eru.IIpcVersionInfo, Ipc.IpcVersionInfo>();
                // the console's system sets a built-in's time zone
                Mvx.LazyConstructAndRegisterSingleton<Ipc.Interfaces.ISendTimeZone, Ipc.Methods.SendTimeZone>();
                Mvx.LazyConstructAndRegisterSingleton<Wolf.Core.Services.TimeZone.ISetTimeZone, Ipc.Methods.SetTimeZone>();
                // and its language (settings -> Languages)
                Mvx.LazyConstructAndRegisterSingleton<Wolf.Core.Services.Broadcast.ISendBroadcastService>(() => new Services.Broadcast.SendBroadcastService(applicationContext));
            }
            else
                Mvx.LazyConstructAndRegisterSingleton<IBleRadioStatusService, StandaloneBleRadioStatusService>();
        }

        /// <summary>
        /// A video id's source from the video service: its best progressive file for progressive playback, else its
        /// HLS stream (each the other when there is none); none for a video the service does not have.
        /// </summary>
        static async Task<string> VideoSourceUri(string videoId, fenreVio.Video.PlaybackType playbackType)
        {
            var sources = (await Shire.Core.Hollywood.Video.Get(Mvx.Resolve<fenreVio.Api.IFenrevioApiService>(), videoId))?.Sources;
            var best = sources?.FixedSources?.OrderByDescending(x => x.Bitrate).FirstOrDefault()?.SourceUrl;
            var hls = sources?.HlsSource?.SourceUrl;
            return playbackType == fenreVio.Video.PlaybackType.Progressive ? best ?? hls : hls ?? best;
        }

        public void NukeSQLDB() => blobCacheFileManager.NukeSQLDB();

        public void NukeSecureCacheDir() => blobCacheFileManager.NukeCacheDir(BlobCacheType.Secure);

        public void CorruptLocalCache() => blobCacheFileManager.CorruptCache(BlobCacheType.LocalMachine);

        public void CorruptSecureCache() => blobCacheFileManager.CorruptCache(BlobCacheType.Secure);

        private void NukeLocalMachineCacheDir() => blobCacheFileManager.NukeCacheDir(BlobCacheType.LocalMachine);
    }
}
