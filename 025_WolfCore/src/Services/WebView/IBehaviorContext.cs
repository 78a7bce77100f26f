using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using Pelrenia.Core;
using Wolf.Core.Analytics;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Dialogs.Progress;
using Wolf.Core.WebView;
using Shire.Core.FitPro.Console;


namespace Wolf.Core.Services.WebView
{
    /// <summary>
    /// Gives behaviour providers view-model operations without a direct reference to the view
    /// model.
    /// </summary>
    public interface IBehaviorContext
    {
        /// <summary>
        /// Wrapper for webview control method
        /// </summary>
        void CallBridge(string name, Dictionary<string, string> parameters);

        
        /// <summary>
        /// Forwarding method to view model's BeforeBehaviorRun
        /// </summary>
        bool BeforeBehaviorRun(string name, IDictionary<string, string> parameters);

        /// <summary>
        /// Forwarding method to view model's AfterBehaviorRun
        /// </summary>
        void AfterBehaviorRun(string name, IDictionary<string, string> parameters);

        /// <summary>
        /// Simple forwarding method to view model's Dialogs
        /// </summary>
        void ShowSimpleConfirmationDialog(
            string title, string message,
            Func<CancellationToken, Task<object>> onConfirm,
            string cancelButtonText = null,
            string confirmButtonText = null,
            Action onClose = null,
            Action onCancel = null,
            bool dismissible = true,
            bool cancellable = true,
            string dialogTag = "",
            TaskCompletionSource<object> tcs = null,
            string subtitle = null,
            bool isWarning = false,
            bool showSafely = true);

        /// <summary>
        /// Short overload with no confirm callback, for information-only dialogs.
        /// </summary>
        void ShowSimpleConfirmationDialog(string title, string message, string subtitle = null, bool isWarning = false);

        /// <summary>
        /// Forwarding method to show indefinite progress spinner
        /// </summary>
        void SetIsLoading(bool isLoading);

        /// <summary>
        /// Called when the navigation to the login screen is initiated
        /// </summary>
        void ShowLoginViewModel(
            object parameterValuesObject = null,
            IMvxBundle presentationBundle = null,
            bool clearStack = true);

        /// <summary>
        /// Called when marketing view model is initiated
        /// </summary>
        void ShowMarketingViewModel(string navigatedFrom = null, string email = null);

        /// <summary>
        /// Currently, this value settles whether exitting the view by provided business logic would get blocked 
        /// by pressing the VirtualButton.Back, Keys.System and trigger OnWebviewRequestNavigateBack() 
        /// Here's a list of settings that should lead up to such architecture.
        /// 
        /// ClosingOrStartingWorkmoutIsBlockedByBackVKey
        /// EndingPlayerWithSummaryLinkIsBlockedByBackVKey
        /// PlayerForwardingSkipButtonOfferChoicesToBackendService
        /// BackgroundsSearching
        /// 
        /// By setting this to TRUE, prohibiting the experience to the mentioned scenarios.
        /// </summary>
        bool WebviewControlsBackNav { get; set; }

        /// <summary>
        /// Used when you need to close a view model.
        /// </summary>
        /// <value>The close view model.</value>
        IMvxCommand CloseViewModel { get; }

        /// <summary>
        /// Factory for web view holders.
        /// </summary>
        IWebviewHolderFactory WebviewHolderFactory { get; }

        /// <summary>
        /// Analytics source of the hosting view.
        /// </summary>
        AnalyticsSource AnalyticsSource { get; }

        /// <summary>
        /// Check this before calling back after an await, since the view may be gone.
        /// </summary>
        bool IsDisposed { get; }

        /// <summary>
        /// Reads the value set by SetIsLoading.
        /// </summary>
        bool GetIsLoading { get; }
        /// <summary>
        /// Workout a behaviour asked for; can be set by behaviours.
        /// </summary>
        Workout RequestedWorkout { get; set; }

        /// <summary>
        /// Context layer of BaseShowViewModel
        /// </summary>
        bool BaseShowViewModel<T>()
            where T : IMvxViewModel;
        /// <summary>
        /// Returns whether the navigation happened.
        /// </summary>
        bool BaseShowViewModel<T>(object parameterValuesObject, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null)
            where T : IMvxViewModel;

        /// <summary>
        /// Analytics for behaviours to log events.
        /// </summary>
        IWolfAnalytics GetAnalytics();

        /// <summary>
        /// Called when the web view handles back navigation; see WebviewControlsBackNav.
        /// </summary>
        void OnWebviewRequestNavigateBack();

        /// <summary>
        /// Closes a full-screen modal.
        /// </summary>
        void CloseFullScreenModal();

        /// <summary>
        /// Current web view URL.
        /// </summary>
        string GetUrl();

        /// <summary>
        /// Waits on the state stream with a progress dialog and gives back a success, failure or
        /// timeout result.
        /// </summary>
        Task<ProgressDialogResult> WaitForConsoleReady(string message, IObservable<StateChange> whenConsoleStateChanged);

        /// <summary>
        /// Method for displaying the Ble Pair Filtering View with the intent of passing an action on successful pairing.
        /// </summary>
        /// <param name="messenger">A messenger object for passing the message to the view.</param>
        /// <param name="resolvedAction">Action to perform on successful pairing.</param>
        /// <param name="cancelledAction">Action to perform on a cancelled pairing or exit.</param>
        /// <param name="workout">The workout to start after finishing the pairing flow</param>
        /// <param name="resolvedTask">A task to perform on successful pairing.</param>
        /// <returns></returns>
        Task DisplayBlePairFilterVM(IMvxMessenger messenger, Action resolvedAction = null, Action cancelledAction = null, Workout workout = null, Func<Task> resolvedTask = null);
    }
}
