using fenreVio.Logger;
using ModernHttpClient;
using Newtonsoft.Json;
using Shire.Core.ShireMvx;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Shire.Core.WebView;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Pelrenia.Core;
using Shire.Core.FitPro.Console;
using Shire.Core.Util.Events;
using Wolf.Core.Analytics;
using Wolf.Core.PresentationHints;
using Wolf.Core.Services;
using Wolf.Core.Services.Refreshing;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.WebView;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.Source.Webview;
using Wolf.Core.ViewModels.Ble;
using Wolf.Core.ViewModels.Dialogs.Progress;
using Wolf.Core.ViewModels.PreWorkout;
using Wolf.Core.WebView;
using Wolf.Core.Webview;
using Plugin.Connectivity.Abstractions;
using MvvmCross.FieldBinding;

namespace Wolf.Core.ViewModels
{
    /// <summary>
    /// Base for screens hosting a web view. It follows feature-flag URL changes and can probe the
    /// host before loading.
    /// </summary>
    public abstract class BaseWebViewViewModel : BaseInternetConnectionViewModel, IWebViewDelegate, IWebViewNavigationDelegate, IBehaviorContext
    {
        public class NavObject
        {
            public string path { get; set; }

            /// <summary>
            /// A deep link the page opens once it is ready.
            /// </summary>
            public string DeepLink { get; set; }

            /// <summary>
            /// The modality the page starts on.
            /// </summary>
            public string InitialModality { get; set; }

            /// <summary>
            /// A url opened outside the app once the screen is shown.
            /// </summary>
            public string ExternalUrlToOpen { get; set; }

            /// <summary>
            /// The screen asks to pair a console once it is shown.
            /// </summary>
            public bool PromptForBleWhenShown { get; set; }

            public bool ShouldShowLogoutContinue { get; set; }
        }

        public const string NativeMethodTimeToInteractive = "TimeToInteractive";

        /// <summary>
        /// The method older pages take their setup under (the newer ones: WebviewHolder.WebviewMethodInitializeWebview).
        /// </summary>
        public const string WebviewMethodOldInitializeWebview = "InitializeApp";
        public const string NativeMethodOpenNativeDialog = "OpenNativeDialog";
        public const string WebViewMethodNativeDialogResponse = "NativeDialogResponse";

        /// <summary>
        /// Paywall settings the upgrade screens depend on. Nothing in the app sets the overrides, so the
        /// store's own answer stands: a free trial is offered, the platform's checkout is used.
        /// </summary>
        protected static bool? HasFreeTrialOverride { get; private set; }
        protected static bool? HasFreeTrialSettingOverride { get; private set; }
        protected static bool HasFreeTrial => HasFreeTrialOverride ?? HasFreeTrialSettingOverride ?? true;
        protected static bool? UseCommonCheckoutWindowOverride { get; private set; }
        protected static bool? UseCommonCheckoutWindowSettingOverride { get; private set; }
        protected static bool UseCommonCheckoutWindow => UseCommonCheckoutWindowOverride ?? UseCommonCheckoutWindowSettingOverride ?? false;

        public event EventHandler<OpenNativeDialogEventArgs> OpenNativeDialog;

        public event EventHandler<string> OpenUrl;

        private IDisposable urlsUpdateSub;

        bool hostCheckFinished;

        new readonly IFeatureFlagManager featureFlagManager;

        protected string webviewPath;

        protected IJavascriptBridge Bridge;

        protected readonly IWebViewUrlParameterService webViewUrlParameterService;
        protected readonly IWebviewSettings webviewSettings;
        protected readonly IWebViewBehaviorsService webViewBehaviorsService;
        protected readonly IWebViewConfigService WebViewConfigService;
        readonly Subject<bool> whenRefreshWebview = new Subject<bool>();
        IDisposable needsRefreshSub;
        List<IWebViewBehaviorProvider> customBehaviorProviders;
        WebviewHolder webviewHolder;

        /// <summary>
        /// A deep link handed to the page with its initialization (or at once when it is ready).
        /// </summary>
        public string DeepLink { get; set; }

        /// <summary>
        /// The modality the page starts on.
        /// </summary>
        public string InitialModality { get; set; }

        /// <summary>
        /// Where the workouts started from this screen are reported to come from.
        /// </summary>
        protected AnalyticsSource bvu;
        public AnalyticsSource AnalyticsSource { get => bvu; set => bvu = value; }

        /// <summary>
        /// The workout a behaviour or the screen asked for.
        /// </summary>
        public Workout RequestedWorkout { get; set; }

        protected string ProgramId { get; set; }

        /// <summary>
        /// While true the page handles Back itself (it gets a back click instead of the screen closing).
        /// </summary>
        public bool WebviewControlsBackNav { get; set; }

        public readonly INC<bool> WebviewLoadErrored = new NC<bool>(false);

        /// <summary>
        /// The error view's try-again button: clears the error and loads the page again.
        /// </summary>
        public IMvxCommand TryAgainClicked => new MvxCommand(() =>
        {
            WebviewLoadErrored.Value = false;
            RequestWebviewRefresh();
        });
        public readonly INC<bool> IsTopBarVisible = new NC<bool>(true);

        bool isWebViewScrollingEnabled = true;
        public bool IsWebViewScrollingEnabled
        {
            get => isWebViewScrollingEnabled;
            set
            {
                isWebViewScrollingEnabled = value;
                RaisePropertyChanged(nameof(IsWebViewScrollingEnabled));
            }
        }

        /// <summary>
        /// Inline page content; null loads Url.
        /// </summary>
        public virtual string WebviewHtml => null;

        /// <summary>
        /// Pushes true when the view should reload its page.
        /// </summary>
        public IObservable<bool> WhenRefreshWebview => whenRefreshWebview;

        /// <summary>
        /// A developer's page address for this screen ("Hermes"); none is set in this build, so each
        /// screen loads its own page.
        /// </summary>
        protected virtual string HermesUrl => null;

        protected bool ShouldHermesOverride => !string.IsNullOrWhiteSpace(HermesUrl);

        protected virtual bool AppendVerboseToUrl => false;
        protected virtual bool AppendColorSchemeToUrl => false;

        public IWebviewHolderFactory WebviewHolderFactory => webviewHolderFactory;

        protected IConnectivity NetworkStatusService => aiq;

        protected IWorkoutSettings MainNavigationService => workoutSettings;

        public bool IsDisposed => isDisposed;

        public bool GetIsLoading => IsLoading.Value;

        /// <summary>
        /// Sends the page's answer to a native dialog it asked for.
        /// </summary>
        public IMvxCommand NativeDialogResponse => new MvxCommand<OpenNativeDialogResponse>(response =>
            Bridge?.Call(WebViewMethodNativeDialogResponse, new Dictionary<string, string>
            {
                { "action", response?.Action ?? string.Empty },
                { "sendDialogInput", WebviewParamValues.WebviewParamValue(response?.SendDialogInput ?? false) },
                { "textInput", response?.TextInput ?? string.Empty }
            }));

        /// <summary>
        /// The page this screen shows; a screen with no page (a native one such as the pre-workout
        /// screen) keeps the empty default.
        /// </summary>
        protected virtual string Url => string.Empty;

        /// <summary>
        /// Seconds a preloaded copy of this screen's web view stays usable; 0 keeps none.
        /// </summary>
        public virtual int WebviewTTL => Wolf.Core.WebView.WebviewHolderFactory.DefaultWebviewTTL;

        /// <summary>
        /// The name this screen's web view is reported under.
        /// </summary>
        public virtual string WebviewName => GetType().Name;

        protected IFeatureFlagManager FeatureFlagManager
        {
            get
            {
                return featureFlagManager;
            }
        }

        [DependsOn(nameof(localSettings))]
        public bool ShouldCacheWebPages
        {
            get
            {
                return !localSettings.InDebugMode;
            }
        }

        [DependsOn(nameof(localSettings))]
        public bool EnableChromeDebugging
        {
            get
            {
                return localSettings.InDebugMode;
            }
        }

        private INC<string> _webViewUrl;
        public INC<string> WebviewUrl
        {
            get
            {
                // Created lazily on first read, because Url is abstract and may depend on subclass
                // state not yet set during base construction.
                if (_webViewUrl == null)
                {
                    var url = string.Empty;
                    try
                    {
                        url = localSettings.IsWebviewVerboseMode ? $"{Url}?verbose" : Url;
                    }
                    catch (NotImplementedException)
                    {
                        // Not important, the url will just initialize as empty string
                    }

                    _webViewUrl = new NC<string>(url);
                }

                return _webViewUrl;
            }
        }

        public virtual bool DisableAutoFinishLoad
        {
            get
            {
                return false;
            }
        }

        public virtual bool DisableWebViewScrollingExceptWhenKeyboardIsShowing
        {
            get
            {
                return false;
            }
        }

        protected virtual bool ShouldPerformAdditionalHostCheck
        {
            get
            {
                return false;
            }
        }

        protected BaseWebViewViewModel() : this(Mvx.Resolve<ILocalSettings>(), Mvx.Resolve<IFeatureFlagManager>())
        {
        }

        protected BaseWebViewViewModel(ILocalSettings localSettings, IFeatureFlagManager featureFlagManager,
            IFailedUploadMonitor failedUploadMonitor = null,
            IWebViewUrlParameterService webViewUrlParameterService = null,
            IWebviewSettings webviewSettings = null) : base(localSettings, failedUploadMonitor)
        {
            this.featureFlagManager = featureFlagManager;
            this.webViewUrlParameterService = webViewUrlParameterService ?? (Mvx.TryResolve(out IWebViewUrlParameterService s) ? s : null);
            this.webviewSettings = webviewSettings ?? (Mvx.TryResolve(out IWebviewSettings w) ? w : null);
            Mvx.TryResolve(out webViewBehaviorsService);
            Mvx.TryResolve(out WebViewConfigService);

            // Subscribed for the object's lifetime and released only in Dispose.
            urlsUpdateSub = featureFlagManager.WhenUrlsUpdated.Subscribe(OnUrlsUpdated);
            if (Mvx.TryResolve(out INeedsRefreshService needsRefreshService))
            {
                needsRefreshSub = needsRefreshService.WhenNeedsRefresh.Subscribe(payload => HandleNeedsRefresh(payload));
            }
        }

        public virtual void Init(NavObject nav)
        {
            if (!string.IsNullOrEmpty(nav?.path))
            {
                webviewPath = nav.path;
            }
            if (nav != null)
            {
                DeepLink = nav.DeepLink;
                InitialModality = nav.InitialModality;
            }

            // The host probe runs once per instance. Init does not wait for it, so the page may
            // begin loading before a failure is reported.
            if (ShouldPerformAdditionalHostCheck && !hostCheckFinished)
            {
                Task.Run(async () =>
                {
                    var result = await CheckHostResponse();
                    hostCheckFinished = true;
                    if (!result)
                    {
                        // Runs on a thread-pool thread, so overrides must marshal any UI work
                        // themselves.
                        WebViewErrorLoading();
                    }
                });
            }
        }

        /// <summary>
        /// Checks whether the host behind the web view url responds successfully.
        /// </summary>
        /// <returns>The host response.</returns>
        private async Task<bool> CheckHostResponse()
        {
            // Any exception or non-2xx status yields false; the probe requests the bare Url
            // without the verbose suffix.
            var success = false;
            using (NativeMessageHandler handler = new NativeMessageHandler())
            {
                using (HttpClient client = new HttpClient(handler))
                {
                    try
                    {
                        var response = await client.GetAsync(Url);
                        if (response?.IsSuccessStatusCode ?? false)
                        {
                            success = true;
                        }
                    }

                    catch (Exception ex)
                    {
                        Log.Error("Api", $"Could not validate if host is responsive in {GetType().Name}: {ex}");
                    }
                }
            }

            return success;
        }


        public virtual void BuildBridge(IJavascriptBridge bridge)
        {
            Bridge = bridge;
            bridge.LogTag = LogTag;
            bridge.Expose("CloseWebview", DoClose);
            bridge.Expose("OpenUrl", (IDictionary<string, string> parameters) => HandleOpenUrl(parameters));
            bridge.Expose(NativeMethodTimeToInteractive, (IDictionary<string, string> parameters) => OnTimeToInteractive(parameters));
            bridge.ExposeTask(WebViewBehaviorsService.NativeMethodRunBehavior, OnRunBehaviorRequested);
            bridge.Expose<OpenNativeDialogMessage>(NativeMethodOpenNativeDialog, message => OpenNativeDialog?.Invoke(this, new OpenNativeDialogEventArgs
            {
                Title = message.Title,
                Message = message.Message,
                InputPlaceholder = message.InputPlaceholder,
                Cancelable = message.Cancelable,
                ShowDialogInput = message.InputPlaceholder != null,
                Actions = message.Actions
            }));
        }

        /// <summary>
        /// The page is interactive (its first screen is drawn); subclasses log load times here.
        /// </summary>
        protected virtual void OnTimeToInteractive(IDictionary<string, string> parameters)
        {
            InvokeOnMainThread(() => IsLoading.Value = false);
        }

        /// <summary>
        /// The holder of this screen's web view: fetched from the store (a preloaded one) or made, its
        /// events routed to this view model and its bridge built.
        /// </summary>
        public WebviewHolder WebviewHolder
        {
            get
            {
                if (webviewHolder == null && webviewHolderFactory != null && !isDisposed)
                {
                    var options = new WebviewHolderCreationOptions
                    {
                        TtlIfCreating = WebviewTTL,
                        GetAdditionalConfig = GetAdditionalConfig,
                        EnableChromeDebugging = EnableChromeDebugging,
                        ShouldCacheWebPages = ShouldCacheWebPages,
                        LogTag = LogTag
                    };
                    var holder = string.IsNullOrWhiteSpace(WebviewHtml)
                        ? webviewHolderFactory.FetchOrCreateWebviewHolderByUrl(GetUrlForViewSetup(), options)
                        : webviewHolderFactory.FetchOrCreateWebviewHolderByHtml(WebviewHtml, options);
                    AttachHolder(holder);
                }
                return webviewHolder;
            }
            protected set
            {
                // Null lets the held web view go (the store keeps or flushes it); a holder is taken
                // over as if fetched.
                DetachHolder();
                if (value != null)
                {
                    AttachHolder(value);
                }
            }
        }

        void AttachHolder(WebviewHolder holder)
        {
            webviewHolder = holder;
            if (holder == null)
            {
                return;
            }
            holder.WebviewFinishedNavigating += OnWebviewFinishedNavigating;
            holder.WebviewErrorLoading += OnWebviewErrorLoading;
            holder.WebviewIsReady += OnWebviewIsReady;
            holder.WebviewStateChanged += OnWebviewStateChanged;
            if (holder.WebView?.Bridge != null)
            {
                BuildBridge(holder.WebView.Bridge);
            }
            if (!string.IsNullOrWhiteSpace(DeepLink))
            {
                holder.SendDeepLink(DeepLink);
            }
        }

        void DetachHolder()
        {
            if (webviewHolder == null)
            {
                return;
            }
            webviewHolder.WebviewFinishedNavigating -= OnWebviewFinishedNavigating;
            webviewHolder.WebviewErrorLoading -= OnWebviewErrorLoading;
            webviewHolder.WebviewIsReady -= OnWebviewIsReady;
            webviewHolder.WebviewStateChanged -= OnWebviewStateChanged;
            webviewHolder = null;
        }

        /// <summary>
        /// The web view the screen shows (its holder's).
        /// </summary>
        public IWebView GetWebview() => WebviewHolder?.WebView;

        /// <summary>
        /// The url the view loads: Url with the verbose and colour-scheme parameters this screen asks for.
        /// </summary>
        public virtual string GetUrlForViewSetup()
        {
            var url = WebviewUrl.Value;
            if (webViewUrlParameterService == null || string.IsNullOrWhiteSpace(url))
            {
                return url;
            }
            var parameters = webViewUrlParameterService.GetVerboseAndColorSchemeParameters(AppendVerboseToUrl, AppendColorSchemeToUrl);
            return parameters?.Any() == true ? webViewUrlParameterService.GenerateWebViewUrlWithParameters(url, parameters) : url;
        }

        /// <summary>
        /// Whether the soft keyboard is over this screen's page, and its height in pixels, as the view reports it.
        /// </summary>
        public readonly INC<bool> IsKeyboardShown = new NC<bool>();
        public readonly INC<int> KeyboardHeight = new NC<int>();

        public virtual void UpdateKeyboardState(bool isShown, int height)
        {
            IsKeyboardShown.Value = isShown;
            KeyboardHeight.Value = height;
        }

        public virtual void OnWebviewFinishedNavigating(object sender, EventArgs e)
        {
            WebviewLoadErrored.Value = false;
        }

        public virtual void OnWebviewErrorLoading(object sender, EventArgs e)
        {
            WebViewErrorLoading();
        }

        public virtual void OnWebviewIsReady(object sender, IDictionary<string, string> initializationParameters)
        {
        }

        public virtual void OnWebviewStateChanged(object sender, WebViewState state)
        {
        }

        /// <summary>
        /// Sends the page its setup again (configs and pending deep link).
        /// </summary>
        public virtual void WebviewInitialization()
        {
            WebviewHolder?.WebviewInitialization();
        }

        /// <summary>
        /// Called when the feature flags change; the url has been brought up to date before.
        /// </summary>
        public virtual void UpdateFeatureFlags()
        {
        }

        /// <summary>
        /// The user changed the modality: the page loads again.
        /// </summary>
        public virtual Task RefreshAfterModalityChange()
        {
            RequestWebviewRefresh();
            return Task.CompletedTask;
        }

        protected void RequestWebviewRefresh()
        {
            whenRefreshWebview.OnNext(true);
        }

        /// <summary>
        /// The extra configuration this screen's page gets with its initialization.
        /// </summary>
        public virtual Task<IDictionary<string, string>> GetAdditionalConfig()
        {
            return Task.FromResult<IDictionary<string, string>>(new Dictionary<string, string>());
        }

        /// <summary>
        /// Handles a refresh the app asked for; internet lost or regained goes to InternetGainedOrLost.
        /// </summary>
        protected virtual Task HandleNeedsRefresh(IRefreshPayload payload)
        {
            switch (payload?.Cause)
            {
                case RefreshCause.LostInternet:
                case RefreshCause.GainedInternet:
                    InternetGainedOrLost(payload.Cause);
                    break;
            }
            return Task.CompletedTask;
        }

        protected virtual void InternetGainedOrLost(RefreshCause cause)
        {
            if (cause == RefreshCause.GainedInternet && WebviewLoadErrored.Value)
            {
                WebviewLoadErrored.Value = false;
                RequestWebviewRefresh();
            }
        }

        protected void RemoveNeedsRefreshSub()
        {
            needsRefreshSub?.Dispose();
            needsRefreshSub = null;
        }

        /// <summary>
        /// The behaviours only this screen offers, tried before the common ones.
        /// </summary>
        public virtual void RegisterCustomBehaviors(List<IWebViewBehaviorProvider> behaviorProviders)
        {
        }

        /// <summary>
        /// Adds this screen's own values to the parameters of each behaviour it runs.
        /// </summary>
        protected virtual void InjectCustomBehaviorParameters(IDictionary<string, string> parameters)
        {
        }

        /// <summary>
        /// Runs the named behaviour for this screen: its own providers first, then the common service.
        /// </summary>
        public async Task RunBehavior(string behaviorName, IDictionary<string, string> parameters = null)
        {
            parameters = parameters ?? new Dictionary<string, string>();
            InjectCustomBehaviorParameters(parameters);
            if (customBehaviorProviders == null)
            {
                customBehaviorProviders = new List<IWebViewBehaviorProvider>();
                RegisterCustomBehaviors(customBehaviorProviders);
            }
            var custom = customBehaviorProviders.LastOrDefault(p => p.SupportsBehavior(behaviorName));
            if (custom != null)
            {
                if (BeforeBehaviorRun(behaviorName, parameters))
                {
                    await custom.RunBehavior(behaviorName, parameters, this);
                    AfterBehaviorRun(behaviorName, parameters);
                }
                return;
            }
            if (webViewBehaviorsService == null)
            {
                Log.Error(LogTag, $"No behaviors service to run {behaviorName}");
                return;
            }
            await webViewBehaviorsService.RunBehavior(behaviorName, parameters, this);
        }

        /// <summary>
        /// The page's RunBehavior message: the behaviour named under "key"; with "respond" the page is
        /// told when it ran (or why not).
        /// </summary>
        async Task OnRunBehaviorRequested(IDictionary<string, string> parameters)
        {
            var args = new Dictionary<string, string>(parameters ?? new Dictionary<string, string>());
            args.TryGetValue(WebViewBehaviorsService.BehaviorNameKey, out var behaviorName);
            args.Remove(WebViewBehaviorsService.BehaviorNameKey);
            var respond = args.TryGetValue(WebViewBehaviorsService.RespondKey, out var respondValue)
                && bool.TryParse(respondValue, out var r) && r;
            args.Remove(WebViewBehaviorsService.RespondKey);
            var response = new Dictionary<string, string> { { WebViewBehaviorsService.BehaviorNameKey, behaviorName } };
            try
            {
                await RunBehavior(behaviorName, args);
            }
            catch (Exception ex)
            {
                Log.Error(LogTag, $"Behavior {behaviorName} failed", ex);
                response[WebViewBehaviorsService.ErrorKey] = ex.Message;
            }
            if (respond)
            {
                Bridge?.Call(WebViewBehaviorsService.WebViewMethodBehaviorRan, response);
            }
        }

        /// <summary>
        /// Runs before each behaviour; false cancels it.
        /// </summary>
        public virtual bool BeforeBehaviorRun(string behaviorName, IDictionary<string, string> parameters) => true;

        public virtual void AfterBehaviorRun(string behaviorName, IDictionary<string, string> parameters)
        {
        }

        protected Task LogEventKey(string key) => EventService.Instance.LogAsync(key);

        public void CallBridge(string name, Dictionary<string, string> parameters) => Bridge?.Call(name, parameters ?? new Dictionary<string, string>());

        public void SetIsLoading(bool isLoading) => InvokeOnMainThread(() => IsLoading.Value = isLoading);

        void IBehaviorContext.ShowLoginViewModel(object parameterValuesObject, IMvxBundle presentationBundle, bool clearStack) =>
            ShowLoginViewModel(parameterValuesObject, presentationBundle);

        public bool BaseShowViewModel<T>() where T : IMvxViewModel => ShowViewModel<T>();

        public bool BaseShowViewModel<T>(object parameterValuesObject, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null) where T : IMvxViewModel =>
            ShowViewModel<T>(parameterValuesObject, presentationBundle, requestedBy);

        public IWolfAnalytics GetAnalytics() => Mvx.TryResolve(out IWolfAnalytics analytics) ? analytics : null;

        /// <summary>
        /// The page asked to go back past its own history.
        /// </summary>
        public virtual void OnWebviewRequestNavigateBack()
        {
            DoClose();
        }

        public void CloseFullScreenModal() => ChangePresentation(new CloseFullScreenModalPresentationHint(this));

        public string GetUrl() => WebviewUrl.Value;

        /// <summary>
        /// Opens the pairing dialog for the workout's kind of machine; the task ends when a console was
        /// paired (resolvedAction, then resolvedTask) or the pairing was left (cancelledAction).
        /// </summary>
        public async Task DisplayBlePairFilterVM(IMvxMessenger messenger, Action resolvedAction = null, Action cancelledAction = null, Workout workout = null, Func<Task> resolvedTask = null)
        {
            var resolution = new TaskCompletionSource<ResolvedConsoleMessage.Resolution>();
            // held strongly: nothing else holds this wait (the messenger's default reference is weak), and it is let go in finally
            var token = messenger.Subscribe<ResolvedConsoleMessage>(m => resolution.TrySetResult(m.Status), MvxReference.Strong);
            try
            {
                var options = new BlePairFilterDialogViewModel.BlePairFilterOptions();
                if (workout != null)
                {
                    options.DesiredType = workout.Type;
                }
                InvokeOnMainThread(() => Mvx.Resolve<IDialogPresenter>().ShowDialog<BlePairFilterDialogViewModel>(null, true, options));
                if (await resolution.Task == ResolvedConsoleMessage.Resolution.Resolved)
                {
                    resolvedAction?.Invoke();
                    if (resolvedTask != null)
                    {
                        await resolvedTask();
                    }
                }
                else
                {
                    cancelledAction?.Invoke();
                }
            }
            finally
            {
                messenger.Unsubscribe<ResolvedConsoleMessage>(token);
            }
        }

        protected void OnUrlsUpdated(IDictionary<string, string> a = null)
        {
            // Reassigning only on a real change avoids reloading the web view when the flag update
            // leaves this screen's URL unchanged.
            var url = localSettings.IsWebviewVerboseMode ? $"{Url}?verbose" : Url;
            if (url != WebviewUrl.Value)
            {
                Log.Trace("WebView", $"{GetType().Name}: Reloading webview with URL: {url}");
                WebviewUrl.Value = url;
            }
            UpdateFeatureFlags();
        }

        void HandleOpenUrl(IDictionary<string, string> parameters)
        {
            // A bridge call without a "url" key throws KeyNotFoundException.
            OpenUrl?.Invoke(this, parameters["url"]);
        }

        public virtual void WebViewFinishedNavigating(IDictionary<string, string> additionalConfigs = null) { }

        public virtual void WebViewErrorLoading(IDictionary<string, string> additionalConfigs = null) { }

        public override void Dispose()
        {
            base.Dispose();
            urlsUpdateSub?.Dispose();
            urlsUpdateSub = null;
            RemoveNeedsRefreshSub();
            DetachHolder();
        }

        public virtual void WebViewStateChanged(WebViewState state, IDictionary<string, string> additionalConfigs = null) { }

        public virtual void WebViewErrorCodeResponse(HttpStatusCode statusCode, IDictionary<string, string> additionalConfigs = null)
        {
            // Any HTTP error status is handled the same as a load failure unless a subclass
            // overrides this.
            WebViewErrorLoading(additionalConfigs);
        }
    }
}
