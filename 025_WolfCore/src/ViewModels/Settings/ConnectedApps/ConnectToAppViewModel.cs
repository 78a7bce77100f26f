/*
 * Drives the screen that connects one external app. Init finds the app's container in the shared
 * collection and fills the title, description and logo fields. The connect command runs the
 * container's authorization service. On success it refreshes the collection, publishes a
 * ConnectedAppsCollectionUpdatedMessage, opens the permissions screen and closes this screen after
 * a short delay. On failure it logs, sends an analytics event and, for URL-based authorization
 * only, shows a dialog. One CancellationTokenSource ties a running attempt to the screen's
 * lifetime, so closing the screen cancels it.
 */
using fenreVio.Collections;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Plugins.Messenger;
using Shire.Core.ConnectedApps;
using Shire.Core.Util.Extensions;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Wolf.Core.Analytics;
using Wolf.Core.ConnectedApps;
using Wolf.Core.ConnectedApps.Services;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.UploadWorkoutLogs;

namespace Wolf.Core.ViewModels.Settings.ConnectedApps
{
    public class ConnectToAppViewModel : BaseInternetConnectionViewModel
    {
        readonly IMvxMessenger messenger;
        readonly IWolfAnalytics analytics;

        /// <summary>
        /// Set only by Init and read by DoConnectAsync and TryAuthorizeAsync, so Init must run
        /// before the connect command is used.
        /// </summary>
        IConnectedAppContainer connectedAppContainer;

        public IConnectedAppsCollection ConnectedAppsCollection { get; }

        public string Title { get; private set; }

        public string Description { get; private set; }

        public string LogoImageRef { get; private set; }

        public string LogoText { get; private set; }

        public bool HasLogoText => !string.IsNullOrWhiteSpace(LogoText);

        public ICommand ConnectButtonPressed { get; }

        public ICommand BackButtonAction { get; }

        public override string LogTag => nameof(ConnectToAppViewModel).ToUpper();

        readonly CancellationTokenSource closeCts = new CancellationTokenSource();

        readonly TimeSpan animationDelay = TimeSpan.FromSeconds(1);

        public ConnectToAppViewModel(
            ILocalSettings localSettings,
            IFailedUploadMonitor failedUploadMonitor,
            IConnectedAppsCollection connectedAppsCollection,
            IMvxMessenger messenger,
            IWolfAnalytics analytics = null)
            : base(localSettings, failedUploadMonitor)
        {
            // RegisterChangeHandlers is in finally so it runs even if an assignment above throws.
            try
            {
                ConnectedAppsCollection = connectedAppsCollection;
                this.messenger = messenger;
                this.analytics = analytics;

                ConnectButtonPressed = new MvxAsyncCommand(DoConnectAsync);
                // The back command cannot execute while IsLoading is true, that is, during a
                // connect attempt.
                BackButtonAction = new MvxCommand(() => CloseViewModel.Execute(),
                    () => !IsLoading.Value);
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        public void Init(ConnectToAppNavObject navObj)
        {
            // First throws InvalidOperationException if no container matches navObj.App; if
            // several match, the first one wins.
            connectedAppContainer = ConnectedAppsCollection.ConnectedApps.First(container => container.App == navObj.App);

            Title = string.Format(AppStrings.settings_connected_apps_connect_title, connectedAppContainer.DisplayName);
            Description = connectedAppContainer.AuthorizationDescriptionText;
            LogoImageRef = connectedAppContainer.LargeImageReference;
            LogoText = connectedAppContainer.Wordmark;
        }
        
        async Task DoConnectAsync()
        {
            try
            {
                // Set before authorization starts; the finally block below always clears it.
                IsLoading.Value = true;

                // DoClose cancels this token, and the cancellation ends in the first catch.
                // Because of ConfigureAwait(false), the code after this await is not tied to the
                // captured context.
                var success = await TryAuthorizeAsync(closeCts.Token)
                    .ConfigureAwait(false);

                if (!success)
                {
                    Log.Error(LogTag, $"{nameof(DoConnectAsync)} - Failed to authorize {connectedAppContainer.App}");
                    analytics?.ConnectedAppsFailedToAuthorize(connectedAppContainer.App).ConfigureAwait(false);
                    
                    // Only URL-based authorization shows a dialog; other service types fail with
                    // just the log entry and the analytics event.
                    if (connectedAppContainer.AuthorizationService is UrlAuthorizationService)
                    {
                        var messageTemplate = AppStrings.settings_connected_apps_app_was_not_connected_message_template;
                        var message = string.Format(messageTemplate, connectedAppContainer.DisplayName);

                        ShowSimpleConfirmationDialog(AppStrings.settings_connected_apps_app_was_not_connected, message);
                    }
                    return;
                }

                analytics?.ConnectedAppsUserInitiatedConnection(connectedAppContainer.App).ConfigureAwait(false);

                // IsDisconnectAction keeps its default here, while the menu item's permissions
                // launch sets it to true.
                var navObj = new ConnectedAppPermissionsNavObject { App = connectedAppContainer.App };

                const string logMessXx = nameof(DoConnectAsync) + " - Connected to {0}, showing {1}";
                Log.Trace(LogTag, string.Format(logMessXx, connectedAppContainer.App, nameof(ConnectedAppPermissionsViewModel)));
                
                ShowViewModel<ConnectedAppPermissionsViewModel>(navObj);

                // Animation will crash if we dispose before animation completes
                await Task.Delay(animationDelay).ConfigureAwait(false);
                // Closes this screen once the permissions screen has had time to animate in.
                DoClose();
            }
            catch (Exception exc) when (exc.RelatesTo<OperationCanceledException>())
            {
                // A cancellation during the attempt, caused by DoClose, is logged as trace rather
                // than error; RelatesTo decides which exceptions count as cancellation.
                Log.Trace(LogTag, nameof(DoConnectAsync) + " Normal Cancellation: " + exc.Message, exc);
            }
            catch (Exception e)
            {
                const string logMessXx = nameof(ConnectToAppViewModel) + ": ";
                Log.Error(LogTag, logMessXx + e.Message, e);
            }
            finally
            {
                // Runs on every path, including the early return and both catches, so the loading
                // state never stays set.
                IsLoading.Value = false;
            }
        }

        /// <summary>
        /// Returns the container's IsConnected after the attempt, not the raw AuthorizeAsync
        /// result. For example, if AuthorizeAsync returns true but IsConnected is still false after
        /// UpdateAsync, the result is false and the caller treats the attempt as a failure.
        /// </summary>
        async Task<bool> TryAuthorizeAsync(CancellationToken cancellationToken)
        {
            Log.Trace(LogTag, $"{nameof(TryAuthorizeAsync)} Connecting to service: {connectedAppContainer.App}");

            var success = await connectedAppContainer.AuthorizationService.AuthorizeAsync(cancellationToken)
                .ConfigureAwait(false);

            if (success)
            {
                Log.Trace(LogTag, $"{nameof(TryAuthorizeAsync)} Updating collection async: {connectedAppContainer.App}");

                // The collection is updated before the message is published, so listeners such as
                // the connected apps list rebuild from the new state.
                await ConnectedAppsCollection.UpdateAsync(cancellationToken)
                    .ConfigureAwait(false);

                messenger.Publish(new ConnectedAppsCollectionUpdatedMessage(this));
            }

            return connectedAppContainer.IsConnected;
        }

        /// <summary>
        /// Cancelling first stops any authorization or collection update still running for this
        /// screen.
        /// </summary>
        protected override void DoClose()
        {
            closeCts.Cancel();
            base.DoClose();
        }

        public override void Dispose()
        {
            base.Dispose();
            UnregisterChangeHandlers();
            closeCts.Dispose();
        }
    }

    /// <summary>
    /// Navigation parameter for this screen; Init uses App to find the matching container.
    /// </summary>
    public class ConnectToAppNavObject
    {
        public ConnectedApp App { get; set; }
    }
}
