/*
 * Configures how the Android app starts under MvvmCross: the base setup class calls these
 * overrides in its own order. They create the core app and install global exception hooks, fill
 * the IoC container with platform services, build the console, file and crash-reporting logger,
 * and register custom bindings and layout namespace abbreviations. InitializeIoC registers the
 * logger, device information and file target that later steps rely on. InitializeLastChance then
 * waits for the platform app setup, may remove file logging by feature flag, starts the monitors
 * and only then sets MvxSetupComplete.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Widget;
using fenreVio.Api;
using fenreVio.CrashReporter;
using fenreVio.Files;
using fenreVio.Logger;
using fenreVio.Logger.Android;
using fenreVio.Logger.Files;
using fenreVio.Video.Android;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Platform;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using MvvmCross.Platform.Exceptions;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.ShireMvx;
using Shire.Android.Services;
using Shire.Android.Util;
using Shire.Android.Util.Hardware;
using Shire.Android.Util.SystemResources;
using Shire.Core.Bindings;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Shire.Core.Source.Util.SystemResources;
using Shire.Core.Util.Extensions;
using Shire.Core.Util.Hardware;
using Wolf.Android.Bindings;
using Wolf.Android.Controls;
using Wolf.Android.Hollywood;
using Wolf.Android.Services;
using Wolf.Android.Util;
using Wolf.Android.Views;
using Wolf.Android.Views.Dashboard;
using Wolf.Android.Views.DrawMap;
using Wolf.Core;
using Wolf.Core.Bindings;
using Wolf.Core.Interfaces;
using Wolf.Core.Services;
using Wolf.Core.Services.File;
using Wolf.Core.Util.Monitoring;
using Wolf.Core.Util.WolfEnvironments;
using Wolf.Core.ViewModels;
using Wolf.Core.Webview;
using ILogger = fenreVio.Logger.ILogger;
using AppVersionService = Shire.Android.Services.AppVersionService;
using SystemResources = Shire.Android.Util.SystemResources.SystemResources;

namespace Wolf.Android
{
    public class Setup : MvxAndroidSetup
    {
        /// <summary>
        /// Tag passed to every Log call in this class.
        /// </summary>
        private const string Tag = "Startup";

        /// <summary>
        /// Used twice: the daily file target writes here, and LogFileService prunes this same
        /// folder.
        /// </summary>
        private readonly string logFolder;
        /// <summary>
        /// Used only as the LogFileService deletion path, and only when the device reports
        /// IsBuiltIn; otherwise an empty path is passed.
        /// </summary>
        private readonly string eruLogFolder;

        /// <summary>
        /// Kept so InitializeLastChance can remove it from the NLog configuration; it stays null
        /// until InitializeIoC has run.
        /// </summary>
        private NLog.Targets.FileTarget fileTarget;

        public Setup(Context applicationContext) : base(applicationContext)
        {
            // Runs in the constructor, before any view or binding is created.
            FenrevioTypeface.Init(applicationContext);

            logFolder = FolderPath.WolfLogProd;
            eruLogFolder = FolderPath.EruLog;
        }

        /// <summary>
        /// Set to true in InitializePrimary and never reset in this class; the setter is private,
        /// so only this class changes it.
        /// </summary>
        public static bool AppIsAlive { get; private set; }

        protected override IMvxApplication CreateApp()
        {

            // The handler delegate returns void, so this async lambda hands control back to the
            // task scheduler at its first incomplete await, and the report completes later.
            TaskScheduler.UnobservedTaskException += async (sender, e) =>
            {
                // The event's Exception wraps the faulting task's error, so the
                // ignorable-exception check is made on its inner exception rather than on the
                // wrapper.
                if (CommonWolfAppSetup.IsIgnorableException(e?.Exception?.InnerException))
                    return;

                // If no crash reporter is registered yet, for example when a task fails before IoC
                // setup finishes, the exception is dropped without a report.
                if (Mvx.TryResolve<ICrashReporter>(out var crashReporter))
                {
                    await crashReporter.ReportError(new List<string> {"UnobservedTaskException"}, sender?.ToString() ?? "UnhandledException", e?.Exception, true, false);
                }
            };

            // Handles exceptions raised through the Android runtime; unlike task exceptions, these
            // are persisted rather than reported.
            global::Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser += async (sender, e) =>
            {
                // A null exception returns at once and leaves Handled unchanged.
                if (e?.Exception == null)
                    return;
                
                // Temp fix to deal with this https://stackoverflow.com/questions/50385013/android-p-unable-to-resolve-host-feed-fm-no-address-associated-with-hostnam
                if (e.Exception.AnyMessageContains("Unable to resolve host \"feed.fm\": No address associated with hostname", StringComparison.OrdinalIgnoreCase))
                    e.Handled = true;
                else
                {
                    // Handled stays false in this branch, so the runtime's normal
                    // unhandled-exception path continues after the error is persisted.
                    if (Mvx.TryResolve<ICrashReporter>(out var crashReporter))
                    {
                        await crashReporter.PersistError("AndroidUnhandledException", sender?.ToString() ?? "UnhandledException", e.Exception);
                    }
                }
            };

            // Both hooks are installed before the app object is returned, so they also cover
            // failures during the rest of setup.
            return new Wolf.Core.App();
        }

        public override void InitializePrimary()
        {
            // Set before the base call, so the flag is already true while primary initialization
            // runs.
            AppIsAlive = true;
            base.InitializePrimary();
        }

        protected override void InitializeDebugServices()
        {
            try
            {
                // An MvxException from the base debug services is swallowed so that startup
                // continues; exceptions of any other type still propagate.
                base.InitializeDebugServices();
            }
            catch (MvxException)
            {
            }
        }

        protected override MvvmCross.Platform.Platform.IMvxTrace CreateDebugTrace()
        {
            return new DebugTrace();
        }

        protected override MvvmCross.Droid.Views.IMvxAndroidViewPresenter CreateViewPresenter()
        {
            // The lookup covers views in BaseActivity's assembly and view models in
            // BaseViewModel's assembly. It is registered here because InitializeViewLookup
            // resolves it from the container.
            var typeLookup = new ViewTypeLookup(typeof (BaseActivity).Assembly, typeof (BaseViewModel).Assembly);
            Mvx.RegisterSingleton<IViewTypeLookup>(typeLookup);

            // A single Presenter instance is registered under both interfaces, so navigation and
            // dialogs are handled by the same object.
            var presenter = Mvx.IocConstruct<Presenter>();
            Mvx.RegisterSingleton<MvvmCross.Droid.Views.IMvxAndroidViewPresenter>(presenter);
            Mvx.RegisterSingleton<IDialogPresenter>(presenter);
            return presenter;
        }

        protected override void InitializeIoC()
        {
            // The base container must exist before the registrations below are made.
            base.InitializeIoC();

            // ConstructAndRegisterSingleton builds the instance now,
            // LazyConstructAndRegisterSingleton builds it on first resolve, and RegisterType
            // builds a new instance on every resolve.
            Mvx.ConstructAndRegisterSingleton<IAppFinishedStartup, AppFinishedStartup>();
            Mvx.ConstructAndRegisterSingleton<IAppVersionService, AppVersionService>();
            Mvx.ConstructAndRegisterSingleton<Shire.Core.Services.AppVersionService, AppVersionServiceAndroid>();
            // The `as` cast passes null if the context is not a MainApplication.
            Mvx.RegisterSingleton<IDeviceInformation>(new DeviceInformation(ApplicationContext as MainApplication));
            Mvx.RegisterSingleton<IPlatformWolfAppSetup>(new PlatformWolfAppSetup(ApplicationContext));
            Mvx.RegisterSingleton<ISchedulerService>(new SchedulerService());
            Mvx.RegisterSingleton<IHardwareInfo>(new HardwareInfo(ApplicationContext));
            Mvx.LazyConstructAndRegisterSingleton<IClearCookiesService, ClearCookiesService>();
            Mvx.LazyConstructAndRegisterSingleton<IAppReviewService, AppReviewService>();
            Mvx.ConstructAndRegisterSingleton<IAppSetupFatalityHandler, AppSetupFatalityHandler>();
            Mvx.ConstructAndRegisterSingleton<IBranchConfigService, AndroidBranchConfigService>();
            Mvx.LazyConstructAndRegisterSingleton<IExoplayerAdvancedSettings, ExoplayerAdvancedSettings>();
            Mvx.RegisterType<ILoadControlFactory, LoadControlFactory>();
            Mvx.RegisterType<IAdaptiveTrackSelectionFactory, AdaptiveTrackSelectionFactory>();
            // Constructed eagerly because the logger built below resolves this client for its
            // fatal-only target.
            Mvx.ConstructAndRegisterSingleton<fenreVio.Raygun.IRaygunClient, Raygun.RaygunClient>();
            Mvx.RegisterSingleton<IRaygunInfo>(new Raygun.RaygunClientInfo());

            // The same FileService instance is registered and also handed to LogFileService below.
            var fileService = new FileService(new FileInfoFactory());
            Mvx.RegisterSingleton<IFileService>(fileService);

            // Escaped braces turn into NLog renderers, so the console layout becomes
            // "[${threadid}] [${level}:${var:tag:default=None}] ${message}${onexception:inner=\:
            // ${exception}}". A call such as Log.Trace(Tag, "x") on thread 5 would print "[5]
            // [Trace:<tag>] x", and ": <exception>" is appended only when an exception is
            // attached.
            var dateAndlevelAndTagLayout = "[${threadid}]";
            const string mesageAndExceptionLayout = "${message}${onexception:inner=\\: ${exception}}";

            var layoutForConsole = $"{dateAndlevelAndTagLayout} [${{level}}:${{var:tag:default={TagMode.None}}}] {mesageAndExceptionLayout}";
            // The file layout adds an uptime variable, which also defaults to None, and the time
            // to the console layout.
            var layoutForFile = $"{dateAndlevelAndTagLayout} ${{var:uptime:default={TagMode.None}}} ${{time}} [${{level}}:${{var:tag:default={TagMode.None}}}] {mesageAndExceptionLayout}";

            // One file per day named by ${shortdate}, for example "<date>_logs.txt", archived
            // daily.
            fileTarget = TargetFactory.CreateFileTarget(logFolder, layoutForFile, "${shortdate}_logs.txt", NLog.Targets.FileArchivePeriod.Day);

            // Console and file rules take every level from Trace to Fatal, while the
            // crash-reporting target takes Fatal only, using its own layout that includes the full
            // exception and stack trace.
            var logger = new Logger(new NLogRule(TargetFactory.CreateConsoleTarget(layoutForConsole), LogLevel.Trace, LogLevel.Fatal),
                                    new NLogRule(fileTarget, LogLevel.Trace, LogLevel.Fatal),
                                    new NLogRule(fenreVio.Raygun.RaygunTargetFactory.Create(Mvx.Resolve<fenreVio.Raygun.IRaygunClient>(), "${time} [${level}:${var:tag:default=None}] ${message} ${exception:format=ToString,StackTrace}${newline}"), LogLevel.Fatal, LogLevel.Fatal));
            // From here on, Log calls are written to these targets.
            Log.SetupLogger(logger, TagMode.None);
            Mvx.RegisterSingleton<ILogger>(logger);

            // The path stays empty unless device information resolves and reports IsBuiltIn.
            var deletionPath = string.Empty;
            if (Mvx.TryResolve<IDeviceInformation>(out var deviceInformation))
            {
                deletionPath = deviceInformation.IsBuiltIn ? eruLogFolder : string.Empty;
            }

            fenreVio.Aws.Core.S3.Initialize(Shire.Android.Util.Automation.S3KeyObfuscated, Shire.Android.Util.Automation.S3SecretObfuscated);

            // Pruning runs once, synchronously, while IoC is being initialized.
            var logFileService = new LogFileService(fileService, new LogFileServiceConfig(logFolder, deletionPath));
            Mvx.RegisterSingleton<ILogFileService>(logFileService);
            logFileService.DeleteOldLogsAndBigLogs();

            CommonWolfAppSetup.SetupLogger();
            
            Log.Trace(Tag, "Logger setup completed, initializing dependency support");

            ViewModelOverrideSetup.RegisterViewModelOverriders();
            WebviewPreloadManager.RegisterPreloaders();
            PresentationFilterSetup.RegisterPresentationFilters();

            Mvx.RegisterSingleton<IOperatingSystemSettingsService>(new AndroidSettingsService(ApplicationContext));

            Mvx.LazyConstructAndRegisterSingleton<IAppConsoleVersionService, AndroidAppConsoleVersionService>();
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Util.Extensions.ExceptionExtensions.INativeExceptionUtil, NativeExceptionUtil>();

            Splat.ServiceLocationDrawingInitialization.RegisterPlatformBitmapLoader(Splat.Locator.CurrentMutable);

            // Registered as a factory, so each resolve builds a new NetworkDiagnostics. The
            // services it resolves need to be registered only by the time of that first resolve,
            // not now. deviceInformation is captured from the TryResolve above, and if that
            // failed, IsBuiltIn falls back to false.
            Mvx.RegisterType<fenreVio.NetworkDiagnostics.INetworkDiagnostics>(() => {
                var localSettings = Mvx.Resolve<ILocalSettings>();
                var fenrevioApiService = Mvx.Resolve<IFenrevioApiService>();
                var hardwareInfo = Mvx.Resolve<IHardwareInfo>();
                var appVersionService = Mvx.Resolve<IAppVersionService>();
                var currentConsoleService = Mvx.Resolve<ICurrentConsoleService>();
                return new fenreVio.NetworkDiagnostics.NetworkDiagnostics(ApplicationContext, appVersionService,
                    hardwareInfo, currentConsoleService?.Console?.ConsoleInfo, fenrevioApiService?.CurrentlyAuthenticatedUser, deviceInformation?.IsBuiltIn ?? false);
            });
            
            Log.Trace(Tag, "IoC initialization complete");
        }

        protected override void InitializeLastChance()
        {
            // Wait blocks startup until the platform setup finishes; a failure inside it surfaces
            // here wrapped in an AggregateException.
            var wolf = Mvx.Resolve<IPlatformWolfAppSetup>();
            wolf.SetupWolfApp().Wait();
            // An uncaught exception ends the process only once the crash reporter has persisted it
            Java.Lang.Thread.DefaultUncaughtExceptionHandler = new fenreVio.CrashReporter.Android.WaitingUncaughtExceptionHandler(Mvx.Resolve<ICrashReporter>());

            // Flags are read only after the platform app setup has completed.
            var featureFlagManager = Mvx.Resolve<IFeatureFlagManager>();
            try
            {
                // The default of true keeps file logging on when the flag has no value.
                if (!featureFlagManager.GetBool(FeatureFlags.LogToFileEnabled, true))
                {
                    Log.Trace(Tag, "Disabling file logs");
                    // The target is removed by a name taken from its runtime type name; console
                    // and crash-reporting logging are unaffected.
                    NLog.LogManager.Configuration.RemoveTarget(fileTarget.GetType().Name);
                }
                else
                {
                    Log.Trace(Tag, $"Log to file enabled");
                }
            }
            catch (Exception ex)
            {
                // A failure while changing logging is logged, and startup continues.
                Log.Error(Tag, $"Error configuring file logging: {ex}", ex);
            }

            // Monitors start after the flag manager is available, because StorageSpaceMonitor
            // takes it as a constructor argument.
            InitializeAppMonitors(featureFlagManager);

            // Set before the base last-chance step runs; code that waits on this value can proceed
            // from this point.
            MvxSetupComplete.Value = true;

            base.InitializeLastChance();
        }

        private void InitializeAppMonitors(IFeatureFlagManager featureFlagManager)
        {
            // As in InitializeIoC, the `as` cast yields null if the context is not a
            // MainApplication.
            var memoryUtilizationMonitor = new Util.Monitoring.MemoryUtilizationMonitor(ApplicationContext as MainApplication);
            Mvx.RegisterSingleton<Util.Monitoring.IMemoryUtilizationMonitor>(memoryUtilizationMonitor);

            Mvx.ConstructAndRegisterSingleton<IStartPeriodicDataTimingMonitor, StartPeriodicDataTimingMonitor>();

            Mvx.ConstructAndRegisterSingleton<Util.Monitoring.ICpuUtilizationMonitor, Util.Monitoring.CpuUtilizationMonitor>();

            var systemResources = new SystemResources();
            Mvx.RegisterSingleton<ISystemResources>(systemResources);

            // Registered under its concrete type. It relies on IDeviceInformation, which
            // InitializeIoC registered.
            var storageSpaceMonitor = new StorageSpaceMonitor(systemResources, featureFlagManager, Mvx.Resolve<IDeviceInformation>().IsBuiltIn);
            Mvx.RegisterSingleton(storageSpaceMonitor);
            
            // Constructed after SystemResources and StorageSpaceMonitor are registered, so
            // constructor injection can find them.
            Mvx.ConstructAndRegisterSingleton<IStorageSpaceCleanupMonitor, StorageSpaceCleanupMonitor>();
        }

        protected override void InitializeViewLookup()
        {
            base.InitializeViewLookup();

            // The custom mapping is added on top of the views found by the base lookup.
            var container = Mvx.Resolve<MvvmCross.Core.Views.IMvxViewsContainer>();
            var typeLookup = Mvx.Resolve<IViewTypeLookup>();
            container.AddAll(typeLookup.ViewTypeMapping);
        }

        protected override void InitializeLifetimeMonitor()
        {
            base.InitializeLifetimeMonitor();
            // One monitor object serves as activity lifetime listener, current-top-activity
            // provider and app lifetime. Registering it after the base call replaces the base's
            // entries for these interfaces.
            var monitor = new ShireAndroidLifetimeMonitor();

            Mvx.RegisterSingleton<MvvmCross.Droid.Platform.IMvxAndroidActivityLifetimeListener>(monitor);
            Mvx.RegisterSingleton<MvvmCross.Platform.Droid.Platform.IMvxAndroidCurrentTopActivity>(monitor);
            Mvx.RegisterSingleton<MvvmCross.Core.Platform.IMvxLifetime>(monitor);
        }

        /// <summary>
        /// Lets layout XML use short prefixes such as wolf.SomeControl instead of full namespaces.
        /// Each get adds to the dictionary returned by the base property.
        /// </summary>
        protected override IDictionary<string, string> ViewNamespaceAbbreviations
        {
            get
            {
                var dict = base.ViewNamespaceAbbreviations;
                dict["wolf"] = "Wolf.Android.Controls";
                dict["shire"] = "Shire.Android.Controls";
                dict["join"] = "Wolf.Android.Views.Prelogin.Join"; 
                return dict;
            }
        }

        /// <summary>
        /// Static and shared across setup instances; set to true in InitializeLastChance.
        /// </summary>
        public static INC<bool> MvxSetupComplete { get; } = new NC<bool>();

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            Log.Trace(Tag, "Registering Custom Binding Factories");

            // The same binding name "Message" is registered for three target types, and the
            // target's type chooses the factory.
            registry.RegisterCustomBindingFactory<BaseDialogFragment>("Message",
                showMessage => new MessageTargetBinding(showMessage));

            registry.RegisterCustomBindingFactory<BaseActivity>("Message",
                showMessage => new MessageTargetBinding(showMessage));

            registry.RegisterCustomBindingFactory<BaseFragment>("Message",
                showMessage => new MessageTargetBinding(showMessage));

            // Bindings that use an `as` cast receive null when the target does not implement the
            // interface.
            registry.RegisterCustomBindingFactory<BaseActivity>("DisplayMessageToUser",
                arg => new DisplayMessageToUserTargetBinding(arg as IDisplayMessageToUser));

            registry.RegisterCustomBindingFactory<BaseActivity>("AlertMessage",
                message => new AlertMessageTargetBinding(message));
            
            // Registered for every Android View, but only views that implement IOnBoolChanged get
            // a non-null argument.
            registry.RegisterCustomBindingFactory<global::Android.Views.View>("OnBoolChanged",
                arg => new OnBoolChangedTargetBinding(arg as IOnBoolChanged));

            registry.RegisterCustomBindingFactory<DrawMapView>("CenterMap",
                arg => new DrawMapCenterMapTargetBinding(arg));

            registry.RegisterCustomBindingFactory<DrawMapView>("ToolBoxMode",
                arg => new DrawMapSwitchToolBoxModeTargetBinding(arg));

            registry.RegisterCustomBindingFactory<DrawMapSearchBar>("UpdateSearchResults",
                arg => new DrawMapSearchResultsTargetBinding(arg));

            registry.RegisterCustomBindingFactory<global::Android.Widget.RatingBar>("RatingBarCommand",
                arg => new RatingBarCommandTargetBinding(arg));

            registry.RegisterCustomBindingFactory<global::Android.Views.View>("Swipe",
                      arg => new SwipeTargetBinding(arg));

            registry.RegisterCustomBindingFactory<global::Android.Views.View>("SwipeLeft",
                arg => new LeftSwipeTargetBinding(arg));

            registry.RegisterCustomBindingFactory<global::Android.Views.View>("SwipeRight",
                arg => new RightSwipeTargetBinding(arg));

            registry.RegisterCustomBindingFactory<PopupWindowVisibilityTargetBinding.PopupWindowContainer>("LogScreenRating",
                arg => new PopupWindowVisibilityTargetBinding(arg));

            registry.RegisterCustomBindingFactory<global::Android.Widget.ImageView>("ImageViewFromBytes",
                arg => new ImageViewFromBytesTargetBinding(arg));

            registry.RegisterCustomBindingFactory<global::Android.Widget.ImageView>("ImageViewFromResource",
                arg => new ImageViewFromResourceTargetBinding(arg));
            
            registry.RegisterCustomBindingFactory<global::Android.Widget.ImageButton>("ImageButtonTintColor",
                arg => new ImageButtonTintFromColorTargetBinding(arg));

            registry.RegisterCustomBindingFactory<FenrevioTextView>("FenreVioTextViewTextColorFromColor",
                arg => new TextColorFromColorTargetBinding(arg));

            registry.RegisterCustomBindingFactory<FenrevioSwitch>("SwitchFromResource",
                arg => new SwitchFromResourceTargetBinding(arg));

            registry.RegisterCustomBindingFactory<BaseActivity>("SettingsMessage",
                arg => new SettingsMessageTargetBinding(arg as ISettingsMessage));

            // "SettingsMessage" is available on both activities and dialog fragments, each going
            // through the same interface cast.
            registry.RegisterCustomBindingFactory<BaseDialogFragment>("SettingsMessage",
                arg => new SettingsMessageTargetBinding(arg as ISettingsMessage));

            registry.RegisterCustomBindingFactory<AutoCompleteTextViewWithCursorHack>("SearchComplete",
                arg => new AutoCompleteTextViewWithCursorHackTargetBinding(arg));

            registry.RegisterCustomBindingFactory<INeedsWebViewSetup>("NeedsWebViewSetup",
                arg => new NeedsWebViewSetupTargetBinding(arg));

            registry.RegisterCustomBindingFactory<BaseActivity>("DashboardTile",
                arg => new DashboardTileTargetBinding(arg as IContainDashboardTiles));

            registry.RegisterCustomBindingFactory<NumberPicker>("Items",
                arg => new NumberPickerItemsTargetBinding(arg));

            registry.RegisterCustomBindingFactory<NumberPicker>("SelectedItem",
                arg => new NumberPickerSelectedItemTargetBinding(arg));

            registry.RegisterCustomBindingFactory<NumberPicker>("NumberPickerChangedValue",
                arg => new NumberPickerChangedValueBinding(arg));

            // These two bindings take ApplicationContext so they can resolve color and font
            // resources.
            registry.RegisterCustomBindingFactory<FenrevioTextView>("TextColor",
                arg => new TextColorFromResourceTargetBinding(arg, ApplicationContext));
            
            registry.RegisterCustomBindingFactory<FenrevioTextView>("FontFamily",
                arg => new FontFamilyFromResourceTargetBinding(arg, ApplicationContext));
			
            // Binds IsChecked through the control's property info instead of a factory lambda.
            registry.RegisterPropertyInfoBindingFactory(typeof(SwipableSettingsSwitchItemIsCheckedTargetBinding), typeof(SwipableSettingsSwitchItem), SwipableSettingsSwitchItem.IsCheckedProperty);

            // Custom factories are registered before the base ones.
            base.FillTargetFactories(registry);
            Log.Trace(Tag, "Registered Custom Binding Factories");
        }
    }
}
