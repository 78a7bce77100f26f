/*
 * Builds the list of connected-app menu items and keeps it current. Init reads the signed-in user
 * and shows a first list in which every item is disabled. For users who are not free, it then
 * waits for the shared collection to update and rebuilds the list with items enabled. Later
 * ConnectedAppsCollectionUpdatedMessage notifications arrive on the main thread; they rebuild the
 * list at once if the screen is visible, or set a flag that OnViewShown uses. Each rebuild filters
 * apps by feature flag, platform and Apple Health device checks, and disposes the items it
 * replaced. The upgrade command leads to a plan screen or a marketing page.
 */
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Plugins.Messenger;
using Plugin.DeviceInfo;
using Shire.Core.ConnectedApps;
using Shire.Core.Util.Extensions;
using Shire.Core.Util.Hardware;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using Wolf.Core.ConnectedApps;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.ViewModels.Settings.ConnectedApps.Items;

namespace Wolf.Core.ViewModels.Settings.ConnectedApps
{
    public class ConnectedAppsListViewModel : BaseInternetConnectionViewModel
    {
        readonly IFenrevioApiService apiService;
        readonly IConnectedAppsCollection connectedAppsCollection;
        readonly IHardwareInfo hardwareInfo;
        /// <summary>
        /// Set when an update message arrives while the screen is hidden; OnViewShown uses it and
        /// clears it.
        /// </summary>
        bool shouldUpdateOnViewShown;

        public readonly IMvxCommand AppMenuItemSelected;
        public readonly IMvxCommand UpgradeUserClicked;

        public override string LogTag => GetType().Name;

        public readonly INC<User> CurrentUser = new NC<User>();
        public readonly INC<bool> IsLoaded = new NC<bool>();

        /// <summary>
        /// True only for a trial subscription whose user has IsSecondary false, so a secondary
        /// trial user does not count as free. It reads CurrentUser.Value directly, so it relies on
        /// Init having set the user.
        /// </summary>
        public bool IsFreeUser => CurrentUser.Value.SubscriptionType == User.SubscriptionTypes.Trial
                                  && CurrentUser?.Value?.IsSecondary == false;

        public string FreeUserInfoText => AppStrings.settings_connected_apps_free_user_info_text;

        public string FreeUserTitleInfoText => AppStrings.settings_connected_apps_free_user_title_info_text;

        public string FreeUserUpgradeButtonText => AppStrings.settings_connected_apps_free_user_upgrade_button_text;

        public readonly MvxObservableCollection<ConnectedAppsMenuItemModel> ConnectedAppsItemList = new MvxObservableCollection<ConnectedAppsMenuItemModel>();


        readonly CompositeDisposable disposables = new CompositeDisposable();
        readonly CancellationTokenSource closeCts = new CancellationTokenSource();
        /// <summary>
        /// Stays true until the first collection update in Init succeeds, so items built before
        /// then are created disabled.
        /// </summary>
        bool shouldDisableList = true;


        public ConnectedAppsListViewModel(
            ILocalSettings localSettings,
            IFenrevioApiService apiService,
            IFailedUploadMonitor failedUploadMonitor,
            IConnectedAppsCollection connectedAppsCollection,
            IHardwareInfo hardwareInfo,
            IMvxMessenger messenger)
            : base(localSettings, failedUploadMonitor)
        {
            try
            {
                this.apiService = apiService;
                this.connectedAppsCollection = connectedAppsCollection;
                this.hardwareInfo = hardwareInfo;

                // The subscription token goes into disposables, and Dispose ends the subscription
                // through it.
                messenger.SubscribeOnMainThread<ConnectedAppsCollectionUpdatedMessage>(OnCollectionUpdatedMessageReceived)
                         .DisposeWith(disposables);

                // Free users cannot execute this command. Disabled items have no
                // ConnectedAppTapped, so the null-conditional call does nothing for them.
                AppMenuItemSelected = new MvxCommand<ConnectedAppsMenuItemModel>(item => { item?.ConnectedAppTapped?.Execute(null); }, _ => !IsFreeUser);

                UpgradeUserClicked = new MvxCommand(DoUpgradeUser);
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        public async Task Init()
        {
            try
            {
                CurrentUser.Value = apiService.CurrentlyAuthenticatedUser;
                // Shows the list at once with disabled items, before any statuses load.
                RefreshItemList();

                // Free users stop here: no status update runs and the list stays disabled.
                if (IsFreeUser)
                {
                    return;
                }

                var loadStatusesTask = connectedAppsCollection.UpdateAsync(closeCts.Token);

                // Waits at most one second before deciding on the spinner. An update done in 300
                // ms never shows it; one taking 3 s shows it from 1 s until done.
                // ConfigureAwait(true) resumes on the captured context, where IsLoading and the
                // list are changed.
                await Task.WhenAny(Task.Delay(1000), loadStatusesTask)
                          .ConfigureAwait(true);

                if (loadStatusesTask.IsCompleted == false)
                    IsLoading.Value = true;

                Log.Trace(LogTag, "Init - Updating list async.");

                // Any failure of the update surfaces here, including cancellation from DoClose,
                // and skips the enabling steps below.
                await loadStatusesTask.ConfigureAwait(true);

                // Reached only after a successful update, so items are enabled only once statuses
                // are loaded.
                shouldDisableList = false;
                RefreshItemList();
            }
            catch (Exception exc) when (exc.RelatesTo<OperationCanceledException>())
            {
                Log.Trace(LogTag, "Init User cancelled connectedAppsCollection");
            }
            catch (Exception exc)
            {
                Log.Error(LogTag, exc.Message);
            }
            finally
            {
                // Clears the spinner on every path, including the free-user return.
                IsLoading.Value = false;
            }
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            
            if (shouldUpdateOnViewShown)
            {
                Log.Trace(LogTag, "OnViewShown - Refreshing connected apps list.");
                RefreshItemList();
                shouldUpdateOnViewShown = false;
            }
        }

        void OnCollectionUpdatedMessageReceived(ConnectedAppsCollectionUpdatedMessage message)
        {
            // While the screen is hidden, the rebuild is deferred: OnViewShown rebuilds once
            // however many messages arrived.
            if (IsVisible)
            {
                Log.Trace(LogTag, "OnCollectionUpdatedMessageReceived - Refreshing connected apps list.");
                RefreshItemList();
            }
            else
            {
                shouldUpdateOnViewShown = true;
            }
        }

        /// <summary>
        /// The new list is fully built before the swap. Old items are disposed only after they have
        /// left the bound collection, so the view never shows a disposed item.
        /// </summary>
        void RefreshItemList()
        {
            var newItems = CreateItems().ToList();
            var oldItems = ConnectedAppsItemList.ToList();

            ConnectedAppsItemList.ReplaceWith(newItems);

            foreach (var oldItem in oldItems)
            {
                oldItem.Dispose();
            }
        }

        /// <summary>
        /// Lazy iterator, forced by ToList in RefreshItemList. Each yielded item takes the values
        /// of IsFreeUser and shouldDisableList at rebuild time.
        /// </summary>
        IEnumerable<ConnectedAppsMenuItemModel> CreateItems()
        {
            foreach (var connectedAppContainer in connectedAppsCollection.ConnectedApps)
            {
                // An app whose flag has no value counts as disabled because the default is false.
                bool isAppEnabled = featureFlagManager.IsFeatureEnabled(connectedAppContainer.FeatureFlag, defaultValue: false);

                if (isAppEnabled == false)
                {
                    Log.Trace(LogTag, $"{nameof(CreateItems)} - {connectedAppContainer.App} is not enabled.");
                    continue;
                }

                // Keeps the app only if it supports the platform the device reports; on a device
                // that is neither Android nor iOS, no app is kept.
                bool isAppEnabledOnPlatform = hardwareInfo.IsAndroid && connectedAppContainer.IsAndroidActivity
                                              || hardwareInfo.IsIos && connectedAppContainer.IsIosActivity;

                if (isAppEnabledOnPlatform == false)
                {
                    Log.Trace(LogTag, $"{nameof(CreateItems)} - {connectedAppContainer.App} is not enabled on platform. IsAndroid: {hardwareInfo.IsAndroid}");
                    continue;
                }

                if (connectedAppContainer.App == ConnectedApp.AppleHealth && !ShouldAddAppleHealthItem(connectedAppContainer))
                {
                    continue;
                }

                yield return new ConnectedAppsMenuItemModel(connectedAppContainer, isEnabled: IsFreeUser == false && shouldDisableList == false);
            }
        }

        /// <summary>
        /// A tablet keeps the Apple Health item only if it is already connected, and even then the
        /// item must still pass the version check below.
        /// </summary>
        bool ShouldAddAppleHealthItem(IConnectedAppContainer connectedApp)
        {
            if (IsTablet && !connectedApp.IsConnected)
            {
                Log.Trace(LogTag, $"{nameof(CreateItems)} - iPadOS doesnt support it, not enabling App.");
                return false;
            }

            var osVersion = hardwareInfo.OperatingSystemVersion;

            try
            {
                // System.Version needs at least a major and a minor part. "11.4" is below 12.0 and
                // is dropped, "12.1.2" passes, and a bare "12" throws and is dropped by the catch.
                if (new Version(osVersion) < new Version("12.0"))
                {
                    Log.Trace(LogTag, $"{nameof(CreateItems)} - iOS version is less than 12, not enabling AppleHealth.");
                    return false;
                }
            }
            catch (Exception e)
            {
                Log.Trace("Settings", $"Failed to convert operating system version string to Version. Exception: {e.GetBaseException()}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Virtual, so subclasses can replace the upgrade action; the default goes through
        /// ShowPaymentViewModel.
        /// </summary>
        protected virtual void DoUpgradeUser()
        {
            ShowPaymentViewModel();
        }

        /// <summary>
        /// The membership offer, as the toolbar's premium gate shows it: the plan screen on a
        /// built-in console, the marketing page elsewhere.
        /// </summary>
        void ShowPaymentViewModel()
        {
            if (localSettings.IsBuiltIn)
            {
                ShowViewModel<MembershipPlan.MembershipPlanViewModel>();
            }
            else
            {
                ShowMarketingPage();
            }
        }

        /// <summary>
        /// Cancels the collection update that Init may still be awaiting, then closes.
        /// </summary>
        protected override void DoClose()
        {
            closeCts.Cancel();
            base.DoClose();
        }

        /// <summary>
        /// The current items are disposed before the messenger subscription held in disposables,
        /// followed by base disposal and handler removal.
        /// </summary>
        public override void Dispose()
        {
            foreach (var item in ConnectedAppsItemList)
            {
                item.Dispose();
            }

            disposables.Dispose();

            base.Dispose();
            UnregisterChangeHandlers();
        }
    }
}
