/*
 * Shows the permissions of one connected app as toggleable items and, when opened to disconnect,
 * deauthorizes that app instead. Init finds the app's container in the shared collection, mirrors
 * the container's updating flag into IsLoading and builds one item per permission pair. The action
 * command either just closes or, for a disconnect, deauthorizes at once for non-URL services or
 * confirms first and then runs DisconnectAsync. On close, DoClose disposes the subscription and,
 * unless the app was deauthorized, writes the toggled values to the container and the permissions
 * service, restoring the old values if the service call throws. The disconnect and close paths
 * read the container Init sets, so Init has to run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Shire.Core.ConnectedApps;
using fenreVio.Logger;
using fenreVio.Mathematics;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using Wolf.Core.ConnectedApps;
using Wolf.Core.ConnectedApps.Services;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.PreWorkout;
using Wolf.Core.ViewModels.Settings.ConnectedApps.Items;

namespace Wolf.Core.ViewModels.Settings.ConnectedApps
{
    /// <summary>
    /// Navigation payload that names the app to show and says whether the screen was opened to
    /// disconnect it rather than to edit its permissions.
    /// </summary>
    public class ConnectedAppPermissionsNavObject
    {
        public ConnectedApp App { get; set; }

        public bool IsDisconnectAction { get; set; }
    }

    public class ConnectedAppPermissionsViewModel : BaseInternetConnectionViewModel
    {
        private readonly IConnectedAppsCollection connectedAppsCollection;
        private readonly IMvxMessenger messenger;

        /// <summary>
        /// Set in Init to the collection entry whose App matches the navigation object; it stays
        /// null when no entry matches, because First then throws and Init's catch swallows the
        /// error.
        /// </summary>
        private IConnectedAppContainer connectedAppContainer;
        /// <summary>
        /// Copied from the navigation object; it switches the button text and makes the action
        /// command disconnect rather than just close.
        /// </summary>
        private bool isDisconnectAction;
        /// <summary>
        /// True only while DisconnectAsync runs, so the back button is ignored during the
        /// deauthorize call.
        /// </summary>
        private bool isDisconnecting;
        /// <summary>
        /// Set after a successful DeauthorizeAsync on either path; DoClose then skips writing
        /// permission changes back.
        /// </summary>
        private bool isDeauthorized;

        /// <summary>
        /// Subscription to the container's updating flag, kept so that DoClose can dispose it.
        /// </summary>
        private IDisposable whenIsUpdatingPermissionsChangedSub;

        /// <summary>
        /// Filled by Init with one item per entry of the container's Permissions;
        /// UpdatePermissionsAsync reads their IsEnabled values back when the screen closes.
        /// </summary>
        public readonly MvxObservableCollection<ConnectedAppPermissionItemModel>
            ConnectedAppPermissionsItems = new MvxObservableCollection<ConnectedAppPermissionItemModel>();

        public ConnectedAppPermissionsViewModel(
            ILocalSettings localSettings,
            IFailedUploadMonitor failedUploadMonitor,

            IConnectedAppsCollection connectedAppsCollection,
            IMvxMessenger messenger
        ) : base(localSettings, failedUploadMonitor)
        {
            this.connectedAppsCollection = connectedAppsCollection;
            this.messenger = messenger;

            ExecuteAction = new MvxAsyncCommand(DoExecuteActionAsync);
            BackButtonAction = new MvxCommand(DoBackButtonNavigationAction);
        }

        public ICommand ExecuteAction { get; }
        public ICommand BackButtonAction { get; }

        public override string LogTag => GetType().Name;

        /// <summary>
        /// Editing permissions shows Done; for a disconnect, Apple Health gets the open-settings
        /// text and every other app gets the disconnect text.
        /// </summary>
        public string ActionButtonText
        {
            get
            {
                if (!isDisconnectAction)
                    return AppStrings.settings_connected_apps_done_button;
                return connectedAppContainer.App == ConnectedApp.AppleHealth
                    ? AppStrings.settings_connected_apps_open_settings_button
                    : AppStrings.settings_connected_apps_disconnect_button;
            }
        }

        public bool IsAppleHealth => connectedAppContainer.App == ConnectedApp.AppleHealth;

        public string ImageRef => connectedAppContainer?.LargeImageReference;

        public string DescriptionText => connectedAppContainer?.PermissionDescriptionText;
        public bool HasDescriptionText => !string.IsNullOrEmpty(DescriptionText);

        public void Init(ConnectedAppPermissionsNavObject navObject)
        {
            try
            {
                isDisconnectAction = navObject.IsDisconnectAction;
                
                // First throws when no container matches, which lands in the catch below and
                // leaves the screen with no container and no items.
                connectedAppContainer = connectedAppsCollection.ConnectedApps
                    .First(container => container.App == navObject.App);

                // Seeds IsLoading with the current flag, so an update that is still running shows
                // as loading; later changes arrive through the subscription.
                IsLoading.Value = connectedAppContainer.IsUpdatingPermissions;
                whenIsUpdatingPermissionsChangedSub = connectedAppContainer.WhenIsUpdatingPermissionsChanged.Subscribe(isUpdatingPermissions =>
                {
                    IsLoading.Value = isUpdatingPermissions;
                });
                
                foreach (var permissionPair in connectedAppContainer.Permissions)
                {
                    var item = new ConnectedAppPermissionItemModel(connectedAppContainer.DisplayName,
                        permissionPair.Key,
                        permissionPair.Value,
                        connectedAppContainer.App);
                    ConnectedAppPermissionsItems.Add(item);
                }
            }
            catch (Exception e)
            { 
                Log.Error(LogTag, "Init Error: " + e.Message, e);
            }
        }
        
        /// <summary>
        /// EventHandler for hardware back button pressed or other back navigation clicked
        /// </summary>
        private void DoBackButtonNavigationAction()
        {
            // Blocks leaving while DisconnectAsync is in flight; its finally block clears the
            // flag.
            if (isDisconnecting)
                return;
            
            CloseViewModel.Execute();
        }

        /// <summary>
        /// Outside disconnect mode this only closes, which still saves toggled permissions through
        /// DoClose. A service that is not a UrlAuthorizationService is deauthorized at once, with
        /// no dialog, no loading state and no close; URL services need confirmation first.
        /// </summary>
        private async Task DoExecuteActionAsync()
        {
            if (!isDisconnectAction)
            {
                CloseViewModel.Execute();
                return;
            }

            if (!(connectedAppContainer.AuthorizationService is UrlAuthorizationService))
            {
                Log.Trace(LogTag, "DisconnectAsync Disconnecting non URL service");
                await connectedAppContainer.AuthorizationService.DeauthorizeAsync(CancellationToken.None)
                    .ConfigureAwait(false);
                isDeauthorized = true;
                return;
            }
            
            // The dialog answers the confirm's task, or null when it is closed without confirming.
            var didUserConfirm = await this.ShowSimpleConfirmationDialogAsync(
                title: string.Format(AppStrings.settings_connected_apps_disconnect_title, 
                    connectedAppContainer.DisplayName),
                message: AppStrings.settings_connected_apps_disconnect_subtitle,
                onConfirm: (Action)null,
                cancelButtonText: AppStrings.cancel.ToUpper(),
                confirmButtonText: AppStrings.settings_remove).ConfigureAwait(false) != null;

            if (!didUserConfirm)
            {
                Log.Trace(LogTag, "DisconnectAsync User cancelled disconnect");
                return;
            }

            await DisconnectAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Disconnects optimistically: it marks the container disconnected and broadcasts the
        /// collection change before deauthorizing. On failure it shows a toast, sets IsConnected
        /// back to true and broadcasts again; the finally block clears the loading and
        /// disconnecting flags on both outcomes.
        /// </summary>
        private async Task DisconnectAsync()
        {
            try
            {
                IsLoading.Value = true;
                isDisconnecting = true;

                connectedAppContainer.IsConnected = false;
                Log.Trace(LogTag, $"DisconnectAsync Disconnecting {connectedAppContainer.App}");
                messenger.Publish(new ConnectedAppsCollectionUpdatedMessage(this));
                await connectedAppContainer.AuthorizationService.DeauthorizeAsync(CancellationToken.None)
                    .ConfigureAwait(false);
                
                isDeauthorized = true;

                // Closing here also runs DoClose, which skips permission changes once the app is deauthorized.
                CloseViewModel.Execute();
            }
            catch (Exception ex)
            {
                var toastMessage = string.Format(AppStrings.settings_connected_apps_failed_to_disconnect_message_template, connectedAppContainer.DisplayName);
                this.ShowError(toastMessage);
                Log.Error(LogTag, "DisconnectAsync Error: " + ex.Message, ex);
                connectedAppContainer.IsConnected = true;
                messenger.Publish(new ConnectedAppsCollectionUpdatedMessage(this));
            }
            finally
            {
                IsLoading.Value = false;
                isDisconnecting = false;
            }
        }

        protected override void DoClose()
        {
            // The subscription is disposed before the update starts, so this view model no longer
            // feeds IsLoading from the container.
            whenIsUpdatingPermissionsChangedSub?.Dispose();
            
            // The returned task is not awaited, so the close goes ahead while the update runs; the
            // container's IsUpdatingPermissions flag reflects its progress.
            if (!isDeauthorized)
                UpdatePermissionsAsync();

            base.DoClose();
        }

        private async Task UpdatePermissionsAsync()
        {
            // Snapshot taken before the container is overwritten, so the catch can restore it.
            var oldPermissions = new Dictionary<ConnectedAppPermission, bool>(connectedAppContainer.Permissions);
            // The items were built from the keys of a dictionary, so each Permission appears once
            // and ToDictionary meets no duplicate key.
            var newPermissions = ConnectedAppPermissionsItems.ToDictionary(
                item => item.Permission,
                item => item.IsEnabled.Value);
                
            // SequenceEqual compares key/value pairs in enumeration order; an exact match means
            // there is nothing to send.
            if (oldPermissions.SequenceEqual(newPermissions))
            {
                return;
            }

            try
            {
                connectedAppContainer.IsUpdatingPermissions = true;
                Log.Trace(LogTag, $"UpdatePermissionsAsync - Changing permissions to new values");

                // The container takes the new values before the service call and gets the snapshot
                // back in the catch if the call throws.
                foreach (var newPermission in newPermissions)
                {
                    connectedAppContainer.Permissions[newPermission.Key] = newPermission.Value;
                }
                
                await connectedAppContainer.PermissionsService
                    .UpdatePermissionsAsync(newPermissions)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                var failedToUpdatePermissionsToast = string.Format(AppStrings.settings_connected_apps_failed_to_update_permission_message_template, connectedAppContainer.DisplayName);
                this.ShowError(failedToUpdatePermissionsToast);
                Log.Error(LogTag, "Reverting changes of permissions, something went wrong", ex);

                foreach (var oldPermission in oldPermissions)
                {
                    connectedAppContainer.Permissions[oldPermission.Key] = oldPermission.Value;
                }
            }
            finally
            {
                // Cleared on success and on failure alike, so a screen that subscribes later does
                // not stay in the loading state.
                connectedAppContainer.IsUpdatingPermissions = false;
            }
        }
    }
}
