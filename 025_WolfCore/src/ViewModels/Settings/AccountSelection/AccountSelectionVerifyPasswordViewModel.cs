/*
 * Drives an account-picker screen that lists the signed-in account's linked users and pending
 * invitations, lets one user be picked, and checks that user's password before switching to it.
 * Users and invitations are fetched together, then either rebuilt into ItemCollection from scratch
 * or patched one item at a time, with a trailing send-invite item filling the list up to five
 * entries. Picking a user collapses the list to that user and moves from the select-account state
 * to the enter-password state. Going back restores the first state and reloads. Reloads come from
 * Init, secondary-user operation results, the screen saver hiding, and going back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services.Login;
using Shire.Core.ShireMvx;
using Pelrenia.Core.Util;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Wolf.Core.ArbitraryData;
using Wolf.Core.Controls.AccountSelection;
using Wolf.Core.Services;
using Wolf.Core.Services.LockScreen;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Source.ViewModels.Dialogs;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.LaunchScreen;
using Wolf.Core.ViewModels.NavigationDrawer;
using Wolf.Core.ViewModels.Prelogin.Login;
using Wolf.Core.ViewModels.Settings.LockPinSettings;
using Wolf.Core.ViewModels.Settings.ManageAccounts;
using Wolf.Core.Resources;

namespace Wolf.Core.ViewModels.Settings.AccountSelection
{
    public class AccountSelectionVerifyPasswordViewModel : UserAccountViewModel
    {
        /// <summary>
        /// Period of the interval started by StartEnableRefreshUsersInterval; its first tick stops
        /// the interval again.
        /// </summary>
        private const int DefaultUpdateIntervalSeconds = 60;
        /// <summary>
        /// Used by every SequenceEqual and Except below, so users and invites are matched by this
        /// comparer's notion of equality rather than by reference.
        /// </summary>
        private readonly UserEqualityComparer userEqualityComparer = new UserEqualityComparer();
        private readonly IFenrevioLoginService fenrevioLogin;
        private readonly ISecondaryUsersService secondaryUsersService;
        private readonly IScreenSaverHandler screenSaverHandler;
        private readonly ILockScreenHandler lockScreenHandler;
        /// <summary>
        /// Renewed on each OnViewShown and released when the view is hidden or disposed, so at most
        /// one screen-saver handler is attached at a time.
        /// </summary>
        private IDisposable screenSaverVisibleChangedSubscription;

        /// <summary>
        /// Set by RefreshUsers through StartEnableRefreshUsersInterval and cleared on the first
        /// tick, on view hide and on Dispose.
        /// </summary>
        protected IDisposable EnableRefreshUsersIntervalSubscription { get; private set; }

        public override string LogTag => nameof(AccountSelectionVerifyPasswordViewModel);

        /// <summary>
        /// Holds user items, then pending-invite items, then at most one send-invite item. The code
        /// below relies on this order when it picks insertion points and counts free slots against
        /// the limit of five.
        /// </summary>
        public MvxObservableCollection<BaseViewModel> ItemCollection { get; } = new MvxObservableCollection<BaseViewModel>();
        public readonly INC<string> TitleString = new NC<string>();
        public readonly INC<string> InputPassword = new NC<string>();
        public readonly INC<bool> IsCollectionLoaded = new NC<bool>();
        /// <summary>
        /// Null while in the select-account state. InputPasswordState sets it when an item is
        /// tapped, and InitialState clears it again.
        /// </summary>
        public readonly INC<User> SelectedUser = new NC<User>();
        public ICommand SubmitPasswordCommand { get; }
        public ICommand ForgotPasswordCommand { get; }
        public ICommand GoBackCommand { get; }

        /// <summary>
        /// True only after a user has been tapped. BackPressedTask uses this to decide between
        /// leaving the screen and returning to the list.
        /// </summary>
        [DependsOn(nameof(SelectedUser))]
        public bool IsUserSelected => SelectedUser.Value != null;

        /// <summary>
        /// A password made only of whitespace keeps submit disabled, as does an empty one.
        /// </summary>
        [DependsOn(nameof(InputPassword))]
        public bool IsSubmitPasswordEnabled => !string.IsNullOrWhiteSpace(InputPassword.Value);

        /// <summary>
        /// Of the injected services, only screenSaverHandler is checked here; a null one throws
        /// ArgumentNullException. The others are stored as given.
        /// </summary>
        public AccountSelectionVerifyPasswordViewModel(
            ILocalSettings localSettings,
            IFenrevioApiService api,
            IDialogPresenter dialogPresenter,
            IFailedUploadMonitor failedUploadMonitor,
            ISecondaryUsersService secondaryUsersService,
            IScreenSaverHandler screenSaverHandler,
            ILockScreenHandler lockScreenHandler,
            IFenrevioLoginService fenrevioLogin)
            : base(localSettings, api, dialogPresenter, failedUploadMonitor)
        {
            this.secondaryUsersService = secondaryUsersService;
            this.screenSaverHandler = screenSaverHandler ?? throw new ArgumentNullException(nameof(screenSaverHandler));
            this.lockScreenHandler = lockScreenHandler;
            this.fenrevioLogin = fenrevioLogin;

            // Submit, back and forgot-password are bound to the async and sync handlers in the
            // Command Actions and Button States regions.
            SubmitPasswordCommand = new MvxAsyncCommand(DoValidatePasswordAsync);
            ForgotPasswordCommand = new MvxCommand(DoForgotPassword);
            GoBackCommand = new MvxAsyncCommand(BackPressedTask);

            // Starts in the select-account state with an empty password and no selection.
            InitialState();
        }

        /// <summary>
        /// Fetches users and invitations on the thread pool and always rebuilds the whole
        /// collection (isInit true), since nothing is shown yet.
        /// </summary>
        public async Task Init()
        {
            try
            {
                await Task.Run(() => LoadUsersAndInvitations(true)).ConfigureAwait(false);

                // If the view model was disposed while the fetch ran, this throws
                // TaskCanceledException, which the catch below turns into an empty list and a
                // warning.
                CheckDisposedWhileLoading();
            }
            catch (TaskCanceledException e)
            {
                ItemCollection.Clear();
                Log.Warn(LogTag, "Loading cancelled", e);
            }
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();

            // The secondary-operation subscription is created only once and survives hide/show
            // cycles; only Dispose releases it.
            secondaryServiceSubscription = secondaryServiceSubscription ?? secondaryUsersService.SecondaryOpStatus.SubscribeAsync(HandleSecondaryServiceResult);

            // Any earlier screen-saver subscription is released first, so repeated shows do not
            // stack handlers.
            screenSaverVisibleChangedSubscription?.Dispose();
            screenSaverVisibleChangedSubscription = screenSaverHandler.WhenIsScreenSaverVisibleChanged.SubscribeWithErrorLogging(OnScreenSaverVisibleChanged);
        }

        /// <summary>
        /// Releases all three subscriptions: secondary-operation results, the refresh interval and
        /// the screen-saver watcher.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            secondaryServiceSubscription?.Dispose();
            secondaryServiceSubscription = null;
            StopEnableRefreshUsersInterval();
            DisposeScreenSaverVisibleChangedSubscription();
        }

        /// <summary>
        /// Hiding stops the interval and the screen-saver watcher but keeps the secondary-operation
        /// subscription, so results can still arrive while hidden.
        /// </summary>
        protected override void OnViewHidden()
        {
            base.OnViewHidden();

            StopEnableRefreshUsersInterval();
            DisposeScreenSaverVisibleChangedSubscription();
        }

        /// <summary>
        /// After the base handling, the list is refreshed incrementally (isInit false), so a single
        /// change is patched in place instead of rebuilding everything.
        /// </summary>
        protected override async Task HandleSecondaryServiceResult(SecondaryOperationResult result)
        {
            await base.HandleSecondaryServiceResult(result);

            await LoadUsersAndInvitations();
        }

        #region Users

        /// <summary>
        /// Disposes any running interval before starting a new one, so only one timer exists. Its
        /// first tick calls OnEnableRefreshIntervalElapsed, which stops it.
        /// </summary>
        private void StartEnableRefreshUsersInterval()
        {
            EnableRefreshUsersIntervalSubscription?.Dispose();
            EnableRefreshUsersIntervalSubscription = Observable
                .Interval(TimeSpan.FromSeconds(DefaultUpdateIntervalSeconds))
                .SubscribeWithErrorLogging(OnEnableRefreshIntervalElapsed);
        }

        private void StopEnableRefreshUsersInterval()
        {
            EnableRefreshUsersIntervalSubscription?.Dispose();
            EnableRefreshUsersIntervalSubscription = null;
        }

        /// <summary>
        /// Both requests are started before either is awaited, so they run at the same time.
        /// Reading Result afterwards cannot block because WhenAll has already completed.
        /// </summary>
        private async Task<(List<User> updatedUsers, List<User> pendingInvites)> GetUsersAndInvitations()
        {
            Task<IList<User>> userListResultTask = secondaryUsersService.GetAllLinkedUsers(api.CurrentlyAuthenticatedUser.Id);
            Task<IList<User>> pendingInvitesTask = secondaryUsersService.GetPendingInvitations(api.CurrentlyAuthenticatedUserId);
            await Task.WhenAll(userListResultTask, pendingInvitesTask).ConfigureAwait(false);

            var updatedUsers = userListResultTask.Result.ToList();
            var pendingInvites = pendingInvitesTask.Result.ToList();
            return (updatedUsers, pendingInvites);
        }

        private void CheckDisposedWhileLoading()
        {
            if (isDisposed)
            {
                throw new TaskCanceledException("ViewModel disposed while still doing Init()");
            }
        }

        /// <summary>
        /// Does nothing without Wi-Fi beyond the lost-connection dialog shown by IsDeviceConnected.
        /// Passed as the send-invite item's action.
        /// </summary>
        private void InviteUser()
        {
            if (!IsDeviceConnected())
            {
                return;
            }

            ShowDialogViewModel<AddAccountViewModel>();
        }

        /// <summary>
        /// Only the transition to hidden triggers an incremental reload; the new visibility is
        /// logged in both cases.
        /// </summary>
        private async void OnScreenSaverVisibleChanged(bool isScreenSaverVisible)
        {
            if (!isScreenSaverVisible)
            {
                await LoadUsersAndInvitations().ConfigureAwait(false);
            }

            Log.Debug(LogTag, $"{nameof(OnScreenSaverVisibleChanged)}: {isScreenSaverVisible}");
        }

        private void DisposeScreenSaverVisibleChangedSubscription()
        {
            screenSaverVisibleChangedSubscription?.Dispose();
            screenSaverVisibleChangedSubscription = null;
        }

        #endregion

        #region Account Item Collection

        /// <summary>
        /// isInit forces a full rebuild. Otherwise UpdateItemCollection decides whether a rebuild
        /// or a single in-place edit is enough.
        /// </summary>
        private async Task LoadUsersAndInvitations(bool isInit = false)
        {
            var (updatedUsers, updatedInvites) = await GetUsersAndInvitations();
            if (isInit)
            {
                ReloadFullCollection(updatedUsers, updatedInvites);
                return;
            }

            UpdateItemCollection(updatedUsers, updatedInvites);
        }

        /// <summary>
        /// Reads the users and invites now on screen back from the item models and compares them in
        /// order with the fresh lists.
        /// </summary>
        private void UpdateItemCollection(List<User> updatedUsers, List<User> updatedInvites)
        {
            var currentUsers = ItemCollection
                .OfType<AccountSelectionUserPasswordItemModel>()
                .Select(itemModel => itemModel.User)
                .ToList();
            var currentInvites = ItemCollection
                .OfType<AccountSelectionPendingInviteItemModel>()
                .Select(itemModel => itemModel.User)
                .ToList();
            // If both lists match in order and content, the collection is left untouched, which
            // avoids needless UI churn.
            if (currentUsers.SequenceEqual(updatedUsers, userEqualityComparer) &&
                currentInvites.SequenceEqual(updatedInvites, userEqualityComparer))
            {
                return;
            }

            var (usersToAdd, usersToRemove) = GetUsersToAddAndRemove(currentUsers, updatedUsers);
            var (invitesToAdd, invitesToRemove) = GetInvitesToAddAndRemove(currentInvites, updatedInvites);
            // Two or more differences in total lead to a full rebuild; exactly one is applied in
            // place by the matching branch below. If only the order changed, the count is zero, no
            // branch runs and the collection stays as it is.
            int changeCount = invitesToAdd.Count + usersToAdd.Count + usersToRemove.Count + invitesToRemove.Count;
            if (changeCount > 1)
            {
                ReloadFullCollection(updatedUsers, updatedInvites);
            }
            else if (usersToAdd.Count > 0)
            {
                // A new user can take the send-invite item's place when the list is already full
                // (see TryReplaceSendInviteItemViewModelWhileAddingNewItem).
                var itemModel = ProduceUserItemModel(usersToAdd[0]);
                if (TryReplaceSendInviteItemViewModelWhileAddingNewItem(itemModel))
                {
                    return;
                }

                var lastUserAccount = ItemCollection.OfType<AccountSelectionUserPasswordItemModel>().LastOrDefault();
                // Secondary users go right after the last user item; any other user, or a
                // secondary user when no user item exists, goes to the top. Example: items [A, B,
                // invite, send] and a new secondary user give IndexOf(B) + 1 = 2.
                var itemIndex = itemModel.User.IsSecondary && lastUserAccount != null ? ItemCollection.IndexOf(lastUserAccount) + 1 : 0;
                ItemCollection.Insert(itemIndex, itemModel);
                UpdatePendingInvitesLeft();
            }
            else if (invitesToAdd.Count > 0)
            {
                var itemModel = ProducePendingInviteItemModel(invitesToAdd[0]);
                if (TryReplaceSendInviteItemViewModelWhileAddingNewItem(itemModel))
                {
                    return;
                }

                var lastInvitationAccount = ItemCollection.OfType<AccountSelectionPendingInviteItemModel>().LastOrDefault();
                // With no invite item yet, the index is Count - 2, so the insert below lands at
                // Count - 1, just before the trailing item. Example: [A, B, send] has Count 3, so
                // the invite is inserted at 2.
                var itemIndex = lastInvitationAccount == null ? ItemCollection.Count - 2 : ItemCollection.IndexOf(lastInvitationAccount);
                ItemCollection.Insert(itemIndex + 1, itemModel);
                UpdatePendingInvitesLeft();
            }
            else if (usersToRemove.Count > 0)
            {
                var userToRemove = usersToRemove[0];
                // Matched by Id rather than by the comparer. If no item matches, nothing is
                // removed but the send-invite count is still refreshed.
                var userItemModel = ItemCollection.OfType<AccountSelectionUserPasswordItemModel>().FirstOrDefault(model => model.User.Id == userToRemove.Id);
                if (userItemModel != null)
                {
                    // A true result means the item was already replaced or the whole list rebuilt,
                    // so no removal is done here.
                    if (TryReplaceLastItemOrReloadCollectionWhileRemovingItem(userItemModel, updatedUsers, updatedInvites))
                    {
                        return;
                    }

                    ItemCollection.Remove(userItemModel);
                }

                UpdatePendingInvitesLeft();
            }
            else if (invitesToRemove.Count > 0)
            {
                var inviteToRemove = invitesToRemove[0];
                // Null-conditional access lets invite items whose User is null be matched when the
                // invite to remove is also null.
                var inviteItemModel = ItemCollection.OfType<AccountSelectionPendingInviteItemModel>().FirstOrDefault(model => model.User?.Id == inviteToRemove?.Id);
                if (inviteItemModel != null)
                {
                    if (TryReplaceLastItemOrReloadCollectionWhileRemovingItem(inviteItemModel, updatedUsers, updatedInvites))
                    {
                        return;
                    }

                    ItemCollection.Remove(inviteItemModel);
                }

                UpdatePendingInvitesLeft();
            }
        }

        /// <summary>
        /// Builds users, then invites, then a send-invite item when fewer than five accounts are
        /// listed, carrying the number of free slots. Example: 3 users and 1 invite give 4 items,
        /// so a send-invite item with 1 slot is appended.
        /// </summary>
        private void ReloadFullCollection(List<User> updatedUsers, List<User> invites)
        {
            var itemCollection = new List<BaseViewModel>();
            var userAccounts = updatedUsers.Select(ProduceUserItemModel);
            itemCollection.AddRange(userAccounts);

            var invitedAccounts = invites.Select(ProducePendingInviteItemModel);
            itemCollection.AddRange(invitedAccounts);

            if (itemCollection.Count < 5)
            {
                int remainingSlots = 5 - itemCollection.Count;
                itemCollection.Add(ProduceSendInviteItemModel(remainingSlots));
            }

            // Set only on the first rebuild and never reset here, so later reloads do not fire a
            // change notification.
            if (!IsCollectionLoaded.Value)
            {
                IsCollectionLoaded.Value = true;
            }

            // Swaps the whole contents in one call rather than clearing and adding item by item.
            ItemCollection.ReplaceWith(itemCollection);
        }

        /// <summary>
        /// Set differences by the comparer: present in the new list but not on screen means add; on
        /// screen but gone from the new list means remove.
        /// </summary>
        private (List<User> usersToAdd, List<User> usersToRemove) GetUsersToAddAndRemove(List<User> currentUsers, List<User> updatedUsers)
        {
            var usersToAdd = updatedUsers.Except(currentUsers, userEqualityComparer).ToList();
            var usersToRemove = currentUsers.Except(updatedUsers, userEqualityComparer).ToList();
            return (usersToAdd, usersToRemove);
        }

        /// <summary>
        /// Null invites cannot be matched by the comparer, so they are compared by count. Example:
        /// 1 null on screen and 3 in the update give invitesLeft 2, so two nulls are added; with
        /// the counts reversed, two nulls are removed.
        /// </summary>
        private (List<User> invitesToAdd, List<User> invitesToRemove) GetInvitesToAddAndRemove(List<User> currentInvites, List<User> updatedInvites)
        {
            var removedNulls = currentInvites.Where(u => u == null).ToList();
            var nonNullCurrentInvites = currentInvites.Where(u => u != null).ToList();
            var removedUpdatedNulls = updatedInvites.Where(u => u == null).ToList();
            var nonNullUpdatedInvites = updatedInvites.Where(u => u != null).ToList();
            var invitesToAdd = nonNullUpdatedInvites.Except(nonNullCurrentInvites, userEqualityComparer).ToList();
            int invitesLeft = removedUpdatedNulls.Count - removedNulls.Count;
            List<User> remainingInvitesToAdd = invitesLeft > 0 ? removedUpdatedNulls.Skip(removedNulls.Count).ToList() : new List<User>();
            invitesToAdd.AddRange(remainingInvitesToAdd);

            var invitesToRemove = nonNullCurrentInvites.Except(nonNullUpdatedInvites, userEqualityComparer).ToList();
            invitesLeft = removedNulls.Count - removedUpdatedNulls.Count;
            List<User> remainingInvitesToRemove = invitesLeft > 0 ? removedNulls.Skip(removedUpdatedNulls.Count).ToList() : new List<User>();
            invitesToRemove.AddRange(remainingInvitesToRemove);

            return (invitesToAdd, invitesToRemove);
        }

        /// <summary>
        /// InputPasswordState is passed as the item's callback, so tapping a user item switches the
        /// screen to password entry for that user.
        /// </summary>
        private AccountSelectionUserPasswordItemModel ProduceUserItemModel(User user)
        {
            return new AccountSelectionUserPasswordItemModel(localSettings, api, user, InputPasswordState);
        }

        private AccountSelectionPendingInviteItemModel ProducePendingInviteItemModel(User invitedUser)
        {
            return new AccountSelectionPendingInviteItemModel(localSettings, invitedUser);
        }

        private AccountSelectionSendInviteItemModel ProduceSendInviteItemModel(int invitesLeft)
        {
            // The flag is true only for a primary account on the free subscription type and is
            // handed to the send-invite item.
            bool isPrimaryNotPremium = !api.CurrentlyAuthenticatedUser.IsSecondary &&
                                       api.CurrentlyAuthenticatedUser.SubscriptionType == User.SubscriptionTypes.Free;
            return new AccountSelectionSendInviteItemModel(localSettings,
                invitesLeft,
                isPrimaryNotPremium,
                InviteUser);
        }

        /// <summary>
        /// Count includes the send-invite item itself, hence the + 1. Example: 3 accounts plus the
        /// send item give Count 4, and 5 - 4 + 1 = 2 slots left.
        /// </summary>
        private void UpdatePendingInvitesLeft()
        {
            var currentSendInviteItemModel = ItemCollection
                .OfType<AccountSelectionSendInviteItemModel>()
                .FirstOrDefault();
            currentSendInviteItemModel?.UpdateInvitesLeft(5 - ItemCollection.Count + 1);
        }

        /// <summary>
        /// Applies only when the list already holds five entries. The new item takes the
        /// send-invite item's slot, so the list stays at five. Returns false if the list is shorter
        /// or has no send-invite item, and the caller then inserts normally.
        /// </summary>
        private bool TryReplaceSendInviteItemViewModelWhileAddingNewItem(BaseViewModel itemToAdd)
        {
            if (ItemCollection.Count < 5)
            {
                return false;
            }

            var sendInviteItemModel = ItemCollection
                .OfType<AccountSelectionSendInviteItemModel>()
                .FirstOrDefault();
            return sendInviteItemModel != null && TryReplaceItem(sendInviteItemModel, itemToAdd);
        }

        /// <summary>
        /// Applies only to a full list with no send-invite item. Removing the last entry turns that
        /// slot into a send-invite item with 1 slot. Removing any other entry rebuilds the list.
        /// Returns false when the caller should just remove the item.
        /// </summary>
        private bool TryReplaceLastItemOrReloadCollectionWhileRemovingItem(BaseViewModel itemToRemove, List<User> updatedUsers, List<User> updatedInvites)
        {
            if (ItemCollection.Count < 5)
            {
                return false;
            }

            var sendInviteItemModel = ItemCollection
                .OfType<AccountSelectionSendInviteItemModel>()
                .FirstOrDefault();
            if (sendInviteItemModel != null)
            {
                return false;
            }

            if (ItemCollection.IndexOf(itemToRemove) != ItemCollection.Count - 1)
            {
                ReloadFullCollection(updatedUsers, updatedInvites);
                return true;
            }

            sendInviteItemModel = ProduceSendInviteItemModel(1);
            return TryReplaceItem(itemToRemove, sendInviteItemModel);
        }

        /// <summary>
        /// Replaces in place at the same index; returns false if the original item is no longer in
        /// the collection.
        /// </summary>
        private bool TryReplaceItem(BaseViewModel originalItem, BaseViewModel newItem)
        {
            int index = ItemCollection.IndexOf(originalItem);
            if (index < 0)
            {
                return false;
            }

            ItemCollection[index] = newItem;
            return true;
        }

        #endregion

        #region Interval Handling

        /// <summary>
        /// Rebuilds the list fully, then starts the interval. Called when going back from password
        /// entry.
        /// </summary>
        private async Task RefreshUsers()
        {
            await LoadUsersAndInvitations(true).ConfigureAwait(false);
            StartEnableRefreshUsersInterval();
        }

        /// <summary>
        /// Stops the interval on its first tick, so it runs once per RefreshUsers call.
        /// </summary>
        private void OnEnableRefreshIntervalElapsed(long arg)
        {
            StopEnableRefreshUsersInterval();
        }

        #endregion

        #region Command Actions

        private void DoForgotPassword()
        {
            if (!IsDeviceConnected())
            {
                return;
            }

            ShowDialogViewModel<ForgotPasswordDialogViewModel>();
        }

        /// <summary>
        /// Needs Wi-Fi and a selected user; otherwise it returns without signing in.
        /// </summary>
        private async Task DoValidatePasswordAsync()
        {
            if (!IsDeviceConnected())
            {
                return;
            }

            if (SelectedUser?.Value == null)
            {
                return;
            }

            // Computed before signing in: true when the selected user differs from the user
            // currently logged in. The null check above means it has a value here.
            bool? needSwitchUser = !SelectedUser?.Value?.Equals(LoggedInUser.Value);
            var loginResult = await DoSignIn(SelectedUser.Value, InputPassword.Value);
            switch (loginResult)
            {
                case LoginResult.Success:
                    // Need to unlock lock screen before switching users
                    await lockScreenHandler.UnlockScreen().ConfigureAwait(false);

                    // An account switch is done only for a different user. For the same user the
                    // flow goes straight to navigation.
                    if (needSwitchUser.Value)
                    {
                        ClearDialogs();
                        // Dialogs and cached web views are cleared before switching, so nothing
                        // from the previous account stays on screen.
                        webviewHolderFactory.WebviewHolderStore.FlushAll();
                        try
                        {
                            await api.SwitchUser(SelectedUser.Value.Id);
                            // the account's PT settings (SmartAdjust, ActivePulse), read for the user before, synced as the logins do
                            if (personalTrainingSettings != null)
                                await personalTrainingSettings.RefreshUserSettings();
                            // Cookies are cleared only after the switch and the optional settings
                            // refresh have succeeded.
                            ClearCookies();
                        }
                        catch (Exception e)
                        {
                            // When the switch throws, the error is logged, the forgot-password
                            // flow opens, and navigation below is skipped.
                            Log.Error(LogTag, "Switching user failed", e);
                            ForgotPasswordCommand.Execute(null);
                            return;
                        }
                    }

                    // Navigation happens on every successful sign-in whose account switch did not
                    // fail, including the case where the selected user was already logged in. The
                    // lock pin screen opens automatically afterwards.
                    NavigateToDashboardViewModel();
                    ShowViewModel<SettingsViewModel>();
                    ShowViewModel<LockPinSettingsViewModel>(new LockPinSettingsArbitraryData { AutomaticShowLockPin = true });
                    break;
                default:
                    string dialogMessage;
                    // Each failure result is mapped to its own message; timeouts and any other
                    // result fall into the generic login-error text.
                    switch (loginResult)
                    {
                        case LoginResult.WrongCredentials:
                            dialogMessage = AppStrings.input_password_dialog_enter_valid_password;
                            break;
                        case LoginResult.InvalidToken:
                            dialogMessage = AppStrings.authentication_invalid_token;
                            break;
                        case LoginResult.NoInternetConnection:
                            dialogMessage = AppStrings.wifi_not_found;
                            break;
                        default:
                            dialogMessage = AppStrings.error_logging_in;
                            break;
                    }

                    this.ShowSimpleConfirmationDialog(AppStrings.error, dialogMessage, AppStrings.okay_title.ToUpper());
                    // The password is cleared after any failed attempt, which also disables submit
                    // through IsSubmitPasswordEnabled.
                    InputPassword.Value = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Result defaults to OtherError and is changed by the connectivity check or the
        /// authentication outcome.
        /// </summary>
        private async Task<LoginResult> DoSignIn(User toUser, string password)
        {
            var loginResult = LoginResult.OtherError;

            var obs = new Shire.Core.Util.NonGenericSubject();
            // The progress dialog is shown on the main thread only when both a dispatcher and a
            // dialog presenter can be resolved.
            if(Mvx.TryResolve<MvvmCross.Platform.Core.IMvxMainThreadDispatcher>(out var dispatcher)
            && Mvx.TryResolve<IDialogPresenter>(out _))
            {
                dispatcher.RequestMainThreadAction(() => ShowProgressDialog(null, obs.ReactiveSubject).ConfigureAwait(false));
            }

            // Connectivity is refreshed before it is read, so a stale connected state does not
            // trigger a network attempt.
            wifiService?.RefreshConnectivityState();
            if(connectivity?.IsConnected != true)
            {
                loginResult = LoginResult.NoInternetConnection;
            }
            else
            {
                try
                {
                    // The call is bounded by the login screen's timeout. A timeout becomes
                    // AuthenticationTimedOut, and any other exception becomes OtherError.
                    loginResult = await fenrevioLogin.Authenticate(toUser.Username, password).TimeoutAfter(LoginFenrevioViewModel.LoginTimeout).ConfigureAwait(false);
                }
                catch (TimeoutException e)
                {
                    Log.Error("Api", "Authentication Timed Out", e);
                    loginResult = LoginResult.AuthenticationTimedOut;
                }
                catch (Exception ex)
                {
                    Log.Error("Api", "General Exception Occured", ex);
                    loginResult = LoginResult.OtherError;
                }
            }

            // Signals the subject handed to the progress dialog; it runs on every path, including
            // the no-connection one.
            obs.OnNext();

            return loginResult;
        }

        #endregion

        #region Button States

        /// <summary>
        /// The select-account state: select-account title, empty password, no selection.
        /// </summary>
        private void InitialState()
        {
            TitleString.Value = AppStrings.account_selection_verify_password_select_account;
            InputPassword.Value = string.Empty;
            SelectedUser.Value = null;
        }

        /// <summary>
        /// Callback of each user item. Without Wi-Fi only the lost-connection dialog appears.
        /// Otherwise the list shrinks to the tapped user, and the title and selection switch to
        /// password entry.
        /// </summary>
        private void InputPasswordState(User user)
        {
            if (!IsDeviceConnected())
            {
                return;
            }

            var selectedUsers = new List<User>
            {
                user
            };

            ItemCollection.Clear();
            ItemCollection.ReplaceWith(selectedUsers.Select(ProduceUserItemModel));
            TitleString.Value = AppStrings.account_selection_verify_password_enter_password;
            InputPassword.Value = string.Empty;
            SelectedUser.Value = user;
        }

        /// <summary>
        /// With nothing selected, the screen closes and, after a 200 ms pause, opens either the
        /// launch screen with its navigation stack cleared or the lock screen, depending on where
        /// the lock screen was reached from. With a user selected, back returns to the full list
        /// instead.
        /// </summary>
        private async Task BackPressedTask()
        {
            if (!IsUserSelected)
            {
                DoClose();
                await Task.Delay(200);
                if (lockScreenHandler?.NavigateFrom == typeof(LaunchScreenViewModel))
                {
                    ShowViewModel<LaunchScreenViewModel>(presentationBundle: ShireViewParams.ClearStackToRequested());
                }
                else
                {
                    lockScreenHandler?.NavigateToLockScreen();
                }
            }
            else
            {
                InitialState();
                await RefreshUsers().ConfigureAwait(false);
            }
        }

        #endregion

        #region Misc

        /// <summary>
        /// Shows the lost-Wi-Fi dialog and returns false when NoWifi is set; callers return at once
        /// in that case.
        /// </summary>
        private bool IsDeviceConnected()
        {
            if (NoWifi)
            {
                this.ShowSimpleConfirmationDialog(AppStrings.default_lost_wifi_title, AppStrings.default_lost_wifi_message, AppStrings.okay_title);
                return false;
            }

            return true;
        }

        #endregion
    }
}
