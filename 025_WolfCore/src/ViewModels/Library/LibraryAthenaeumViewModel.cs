/*
 * Hosts a web-based workout library inside the native toolbar screen. Its start URL is a
 * feature-flagged base address plus an entry-point fragment chosen by a NavObject. Init stores
 * that target before the page loads, and once the page reports ready, later navigation and
 * favorites refreshes are sent over the JavaScript bridge. The page calls back through exposed
 * native methods to select a workout, restyle the toolbar and send tracking events. Hardware and
 * toolbar back presses funnel through one subject before acting, and the class also answers
 * data-service lookups for its current entry point under the "library" scheme.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Api;
using fenreVio.Extensions;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Newtonsoft.Json;
using Shire.Core.Services;
using Shire.Core.Util.Events;
using Shire.Core.Util.Extensions;
using Pelrenia.Core.Util;
using Wolf.Core.Analytics;
using Wolf.Core.ControlModels;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.Refreshing;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.WebView;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.PreWorkout;
using Wolf.Core.Webview;
using Wolf.Core.Interfaces;
using Wolf.Core.WebView;
using static Wolf.Core.ViewModels.Library.LibraryAthenaeumViewModel.NavObject;

namespace Wolf.Core.ViewModels.Library
{
    public class LibraryAthenaeumViewModel : MainToolbarViewModel, IRefreshableViewModel, IWebViewDataProvider
    {
        /// <summary>
        /// Used by GetWebViewUrl to cut any existing fragment off the base URL and to start the new
        /// one.
        /// </summary>
        private const char FragmentHashMarkSeparator = '#';
        private const char PathSeparator = '/';
        public override int WebviewTTL => 0;
        public override string WebviewName => "Library";
        public override string LogTag => nameof(LibraryAthenaeumViewModel);

        /// <summary>
        /// Navigation payload whose factories build the EntryPoint path later turned into the URL
        /// fragment and the bridge "entryPoint" value; any property left unset keeps its default.
        /// </summary>
        public class NavObject
        {
            public static NavObject CreatePage(string page)
            {
                return new NavObject
                {
                    EntryPoint = "/" + page
                };
            }

            public static NavObject CreateFavorites()
            {
                return new NavObject
                {
                    EntryPoint = "/favorites"
                };
            }

            public static NavObject CreateTrainer(string trainerId)
            {
                return new NavObject
                {
                    EntryPoint = "/trainer/" + trainerId
                };
            }

            /// <summary>
            /// A blank subcategory is dropped rather than leaving a trailing slash: ("yoga",
            /// "beginner") gives "/category/yoga/beginner", while ("yoga", null) gives
            /// "/category/yoga".
            /// </summary>
            public static NavObject CreateCategory(string categoryName, string subcategoryName = null)
            {
                string subcategoryItem = String.IsNullOrWhiteSpace(subcategoryName) ? "" : "/" + subcategoryName;
                return new NavObject
                {
                    EntryPoint = "/category/" + categoryName + subcategoryItem
                };
            }

            /// <summary>
            /// Each non-blank field becomes one key=value pair, joined with "&amp;" in the fixed
            /// order below, and the values are appended without escaping. For example, Category
            /// "run" with Duration "10" gives "/search?categories=run&amp;timeRanges=10"; with no
            /// fields set the result is just "/search?".
            /// </summary>
            public static NavObject CreateSearch(LibrarySearchParams searchParams)
            {
                var searchFilters = new List<string>();
                if (!String.IsNullOrWhiteSpace(searchParams.Category)) searchFilters.Add("categories=" + searchParams.Category);
                if (!String.IsNullOrWhiteSpace(searchParams.TrainerId)) searchFilters.Add("trainerIds=" + searchParams.TrainerId);
                if (!String.IsNullOrWhiteSpace(searchParams.Continent)) searchFilters.Add("continents=" + searchParams.Continent);
                if (!String.IsNullOrWhiteSpace(searchParams.TargetArea)) searchFilters.Add("targetAreas=" + searchParams.TargetArea);
                if (!String.IsNullOrWhiteSpace(searchParams.LocationType)) searchFilters.Add("locationTypes=" + searchParams.LocationType);
                if (!String.IsNullOrWhiteSpace(searchParams.RequiredEquipment))
                    searchFilters.Add("requiredEquipment=" + searchParams.RequiredEquipment);
                if (!String.IsNullOrWhiteSpace(searchParams.Duration)) searchFilters.Add("timeRanges=" + searchParams.Duration);
                if (!String.IsNullOrWhiteSpace(searchParams.Intensity)) searchFilters.Add("difficultyScores=" + searchParams.Intensity);
                if (!String.IsNullOrWhiteSpace(searchParams.Language)) searchFilters.Add("languages=" + searchParams.Language);
                if (!String.IsNullOrWhiteSpace(searchParams.Completed)) searchFilters.Add("hasCompleted=" + searchParams.Completed);
                var searchFiltersJoined = String.Join("&", searchFilters);
                return new NavObject
                {
                    EntryPoint = "/search?" + searchFiltersJoined
                };
            }

            /// <summary>
            /// The only factory that also changes the toolbar mode, which Init passes on through
            /// SetDefaultToolbarMode.
            /// </summary>
            public static NavObject CreateChallenges()
            {
                return new NavObject
                {
                    EntryPoint = "/challenges",
                    DefaultToolbarMode = ToolbarMode.Challenges
                };
            }

            public static NavObject CreateTrophyCaseWith(string page)
            {
                return new NavObject
                {
                    EntryPoint = "/trophy-case/" + page
                };
            }

            public static NavObject CreateTrophyCase()
            {
                return new NavObject
                {
                    EntryPoint = "/trophy-case",
                };
            }

            public string EntryPoint { get; set; }
            public string DeepLink { get; set; }

            /// <summary>
            /// Init falls back to Library when no NavObject is given.
            /// </summary>
            public ToolbarMode DefaultToolbarMode { get; set; } = ToolbarMode.Library;
            public string InitialModality { get; set; }

            /// <summary>
            /// Copied by Init into justCompletedWorkout and sent to the page as the
            /// JustCompletedWorkout behaviour parameter.
            /// </summary>
            public bool JustCompletedWorkout { get; set; } = false;
        }

        public class LibrarySearchParams
        {
            public string Category { get; set; }
            public string TrainerId { get; set; }
            public string Continent { get; set; }
            public string TargetArea { get; set; }
            public string LocationType { get; set; }
            public string RequiredEquipment { get; set; }
            public string Duration { get; set; }
            public string Intensity { get; set; }
            public string Language { get; set; }
            public string Completed { get; set; }
        }

        public const string NativeMethodSetToolbarTitle = "SetToolbarTitle";
        public const string NativeMethodWorkoutSelected = "WorkoutSelected";
        private const string NativeMethodTrackingEvent = "TrackingEvent";

        public const string NativeMethodArgumentWorkoutId = "workoutId";
        public const string NativeMethodArgumentProgramId = "programId";

        public const string NativeMethodArgumentTitle = "title";
        public const string NativeMethodArgumentButtonStyle = "buttonStyle";
        public const string NativeMethodArgumentSearchIsVisible = "searchIsVisible";
        public const string NativeMethodArgumentRegisterButtonVisible = "registerButtonIsVisible";
        public const string NativeMethodArgumentRegisterButtonText = "registerButtonText";
        public const string NativeMethodArgumentShowHeaderShadow = "showHeaderShadow";
        public const string NativeMethodArgumentShowFooterShadow = "showFooterShadow";

        public const string WebMethodRefreshFavorites = "RefreshFavorites";
        public const string WebMethodNavigate = "Navigate";
        public const string WebMethodBackClicked = "BackClicked";
        private const string WebMethodSearchClicked = "SearchClicked";

        public const string WebViewParamClearBackStack = "clearBackStack";
        public const string WebViewParamEntryPoint = "entryPoint";
        public const string WebViewParamIsMetric = "useMetricUnits";
        public const string WebViewParamVerbose = "verbose";
        public const string WebViewParamBaseGatewayApiUrl = "baseGatewayAPIUrl";
        public const string WebViewParamToken = "token";
        public const string WebViewParamClientSecret = "clientSecret";
        public const string WebViewParamClientId = "clientId";

        public const string ButtonStyleHamburger = "hamburger";

        /// <summary>
        /// Set once by FinalizeWebview after the first ready signal; until then, favorites
        /// refreshes, library-button navigation and re-initialisation after navigating are all
        /// skipped.
        /// </summary>
        private bool webViewIsInitialized;

        /// <summary>
        /// Path from the NavObject; it drives the start URL, the setup entryPoint parameter, the
        /// initial title and GetData. A null value means the library root.
        /// </summary>
        private string entryPoint = null;

        /// <summary>
        /// These substrings are matched with Contains anywhere in the entry point, not only at its
        /// start.
        /// </summary>
        private const string FavoritesEntryPointSubstring = "favorites";
        private const string TrainerEntryPointSubstring = "trainer";
        private const string CategoryEntryPointSubstring = "category";
        private const string SearchEntryPointSubstring = "search";
        public const string ChallengesEntryPointSubstring = "challenges";
        public const string TrophyCaseEntryPointSubstring = "trophy-case";

        public readonly INC<ToolbarItemType> ToolbarItems = new NC<ToolbarItemType>();
        public readonly INC<string> RightButtonText = new NC<string>();
        public readonly INC<bool> ShowFooterShadow = new NC<bool>(true);

        private readonly IPreferenceResolver preferenceResolver;
        protected readonly IWolfAnalytics wolfAnalytics;

        private readonly IWebViewDataService webViewDataService;

        private readonly Subject<object> _whenBackClicked = new Subject<object>();
        private bool justCompletedWorkout = false;

        public const string JustCompletedWorkoutString = "JustCompletedWorkout";

        public LibraryAthenaeumViewModel(
            ILocalSettings localSettings,
            IFenrevioApiService fenrevioApi,
            IFeatureFlagManager featureFlagManager,
            IPreferenceResolver preferenceResolver,
            IFailedUploadMonitor failedUploadMonitor,
            IWolfAnalytics wolfAnalytics,
            IWebViewDataService webViewDataService,
            IModalityChangeService modalityChangeService,
            IWebViewUrlParameterService webViewUrlParameterService,
            IUpgradeService upgradeService,
            IWebviewSettings webviewSettings,
            ICurrentConsoleService currentConsoleService) : base(localSettings, featureFlagManager, ToolbarMode.Library, fenrevioApi, failedUploadMonitor, modalityChangeService, webViewUrlParameterService, upgradeService, webviewSettings, currentConsoleService)
        {
            this.preferenceResolver = preferenceResolver;
            this.wolfAnalytics = wolfAnalytics;
            this.webViewDataService = webViewDataService;
            // Registration is undone in Dispose; it lets the data service route lookups for this
            // provider's scheme to GetData.
            webViewDataService.RegisterProvider(this);
            // Starts in hamburger style; the page can switch to a back button later through
            // OnSetToolbarTitle.
            ToolbarItems.Value = this.GetToolbarItems(ButtonStyleHamburger);
            // Debouncing for HW and Fit Pro back button
            backClickedSub = _whenBackClicked.SampleFirst(TimeSpan.FromMilliseconds(500)).Subscribe(x =>
            {
                // DoBackClicked runs only for presses that pass the 500 ms sampling, and both
                // HWBackClicked and the hamburger-as-back path feed the same subject.
                this.DoBackClicked();
            });
        }

        /// <summary>
        /// When the override flag is off, the URL is rebuilt from the feature flags and the current
        /// entryPoint, so changes made by Init take effect here.
        /// </summary>
        protected override string Url => ShouldHermesOverride
            ? HermesUrl
            : GetWebViewUrl(featureFlagManager, entryPoint);

        public override async Task OnViewShown()
        {
            await base.OnViewShown();

            if (webViewIsInitialized)
            {
                // A page already showing favorites is not told to refresh them again; every other
                // already-loaded page is.
                if (entryPoint?.Contains(FavoritesEntryPointSubstring) != true)
                {
                    Bridge.Call(WebMethodRefreshFavorites);
                }
            }
            if ( webviewSettings.ReloadLibraryData)
            {
                // The flag is cleared before reinitialising, so one request triggers exactly one
                // reload even if the view is shown again soon after.
                webviewSettings.ReloadLibraryData = false;
                fenreVio.Logger.Log.Trace(LogTag, "OnViewShown - Reloading library");
                WebviewInitialization();
            }
        }

        public override void UpdateFeatureFlags()
        {
            base.UpdateFeatureFlags();
            ViewModelHasHeaderShadow.Value = GetIsNativeModalitySelectorVisible;
        }

        public override async Task<IDictionary<string, string>> GetAdditionalConfig()
        {
            var setupParams = new Dictionary<string, string>();
            // If the environment is not an IWolfEnvironment, the client id and secret below are
            // sent as null.
            var ffEnvironment = fenrevioApi.Environment as Util.WolfEnvironments.IWolfEnvironment;
            var clientId = ffEnvironment?.LibraryClientId;
            var clientSecret = ffEnvironment?.LibraryClientSecret;
            var token = await fenrevioApi.GetToken();
            var metric = await preferenceResolver.GetIsMetric();

            setupParams[WebViewParamClientId] = clientId;
            setupParams[WebViewParamClientSecret] = clientSecret;
            setupParams[WebViewParamToken] = token;

            setupParams[WebViewParamBaseGatewayApiUrl] = fenrevioApi.Environment.BaseGatewayAPIUrl;
            setupParams[WebViewParamVerbose] = WebviewParamValues.WebviewParamValue(false);
            setupParams[WebViewParamIsMetric] = WebviewParamValues.WebviewParamValue(metric);
            // Names the page function that will receive this configuration.
            setupParams[JavascriptBridge.MethodToSetConfigs] = WebviewMethodOldInitializeWebview;

            if (entryPoint.IsNotNullOrWhiteSpace())
            {
                // The entry point is sent unescaped, so an encoded value such as "%2Ffavorites"
                // reaches the page as "/favorites".
                setupParams[WebViewParamEntryPoint] = Uri.UnescapeDataString(entryPoint);
            }

            return setupParams;
        }

        protected override void InjectCustomBehaviorParameters(IDictionary<string, string> parameters)
        {
            // Sent as lowercase "true" or "false", the way the page expects boolean parameters.
            parameters.Add(JustCompletedWorkoutString, justCompletedWorkout.ToString().ToLower());
            base.InjectCustomBehaviorParameters(parameters);
        }

        /// <summary>
        /// Must run before the URL is requested: every value is read null-safely, so a null nav
        /// means the library root, no completed workout and Library toolbar mode. OnUrlsUpdated is
        /// called last, after entryPoint is set, so the URL is rebuilt from the new values.
        /// </summary>
        public void Init(LibraryAthenaeumViewModel.NavObject nav)
        {
            this.entryPoint = nav?.EntryPoint;
            this.justCompletedWorkout = nav?.JustCompletedWorkout ?? false;
            this.InitialModality = nav?.InitialModality;
            DeepLink = nav?.DeepLink;
            SetDefaultToolbarMode(nav?.DefaultToolbarMode ?? ToolbarMode.Library);
            OnUrlsUpdated();
        }

        public void RefreshView(IDictionary<string, string> args)
        {
            // Round-trips the string dictionary through JSON so that keys named like NavObject
            // properties fill them; only EntryPoint is then used.
            var serializeObject = JsonConvert.SerializeObject(args);
            var nav = JsonConvert.DeserializeObject<NavObject>(serializeObject);
            Refresh(nav);
        }

        public void Refresh(NavObject nav)
        {
            NavigateWebView(nav?.EntryPoint);
        }

        private void NavigateWebView(string fragment = null)
        {
            // Null or empty means the library root, and the page is then asked to clear its back
            // stack; any other fragment keeps the history so back can return.
            var clearBackStack = fragment?.IsNullOrEmpty() ?? true;
            var parameters = new Dictionary<string, string>
            {
                { WebViewParamEntryPoint, fragment },
                { WebViewParamClearBackStack, WebviewParamValues.WebviewParamValue(clearBackStack) }
            };
            Bridge.Call(WebMethodNavigate, parameters);
        }

        protected ToolbarItemType GetToolbarItems(string buttonStyle)
        {
            // Any style other than "hamburger" gives a back button. For example, "back" on a
            // strength mirror with the search filter flag on yields Back, Title, Logo and Search.
            var toolbarItems = buttonStyle == ButtonStyleHamburger ? ToolbarItemType.Hamburger : ToolbarItemType.Back;
            toolbarItems |= ToolbarItemType.Title;
            if (IsStrengthMirror)
            {
                toolbarItems |= ToolbarItemType.Logo;
            }

            if (featureFlagManager.IsFeatureEnabled(FeatureFlags.UseAthenaeumWebViewFilter))
            {
                toolbarItems |= ToolbarItemType.Search;
            }

            return toolbarItems;
        }

        protected override void SetupHeaderToolbar()
        {
            //only set the title on initial view, because the webview will provide the title when it changes
            if (viewShownCount == 1)
            {
                string title;
                if (entryPoint?.Contains(FavoritesEntryPointSubstring) ?? false)
                {
                    title = AppStrings.favorites;
                }
                else if (entryPoint?.Contains(TrainerEntryPointSubstring) ?? false)
                {
                    title = AppStrings.trainer;
                }
                else if (entryPoint?.Contains(ChallengesEntryPointSubstring) ?? false)
                {
                    title = AppStrings.challenges;
                }
                else
                {
                    title = AppStrings.library;
                }

                HeaderToolbarText.Value = title;
            }
        }

        /// <summary>
        /// Each property read creates a new command instance; the hardware back press only feeds
        /// the sampling subject rather than acting directly.
        /// </summary>
        public ICommand HWBackClicked =>
            new MvxCommand(() => _whenBackClicked.OnNext(null));

        public ICommand HamburgerButtonClicked =>
            new MvxCommand(() => OnHamburgerButtonClicked());

        public ICommand SearchClicked =>
           new MvxCommand(() => DoSearchClicked());

        public ICommand RightButtonClicked =>
            new MvxCommand(OnUpgradeRequest);

        private IDisposable backClickedSub;

        public override void Dispose()
        {
            // Guards against double disposal, which would otherwise unregister and dispose twice.
            if (isDisposed)
            {
                return;
            }

            webViewDataService.UnregisterProvider(this);

            // Stops the back-press subscription so later presses no longer reach DoBackClicked.
            backClickedSub?.Dispose();
            backClickedSub = null;

            // The base lets go of the web view holder.
            base.Dispose();
        }

        protected override void OnLibraryButtonClicked()
        {
            // In challenges mode the base handles the button; otherwise the page is sent back to
            // its root with the back stack cleared, but only once it is initialised, so a press
            // before that does nothing.
            if(Mode.Value == ToolbarMode.Challenges)
            {
                base.OnLibraryButtonClicked();
                return;
            }

            if (webViewIsInitialized)
            {
                NavigateWebView();
            }
        }

        public override void BuildBridge(IJavascriptBridge bridge)
        {
            base.BuildBridge(bridge);

            // Exposed after the base has built its own methods; the page invokes each one with a
            // string dictionary of arguments.
            Bridge.Expose(NativeMethodWorkoutSelected, new Action<IDictionary<string, string>>(OnWorkoutSelected));
            Bridge.Expose(NativeMethodSetToolbarTitle, new Action<IDictionary<string, string>>(OnSetToolbarTitle));
            Bridge.Expose(NativeMethodTrackingEvent, new Action<IDictionary<string, string>>(OnTrackingEvent));
        }

        protected override void OnTimeToInteractive(IDictionary<string, string> args)
        {
            base.OnTimeToInteractive(args);

            // Timing is logged on a background task and not awaited, so the base handling and the
            // caller are not held up.
            Task.Run(async () =>
            {
                await LogLibraryLoadTime();
            });
           
        }

        private async Task LogLibraryLoadTime()
        {
            // Nothing is logged if no timed event with this name was started.
            var timedLibraryLoadEvent = await EventService.Instance.FetchEvent("Library Screen Time").ConfigureAwait(false);
            if(timedLibraryLoadEvent == null)
            {
                return;
            }
            // An existing destination is kept; "webview" is only a default.
            if (!timedLibraryLoadEvent.Properties.ContainsKey("destination"))
                timedLibraryLoadEvent.Properties["destination"] = "webview";
            await LogEventKey(timedLibraryLoadEvent.Key);
        }

        public override void OnWebviewIsReady(object sender, IDictionary<string, string> initializationParameters)
        {
            base.OnWebviewIsReady(sender, initializationParameters);
            // Only the first ready signal finalises; later ones still run the base handling.
            if (webViewIsInitialized == true)
                return;
            FinalizeWebview();
            
        }

        public void FinalizeWebview()
        {
            webViewIsInitialized = true;
            // Root loads ask the page to refresh favorites immediately; loads with an entry point
            // are left as they are.
            if(entryPoint.IsNullOrWhitespace())
            {
               Bridge.Call(WebMethodRefreshFavorites);
            }
        }

        void OnWorkoutSelected(IDictionary<string, string> args)
        {
            // A missing workout id shows the load error dialog instead of navigating; the program
            // id is optional and stays null when absent.
            if (!args.TryGetValue(NativeMethodArgumentWorkoutId, out var workoutId))
            {
                ShowLoadError();
                return;
            }

            args.TryGetValue(NativeMethodArgumentProgramId, out var programId);

            ShowViewModel<PreWorkoutViewModel>(new PreWorkoutViewModel.NavObject
            {
                WorkoutId = workoutId,
                ProgramId = programId,
                WorkoutSource = AnalyticsWorkoutSource,
                DashboardIndex = -1,
                ReferralSource = ReferralSourceTag
            });
        }

        protected WorkoutSource AnalyticsWorkoutSource => WorkoutSource.LibraryAthenaeum;
        /// <summary>
        /// Virtual so derived screens can report a different referral tag while keeping the same
        /// workout source.
        /// </summary>
        protected virtual string ReferralSourceTag => WorkoutSource.Library.ToString();

        /// <summary>
        /// Each key is handled on its own, and an absent key leaves that part of the toolbar
        /// unchanged. Button style is applied first because it rebuilds ToolbarItems from scratch,
        /// and the search and right-button toggles that follow then adjust that new value.
        /// </summary>
        void OnSetToolbarTitle(IDictionary<string, string> obj)
        {
            if (obj.TryGetValue(NativeMethodArgumentTitle, out var title))
            {
                HeaderToolbarText.Value = title;
            }

            if (obj.TryGetValue(NativeMethodArgumentButtonStyle, out var buttonStyle))
            {
                ToolbarItems.Value = this.GetToolbarItems(buttonStyle);
            }

            if (obj.TryGetValue(NativeMethodArgumentSearchIsVisible, out var searchIsVisible))
            {
                // An unparseable value leaves isVisible false, which hides the search icon.
                bool.TryParse(searchIsVisible, out var isVisible);
                this.ToolbarShowSearchIcon(isVisible);
            }
            if (obj.TryGetValue(NativeMethodArgumentRegisterButtonVisible, out var registerButtonIsVisible))
            {
                // An unparseable value hides the right button; the text is null when its key is
                // missing, which also hides it.
                bool.TryParse(registerButtonIsVisible, out var isVisible);
                obj.TryGetValue(NativeMethodArgumentRegisterButtonText, out var buttonText);

                this.ToolbarShowRightTextButton(isVisible, buttonText);
            }
            if (obj.TryGetValue(NativeMethodArgumentShowHeaderShadow, out var showHeaderShadow))
            {
                // Unlike the visibility flags, an unparseable shadow value leaves the current
                // setting untouched.
                if (bool.TryParse(showHeaderShadow, out var showHeaderShadowResult))
                {
                    ShowHeaderShadow.Value = showHeaderShadowResult;
                }
            }

            if (obj.TryGetValue(NativeMethodArgumentShowFooterShadow, out var showFooterShadow))
            {
                if (bool.TryParse(showFooterShadow, out var showFooterShadowResult))
                {
                    ShowFooterShadow.Value = showFooterShadowResult;
                }
            }
        }

        void OnTrackingEvent(IDictionary<string, string> args)
        {
            this.wolfAnalytics.WebviewEvent(args);
        }

        void OnUpgradeRequest()
        {
            // The upgrade flow is delegated to the named behaviour, with no arguments.
            webViewBehaviorsService.RunBehavior("upgrade", null, this);
        }

        void DoBackClicked()
        {
            // When the page owns back navigation it decides what back means; otherwise the native
            // screen closes.
            if (WebviewControlsBackNav)
            {
                Bridge.Call(WebMethodBackClicked);
                return;
            }

            this.DoClose();
        }

        void DoSearchClicked()
        {
            Bridge.Call(WebMethodSearchClicked);
        }

         void OnHamburgerButtonClicked()
        {
            // The same button acts as back when the page has switched it to back style, and then
            // goes through the same sampling as a hardware back press.
            if (ToolbarItems.Value.HasFlag(ToolbarItemType.Hamburger))
            {
                base.HamburgerButtonClicked.SafeExecute();
            }
            else
            {
                _whenBackClicked.OnNext(null);
            }
        }

        void ToolbarShowSearchIcon(bool searchIsVisible)
        {
            // With the filter flag off, the search icon is never added by GetToolbarItems, and
            // this method leaves the items unchanged.
            if (featureFlagManager.IsFeatureEnabled(FeatureFlags.UseAthenaeumWebViewFilter))
            {
                var newValue = ToolbarItems.Value;
                if (searchIsVisible)
                {
                    newValue |= ToolbarItemType.Search;
                }
                else
                {
                    newValue &= ~ToolbarItemType.Search;
                }

                ToolbarItems.Value = newValue;
            }
        }

        void ToolbarShowRightTextButton(bool buttonIsVisible, string buttonText)
        {
            var newValue = ToolbarItems.Value;
            // The button is shown only on built-in devices with visible set and non-blank text.
            // When hidden, the flag is removed but RightButtonText keeps its old value.
            if (IsBuiltIn && buttonIsVisible && buttonText.IsNotNullOrWhiteSpace())
            {
                newValue |= ToolbarItemType.RightText;
                RightButtonText.Value = buttonText;
            }
            else
            {
                newValue &= ~ToolbarItemType.RightText;
            }

            ToolbarItems.Value = newValue;
        }

        protected void ShowLoadError()
        {
            this.ShowSimpleConfirmationDialog(title: AppStrings.error,
                                              message: AppStrings.library_load_error,
                                              isWarning: false);
        }

        protected override async Task HandleNeedsRefresh(IRefreshPayload payload)
        {
            // Base handling runs first; the page is told to reload favorites only when the refresh
            // was caused by a favorites change.
            await base.HandleNeedsRefresh(payload);

            var cause = payload.Cause;
            if (cause == RefreshCause.Favorites)
            {
                Bridge.Call(WebMethodRefreshFavorites);
            }
        }

        public static string GetWebViewUrl(IFeatureFlagManager ffm, string entryPoint)
        {
            // Picks the base address from one of two flags; if the URL parameter service can be
            // resolved, it then appends its parameters to that base before the fragment is added.
            string baseUrl = GetWallEUrlWhenNeed(ffm, 
                    FeatureFlags.WallELibraryUrl,
                    FeatureFlags.WolfAthenaeumWebViewUrl

                );
            if(Mvx.TryResolve(out IWebViewUrlParameterService urlService))
                baseUrl = urlService.GenerateWebViewUrlWithParameters(baseUrl);

            string fragment = entryPoint;
            if (fragment.IsNotNullOrWhiteSpace())
            {
                // Anything after the first '#' and any trailing '/' are removed from the base, and
                // any leading '/' from the entry point. A base ending in "app/#/home" with entry
                // point "/favorites" becomes one ending in "app#/favorites".
                var baseUrlNoFragment = TrimFragmentSeparator(baseUrl);
                var strippedPath = TrimStartingPath(fragment);
                baseUrl = $"{baseUrlNoFragment}{FragmentHashMarkSeparator}{PathSeparator}{strippedPath}";
            }

            // A base or result that is not a well-formed absolute URI yields an empty string
            // rather than an invalid address.
            if (!Uri.IsWellFormedUriString(baseUrl, UriKind.Absolute))
            {
                return string.Empty;
            }

            return baseUrl;
        }

        private static string TrimFragmentSeparator(string baseUrl) => baseUrl?.Split(FragmentHashMarkSeparator).FirstOrDefault()?.TrimEnd(PathSeparator);

        private static string TrimStartingPath(string fragment) => fragment?.TrimStart(PathSeparator);

        public override async Task RefreshAfterModalityChange()
        {
            fenreVio.Logger.Log.Trace(LogTag, "LibraryAthenaeumVM: RefreshAfterModalityChange requesting webview reload");
            await base.RefreshAfterModalityChange();
        }

        /// <summary>
        /// The scheme the data service matches against this provider; its value is the same as
        /// SchemeString.
        /// </summary>
        public string Scheme => "library";


        public const string SchemeString = "library";
        public const string EntryPointKeyString = "entry-point";

        public Task<string> GetData(Uri uri)
        {
            // Only a URI whose host is "entry-point" is answered, and the answer is the current
            // entryPoint, which may be null; any other host throws KeyNotSupportedException.
            if (uri.Host == EntryPointKeyString)
            {
                return Task.FromResult(this.entryPoint);
            }

            throw new KeyNotSupportedException("Library didn't recognize key " + uri.OriginalString);
        }

        public string[] GetAllSupportedKeys()
        {
            // Lists the single key GetData accepts.
            return new string[] { EntryPointKeyString };
        }

        public override void OnWebviewFinishedNavigating(object sender, EventArgs e)
        {
            // Setup webview could potentially have been called more than once
            if (webViewIsInitialized)
            {
                WebviewInitialization();
            }
        }

    }
}
