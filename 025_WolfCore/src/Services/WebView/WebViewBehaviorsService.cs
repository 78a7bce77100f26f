using fenreVio.Logger;
using MvvmCross.Plugins.WebBrowser;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;
using Shire.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Extensions;
using Wolf.Core.ViewModels;

namespace Wolf.Core.Services.WebView
{
    /// <summary>
    /// Service to orchestrate running web view behaviors
    /// </summary>
    [Serializable]
    public class WebViewBehaviorsService : IWebViewBehaviorsService
    {
        /// <summary>
        /// Name of the native method pages call to request a behavior; the other constants are the
        /// message and key names the bridge exchanges with the page.
        /// </summary>
        public const string NativeMethodRunBehavior = "RunBehavior";
        public const string WebViewMethodBehaviorRan = "BehaviorRan";
        public const string WebViewMethodRunBehaviorEcho = "RunBehaviorEcho";
        public const string RespondKey = "respond";
        public const string ResponseKey = "response";
        public const string BehaviorNameKey = "key";
        public const string ErrorKey = "error";
        public const string BridgeCallKey = "bridgeCall";

        const string LogTag = nameof(WebViewBehaviorsService);

        /// <summary>
        /// Registration order matters: lookup takes the last provider that supports a name, so a
        /// later registration wins over an earlier one for the same name.
        /// </summary>
        private readonly List<IWebViewBehaviorProvider> providers = new List<IWebViewBehaviorProvider>();
        private readonly IShareWorkoutBehaviorProvider shareWorkoutBehaviorProvider;
        private readonly ILogOutService logOutService;
        private readonly ISetUnitsService setUnitsService;

        /// <summary>
        /// Holds each registered provider's behavior name and, when different, its legacy name, so
        /// both spellings resolve. It can hold duplicates after an override, which is why reads go
        /// through Distinct.
        /// </summary>
        private List<string> behaviorsCache = new List<string>();

        /// <summary>
        /// constructor
        /// </summary>
        public WebViewBehaviorsService(
            IShareWorkoutBehaviorProvider shareWorkoutBehaviorProvider,
            ILogOutService logOutService,
            ISetUnitsService setUnitsService)
        {
            this.shareWorkoutBehaviorProvider = shareWorkoutBehaviorProvider;
            this.logOutService = logOutService;
            this.setUnitsService = setUnitsService;

            // Providers are registered while constructing, so every behavior is available as soon
            // as the service exists.
            InitializeProviders();
        }


        private void InitializeProviders()
        {
            RegisterProvider(new ShowDialogBehaviorProvider());
            RegisterProvider(new CloseViewModelBehaviorProvider());
            RegisterProvider(new WebviewControlsBackNavBehaviorProvider());
            RegisterProvider(new NavigateBackBehaviorProvider());
            RegisterProvider(new ToggleNativeLoadingIndicatorBehaviorProvider());
            RegisterProvider(MvvmCross.Platform.Mvx.IocConstruct<NavigateToPathBehaviorProvider>());
            RegisterProvider(new ShowUpgradeFlowBehaviorProvider());
            RegisterProvider(new HandleWebviewErrorBehaviorProvider());
            RegisterProvider(new PaymentBehaviorProvider());
            // These three providers come from the constructor rather than from the container.
            RegisterProvider(shareWorkoutBehaviorProvider);
            RegisterProvider(MvvmCross.Platform.Mvx.IocConstruct<UpgradeService>());
            RegisterProvider(MvvmCross.Platform.Mvx.IocConstruct<StartManualWorkoutService>());
            // The "as" casts give null when the service does not implement the provider interface,
            // and RegisterProvider would then throw a NullReferenceException when it reads
            // BehaviorName.
            RegisterProvider(setUnitsService as IWebViewBehaviorProvider);
            RegisterProvider(logOutService as IWebViewBehaviorProvider);
            RegisterProvider(MvvmCross.Platform.Mvx.IocConstruct<CommonWorkoutModalClosedBehaviorProvider>());
            RegisterProvider(MvvmCross.Platform.Mvx.IocConstruct<DeleteActivityLogBehaviorProvider>());
            RegisterProvider(MvvmCross.Platform.Mvx.IocConstruct<StartWorkoutBehaviorProvider>());
            RegisterProvider(MvvmCross.Platform.Mvx.IocConstruct<JoinLiveWorkoutBehaviorProvider>());
            RegisterProvider(MvvmCross.Platform.Mvx.IocConstruct<OpenUrlBehaviorProvider>());
            RegisterProvider(MvvmCross.Platform.Mvx.IocConstruct<ScrollBehaviorProvider>());
            RegisterProvider(MvvmCross.Platform.Mvx.IocConstruct<ForceRefreshUserBehaviorProvider>());
            RegisterProvider(MvvmCross.Platform.Mvx.IocConstruct<ShowNativeWhoopsScreenBehaviorProvider>());
            RegisterProvider(MvvmCross.Platform.Mvx.IocConstruct<PreloadWorkoutBehaviorProvider>());
            RegisterProvider(MvvmCross.Platform.Mvx.IocConstruct<ProgramSelectedBehaviorProvider>());
            RegisterProvider(MvvmCross.Platform.Mvx.IocConstruct<ShowDetailsBehaviorProvider>());
        }

        /// <summary>
        /// Run an incoming web view behavior
        /// </summary>
        /// <returns>A task that can be awaited</returns>
        /// <param name="behaviorName">The behavior name</param>
        /// <param name="parameters">An optional dict of parameters</param>
        /// <param name="viewModel">The source viewmodel</param>
        public Task RunBehavior(string behaviorName, IDictionary<string, string> parameters, BaseWebViewViewModel viewModel)
        {
            // Null, empty and whitespace-only names are rejected before any lookup.
            if (string.IsNullOrWhiteSpace(behaviorName))
            {
                throw new KeyNotSupportedException("Behavior name is empty");
            }

            // A null parameter set becomes an empty dictionary, so the hooks and the provider
            // never receive null.
            if (parameters == null)
            {
                parameters = new Dictionary<string, string>();
            }

            // Only the first 100 parameters are logged, to keep the trace line bounded.
            var parameterString = parameters.Any() ? $" with parameters: {string.Join(", ", parameters.Take(100))}" : string.Empty;
            // viewModel is dereferenced here, so a null view model throws NullReferenceException
            // before any lookup.
            var message = $"Behavior run requested: {behaviorName}, by {viewModel.LogTag}{parameterString}";

            Log.Trace(LogTag, message);

            // Unknown names are logged and thrown as KeyNotSupportedException instead of being
            // ignored silently.
            if (SupportsBehavior(behaviorName))
            {
                return DoRunBehavior(behaviorName, parameters, viewModel);
            }

            Log.Error(LogTag, $"No provider found for behavior name {behaviorName}");
            throw new KeyNotSupportedException($"No provider found for behavior name {behaviorName}");
        }

        /// <summary>
        /// Actually run the behavior
        /// </summary>
        /// <returns>A task that can be awaited</returns>
        /// <param name="behaviorName">The behavior name</param>
        /// <param name="parameters">An optional dict of parameters</param>
        /// <param name="viewModel">The source viewmodel</param>
        public async Task DoRunBehavior(string behaviorName, IDictionary<string, string> parameters, BaseWebViewViewModel viewModel)
        {
            // Last rather than First picks the most recently registered matching provider, so a
            // provider added through RegisterProviderAndOverride shadows the original. This throws
            // InvalidOperationException if no provider matches, which RunBehavior prevents by
            // checking first.
            var firstProvider = providers.Last(p => p.SupportsBehavior(behaviorName));

            // BeforeBehaviorRun can veto the run; when it returns false neither the provider nor
            // AfterBehaviorRun runs.
            if (viewModel.BeforeBehaviorRun(behaviorName, parameters))
            {
                await firstProvider.RunBehavior(behaviorName, parameters, viewModel);

                // The after hook runs only once the provider's task completes. If the provider
                // throws, the after hook is skipped.
                viewModel.AfterBehaviorRun(behaviorName, parameters);
            }
        }

        /// <summary>
        /// Returns whether a given behavior name is supported
        /// </summary>
        /// <returns>A bool value indicating whether the given behavior is supported</returns>
        /// <param name="name">The behavior name</param>
        public bool SupportsBehavior(string name) => GetAllBehaviors().Contains(name);

        /// <summary>
        /// Register a provider for a behavior
        /// </summary>
        /// <param name="provider">The provider</param>
        public void RegisterProvider(IWebViewBehaviorProvider provider)
        {
            // Only the new provider's main BehaviorName is checked against names already
            // registered, including legacy names; its legacy name is not checked.
            var allBehaviors = GetAllBehaviors();
            if (allBehaviors.Any(x => provider.BehaviorName == x))
            {
                throw new ArgumentException("Attempted to register a provider, that contains behaviors that were already registered");
            }

            // Adding the same instance twice only logs a warning. Since its name is already in the
            // cache, the duplicate check above throws first in that case.
            if (!providers.Contains(provider))
            {
                providers.Add(provider);
                behaviorsCache.Add(provider.BehaviorName);
                
                // we have to check that the provider hasn't already been added to behaviorsCache, because the previous call will add the provider.BehaviorName to behaviorsCache
                if(provider.BehaviorName != provider.LegacyBehaviorName)
                {
                    // The legacy name is cached too, so pages using the old name still find this
                    // provider.
                    behaviorsCache.Add(provider.LegacyBehaviorName);
                }
            }
            else
            {
                Log.Warn(LogTag, $"Warning: Attempted to register a provider, but the instance is already registered. The provider's scheme is '{provider.GetType()}'.");
            }
        }

        /// <summary>
        /// DANGER: THIS FUNCTION SHOULD ONLY BE USED TO TEMPORARILY OVERRIDE EXISTING BEHAVIOUR PROVIDERS IN THE CASE OF A/B TESTING / MIGRATION / TESTING
        /// Ensure to unregister as soon as is appropriate!
        /// Register a provider for a behavior and skip check on whether the behaviors already exist
        /// </summary>
        /// <param name="provider">The provider</param>
        public void RegisterProviderAndOverride(IWebViewBehaviorProvider provider)
        {
            // The duplicate-name check is skipped, so two providers can serve one name; the newest
            // one wins in DoRunBehavior.
            if (!providers.Contains(provider))
            {
                providers.Add(provider);
                behaviorsCache.Add(provider.BehaviorName);

                // we have to check that the provider hasn't already been added to behaviorsCache, because the previous call will add the provider.BehaviorName to behaviorsCache
                if (provider.BehaviorName != provider.LegacyBehaviorName)
                {
                    behaviorsCache.Add(provider.LegacyBehaviorName);
                }
            }
            else
            {
                Log.Warn(LogTag, $"Warning: Attempted to register a provider, but the instance is already registered. The provider's scheme is '{provider.GetType()}'.");
            }
        }

        /// <summary>
        /// Unregister a provider for a behavior
        /// </summary>
        /// <param name="provider">The provider</param>
        public void UnregisterProvider(IWebViewBehaviorProvider provider)
        {
            // List.Remove deletes only the first matching entry, so if an overriding provider
            // shares a name, one cached copy of that name remains and the overridden provider
            // still serves it.
            providers.Remove(provider);
            behaviorsCache.Remove(provider.BehaviorName);
            
            if(provider.BehaviorName != provider.LegacyBehaviorName)
            {
                behaviorsCache.Remove(provider.LegacyBehaviorName);
            }
        }

        /// <summary>
        /// Gets a collection of all the registered behaviors through their providers
        /// </summary>
        /// <returns>The collection of behaviors</returns>
        public IEnumerable<string> GetAllBehaviors()
        {
            // Distinct hides the duplicate names that overrides leave in the cache.
            return behaviorsCache.Distinct();
        }
    }
}
