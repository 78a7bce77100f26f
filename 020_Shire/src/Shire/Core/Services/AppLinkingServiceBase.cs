using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using fenreVio.Logger;
using MvvmCross.Platform;
using MvvmCross.Plugins.WebBrowser;
using Shire.Core.ShireMvx;

namespace Shire.Core.Services
{
    public sealed class AppLinkingConstants
    {
        public const string CoachScheme = "ifitcoach";
        public const string CardioScheme = "ifitcardio";
        public const string SleepScheme = "ifitsleep";
        public const string EldaviaScheme = "ifitaltra";
        public const string FusionScheme = "ifitfusion";
        public const string AppLinkHost = "applink";
        public const string CoachString = "Coach App";
        public const string CardioString = "Cardio App";
        public const string SleepString = "Sleep App";
        public const string EldaviaString = "Eldavia IQ App";
        public const string FusionString = "Fusion CST App";
    }

    /// <summary>
    /// Base class for StoreLinkingService and SocialLinkingService, which are
    /// responsible for handling incoming applink URLs from external sources
    /// and opening applink-compatible URLs to external sources, respectively.
    /// 
    /// This abstract base class holds methods and members that are common to both.
    /// </summary>
    public abstract class AppLinkingServiceBase : IAppLinking
    {
        private const string Tag = "AppLinking";
        private string AppScheme;
        private Func<string, bool> AppStateValidationHandler;
        private Func<Uri, bool> ViewModelNavigationHandler;

        private bool externalRequestIsPending;
        private readonly TaskCompletionSource<bool> applicationReadyForLink = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>The link from outside the app that is waiting to be opened (null when none).</summary>
        public string ExternalUriString { get; set; }

        /// <summary>
        /// Initializes the service with information necessary to perform AppLinkUrl navigation
        /// and routing. Called by LaunchingForegroundService after app intro is finished.
        /// </summary>
        /// <param name="OurAppScheme">URL scheme for this app, such as "ifitcoach".</param>
        /// <param name="AppWillAllowViewModelNavigation">Function which evaluates the state of
        /// the app and validates that it is safe to navigate to a new part of the app.</param>
        /// <param name="ShowViewModelForUri">Function which navigates to a new ViewModel
        /// based on an http://applink/ URL</param>
        public void Init(string OurAppScheme, Func<string, bool> AppWillAllowViewModelNavigation, Func<Uri, bool> ShowViewModelForUri)
        {
            AppScheme = OurAppScheme;
            AppStateValidationHandler = AppWillAllowViewModelNavigation;
            ViewModelNavigationHandler = ShowViewModelForUri;
            applicationReadyForLink.TrySetResult(true);
        }

        /// <summary>
        /// Completes once Init has given the service its navigation handlers (the app's intro is finished), so a link
        /// can be handled from then on.
        /// </summary>
        public Task WaitForApplicationReadyForLink() => applicationReadyForLink.Task;

        /// <summary>
        /// This method is called as a catch-all when the service receives
        /// any URL.
        /// 
        /// Passes the URL along to the service's ViewModelNavigationHandler
        /// (as defined when Init was called).
        /// </summary>
        /// <returns><c>true</c>, if external link request was handled, <c>false</c> otherwise.</returns>
        /// <param name="appLinkUrl">The URL that this link service has received.</param>
        public virtual bool HandleExternalLinkRequest(string appLinkUrl)
        {
            // new Uri throws on a malformed string, and callers other than OpenLinkUrl do not
            // check it first.
            var uri = new Uri(appLinkUrl);
            if (TryHandleDeepLink(uri, appLinkUrl, out var handled))
                return handled;
            return ViewModelNavigationHandler(uri);
        }

        private readonly List<(Regex Pattern, Func<Dictionary<string, string>, Type, string, bool> Handler)> deepLinkHandlers =
            new List<(Regex, Func<Dictionary<string, string>, Type, string, bool>)>();

        public void RegisterDeepLinkHandler(string pattern, Func<Dictionary<string, string>, Type, string, bool> handler)
        {
            lock (deepLinkHandlers)
                deepLinkHandlers.Add((new Regex(pattern), handler));
        }

        /// <summary>
        /// The first handler whose pattern matches the link's path (e.g. "/library" of https://host/library?page=x)
        /// gets the pattern's named groups and the query's key=value pairs as arguments; false when none matches.
        /// </summary>
        private bool TryHandleDeepLink(Uri uri, string link, out bool handled)
        {
            handled = false;
            (Regex Pattern, Func<Dictionary<string, string>, Type, string, bool> Handler)[] handlers;
            lock (deepLinkHandlers)
                handlers = deepLinkHandlers.ToArray();
            foreach (var (pattern, handler) in handlers)
            {
                var match = pattern.Match(uri.AbsolutePath);
                if (!match.Success)
                    continue;

                var args = new Dictionary<string, string>();
                foreach (var pair in uri.Query.TrimStart('?').Split('&').Select(o => o.Split('=')).Where(o => o.Length == 2))
                    args[Uri.UnescapeDataString(pair[0])] = Uri.UnescapeDataString(pair[1]);
                foreach (var name in pattern.GetGroupNames().Where(n => !int.TryParse(n, out _)))
                    args[name] = match.Groups[name].Value;

                var currentViewModel = Mvx.TryResolve(out IDialogPresenter presenter) ? presenter.CurrentMainViewModel?.GetType() : null;
                handled = handler(args, currentViewModel, link);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Branch's identity service is set up: links waiting for it are processed.
        /// </summary>
        public void MarkBranchInitialized() => ProcessPendingLinkRequests();

        /// <summary>
        /// This method is called within link coordinator services that want to send the user to a new
        /// screen. This method will determine whether to handle the URL within this app or open some external URL,
        /// and open the URL while restricting navigation from ViewModels that should not be Interrupted.
        /// </summary>
        /// <returns><c>true</c>, if the link url was opened, <c>false</c> otherwise.</returns>
        /// <param name="destUrlString">Destination URL.</param>
        /// <param name="fallbackUrlString">Fallback URL to open,
        /// if the destination URL should not be opened.</param>
        public virtual bool OpenLinkUrl(string destUrlString, string fallbackUrlString = null)
        {
            // The app state is checked before the URL is parsed, so a refused navigation returns
            // false even for a malformed URL.
            if (!AppStateValidationHandler(destUrlString))
                return false;

            Uri destUrl = null;
            try
            {
                destUrl = new Uri(destUrlString);
            }
            catch (Exception)
            {
                Log.Error(Tag, "Invalid URL passed to AppLinkingServiceBase.OpenLinkUrl()");
                return false;
            }

            // This is a prefix test on the app scheme, so any scheme the app scheme starts with is
            // treated as internal. With "ifitcoach", both "ifitcoach" and "fenrevio" match.
            if (AppScheme.StartsWith(destUrl.Scheme.ToLowerInvariant()))
            {
                return HandleExternalLinkRequest(destUrlString);
            }
            var useFallback = ShouldOpenFallback(destUrlString);
            // If the fallback is wanted but none was given, nothing is opened and false is
            // returned.
            if (useFallback && string.IsNullOrEmpty(fallbackUrlString))
            {
                return false;
            }
            
            // else navigate to external urls
            Mvx.Resolve<IMvxWebBrowserTask>().ShowWebPage(useFallback ? fallbackUrlString : destUrlString);

            return true;
        }

        /// <summary>
        /// Determines whether the service should open the destination URL
        /// or attempt to open the fallback url instead.
        /// </summary>
        /// <returns><c>true</c>, if the fallback URL should open, <c>false</c> otherwise.</returns>
        /// <param name="destUrl">Destination URL.</param>
        protected abstract bool ShouldOpenFallback(string destUrl);

        public void ProcessPendingLinkRequests()
        {
        }
    }
}
