/*
 * Keeps a list of account items for the signed-in user: linked users, then pending invitations,
 * then a send-invite slot when there are fewer than five entries, which shows how many invites
 * remain. Init builds the list once from both server lists. Later reloads come from
 * secondary-service results, the screen saver being hidden, or the manual refresh command; each
 * compares the fetched lists with the items on screen. A single change is applied in place and
 * more than one change rebuilds the whole collection. OnViewShown subscribes to the service and
 * screen-saver streams, while OnViewHidden stops the refresh cooldown and drops the screen-saver
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Shire.Core.PropertyDependency.Attributes;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.Util;
using Shire.Core.ShireMvx;
using Pelrenia.Core.Util;
using Wolf.Core.Controls.AccountSelection;
using Wolf.Core.Services;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.ViewModels.NavigationDrawer;
using Wolf.Core.ViewModels.Settings.ManageAccounts;

namespace Wolf.Core.ViewModels.Settings.AccountSelection
{
    public class AccountSelectionViewModel : UserAccountViewModel
    {
        /// <summary>
        /// Default length of the cooldown after a manual refresh before refresh is offered again.
        /// </summary>
        private const int DefaultUpdateIntervalSeconds = 60;

        private readonly ISecondaryUsersService secondaryUsersService;
        private readonly IScreenSaverHandler screenSaverHandler;

        /// <summary>
        /// Replaced on every show and disposed on hide, so at most one screen-saver handler is
        /// active.
        /// </summary>
        private IDisposable screenSaverVisibleChangedSubscription;

        /// <summary>
        /// Read each time StartEnableRefreshUsersInterval builds its timer, so a new value takes
        /// effect from the next refresh.
        /// </summary>
        protected int RefreshUsersIntervalSeconds { get; set; }
        /// <summary>
        /// Non-null only while the refresh cooldown timer is running.
        /// </summary>
        protected IDisposable EnableRefreshUsersIntervalSubscription { get; private set; }

        public override string LogTag => nameof(AccountSelectionViewModel);

        /// <summary>
        /// Each read of these properties creates a new command instance.
        /// </summary>
        public ICommand OpenManageAccountsCommand => new MvxCommand(OpenManageAccounts);

        public ICommand InviteCommand => new MvxCommand(InviteUser);

        public ICommand RefreshUsersCommand => new MvxAsyncCommand(RefreshUsers);

        /// <summary>
        /// Built as users, then invites, then an optional send-invite item; the single-change paths
        /// in UpdateItemCollection rely on this order to find insertion points.
        /// </summary>
        public MvxObservableCollection<BaseViewModel> ItemCollection { get; } = new MvxObservableCollection<BaseViewModel>();

        /// <summary>
        /// Set to true by the first ReloadFullCollection and not reset by this class.
        /// </summary>
        public readonly INC<bool> IsCollectionLoaded = new NC<bool>();
        /// <summary>
        /// False while a manual refresh is running and during its cooldown.
        /// </summary>
        public readonly INC<bool> IsRefreshUsersAvailable = new NC<bool>();

        /// <summary>
        /// The text of the toasts published while the account list is shown (e.g. the lock PIN's).
        /// </summary>
        public readonly INC<string> ToastMessage = new NC<string>();
        /// <summary>
        /// Kept in a field so the toast subscription stays alive as long as this view model does.
        /// </summary>
        private readonly MvvmCross.Plugins.Messenger.MvxSubscriptionToken toastToken;

        public AccountSelectionViewModel(
            ILocalSettings localSettings,
            IFenrevioApiService api,
            IDialogPresenter dialogPresenter,
            IFailedUploadMonitor failedUploadMonitor,
            ISecondaryUsersService secondaryUsersService,
            IScreenSaverHandler screenSaverHandler)
            : base(localSettings, api, dialogPresenter, failedUploadMonitor)
        {
            this.secondaryUsersService = secondaryUsersService;
            this.screenSaverHandler = screenSaverHandler;

            RefreshUsersIntervalSeconds = DefaultUpdateIntervalSeconds;

            // If no messenger is registered, no subscription is made and ToastMessage is never set
            // from toasts.
            if (MvvmCross.Platform.Mvx.TryResolve(out MvvmCross.Plugins.Messenger.IMvxMessenger messenger))
                toastToken = messenger.Subscribe<Wolf.Core.ToastMessage>(message => ToastMessage.Value = message.Text);
        }

        public async Task Init()
        {
            try
            {
                // isInit makes the first load rebuild the collection from scratch instead of
                // comparing it with existing items.
                await LoadUsersAndInvitations(isInit: true);
                // The view model can be disposed while the fetch is pending; throwing here sends
                // that case to the catch below, which empties the collection and logs a warning.
                CheckDisposedWhileLoading();
            }
            catch (TaskCanceledException tce)
            {
                ItemCollection.Clear();
                Log.Warn(LogTag, "Loading cancelled", tce);
            }
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();

            // Created once and reused on later shows, so repeated shows don't stack handlers;
            // OnViewHidden leaves it in place.
            secondaryServiceSubscription = secondaryServiceSubscription ?? secondaryUsersService.SecondaryOpStatus
                .SubscribeAsync(HandleSecondaryServiceResult);

            screenSaverVisibleChangedSubscription?.Dispose();
            screenSaverVisibleChangedSubscription = screenSaverHandler.WhenIsScreenSaverVisibleChanged
                .SubscribeWithErrorLogging(OnScreenSaverVisibleChanged);

            // Hiding stops the cooldown timer that would have re-enabled refresh, so each show
            // enables it directly.
            IsRefreshUsersAvailable.Value = true;
        }

        protected override void OnViewHidden()
        {
            base.OnViewHidden();

            StopEnableRefreshUsersInterval();

            DisposeScreenSaverVisibleChangedSubscription();
        }

        protected override async Task HandleSecondaryServiceResult(SecondaryOperationResult result)
        {
            await base.HandleSecondaryServiceResult(result);

            // Each service result triggers a reload through the change-comparison path.
            await LoadUsersAndInvitations();
        }

        protected void StartEnableRefreshUsersInterval()
        {
            EnableRefreshUsersIntervalSubscription?.Dispose();
            // Observable.Interval keeps ticking, but OnEnableRefreshIntervalElapsed stops it on
            // the first tick, so it acts as a one-shot timer. With the default, refresh returns
            // about 60 seconds after a refresh completes.
            EnableRefreshUsersIntervalSubscription = Observable.Interval(TimeSpan.FromSeconds(RefreshUsersIntervalSeconds))
                .SubscribeWithErrorLogging(OnEnableRefreshIntervalElapsed);
        }

        protected void StopEnableRefreshUsersInterval()
        {
            EnableRefreshUsersIntervalSubscription?.Dispose();
            EnableRefreshUsersIntervalSubscription = null;
        }

        private async Task<(IList<User> currentUsers, IList<User> currentInvites)> GetUsersAndInvitations()
        {
            // Both requests start before the await so they run at the same time; if either fails,
            // WhenAll throws and the error reaches the caller.
            var userListResultTask = secondaryUsersService.GetAllLinkedUsers(api.CurrentlyAuthenticatedUser.Id);
            var pendingInvitesTask = secondaryUsersService.GetPendingInvitations(api.CurrentlyAuthenticatedUserId);
            await Task.WhenAll(userListResultTask, pendingInvitesTask);

            // Both tasks are complete after WhenAll, so Result returns without blocking.
            return (userListResultTask.Result, pendingInvitesTask.Result);
        }
        
        private void CheckDisposedWhileLoading()
        {
            if (isDisposed)
            {
                throw new TaskCanceledException("ViewModel disposed while still doing Init()");
            }
        }

        private void OpenManageAccounts()
        {
            ShowViewModel<ManageAccountsViewModel>();
        }

        private void InviteUser()
        {
            ShowViewModel<AddAccountViewModel>(
                new
                {
                    CloseWithViewModelName = nameof(AccountSelectionViewModel)
                },
                Shire.Core.ShireMvx.ShireViewParams.DialogView<AddAccountViewModel>());
        }

        private async void OnScreenSaverVisibleChanged(bool isScreenSaverVisible)
        {
            // Reloads only when the screen saver goes away, so the list is current when the user
            // returns; the log line runs after that load finishes.
            if (!isScreenSaverVisible)
            {
                await LoadUsersAndInvitations();
            }

            Log.Debug(LogTag, $"{nameof(OnScreenSaverVisibleChanged)}: {isScreenSaverVisible}");
        }
        
        private void DisposeScreenSaverVisibleChangedSubscription()
        {
            screenSaverVisibleChangedSubscription?.Dispose();
            screenSaverVisibleChangedSubscription = null;
        }

        private async Task LoadUsersAndInvitations(bool isInit = false)
        {
            var (updatedUsers, invites) = await GetUsersAndInvitations();

            // Only Init passes true; every other caller goes through the comparison path.
            if (isInit)
            {
                ReloadFullCollection(updatedUsers, invites);
            }
            else
            {
                UpdateItemCollection(updatedUsers, invites);
            }
        }

        private void UpdateItemCollection(IList<User> updatedUsers, IList<User> updatedInvites)
        {
            // The current state is read back from the item models themselves; no separate copy of
            // the lists is kept.
            var currentUsers = ItemCollection.OfType<AccountSelectionUserItemModel>()
                .Select(itemModel => itemModel.User)
                .ToList();
            var currentInvites = ItemCollection.OfType<AccountSelectionPendingInviteItemModel>()
                .Select(itemModel => itemModel.User)
                .ToList();

            var equalityComparer = new UserEqualityComparer();
            
            // SequenceEqual also compares order. A reorder with the same members passes this
            // check, but the set differences below are then empty, no branch runs, and the old
            // order stays.
            if (currentUsers.SequenceEqual(updatedUsers, equalityComparer) && currentInvites.SequenceEqual(updatedInvites, equalityComparer))
            {
                return;
            }

            var (usersToAdd, usersToRemove) = GetUsersToAddAndRemove(currentUsers, updatedUsers);
            var (invitesToAdd, invitesToRemove) = GetInvitesToAddAndRemove(currentInvites, updatedInvites);

            // Example: one user added and one invite removed gives 2, so the collection is rebuilt
            // instead of patched. When exactly one change exists, only one of the branches below
            // applies.
            var totalChanges = invitesToAdd.Count + usersToAdd.Count + usersToRemove.Count + invitesToRemove.Count;
            if (totalChanges > 1)
            {
                ReloadFullCollection(updatedUsers, updatedInvites);
            }
            else if (usersToAdd.Any())
            {
                var userItemModelTBs = ProduceUserItemModel(usersToAdd.First());
                // When the list is full, the new item takes the send-invite slot's position, and
                // the invite count needs no update because the slot is gone.
                if (TryReplaceSendInviteItemViewModelWhileAddingNewItem(userItemModelTBs))
                {
                    return;
                }

                var lastUserItemModel = ItemCollection.OfType<AccountSelectionUserItemModel>().LastOrDefault();
                // Example: [U1, U2, I1, Send] with secondary U3 gives index 2, producing [U1, U2,
                // U3, I1, Send]. A non-secondary user, or a list with no user items, inserts at
                // index 0.
                var indexToAdd = userItemModelTBs.User.IsSecondary && lastUserItemModel != null
                    ? ItemCollection.IndexOf(lastUserItemModel) + 1
                    : 0;

                ItemCollection.Insert(indexToAdd, userItemModelTBs);

                UpdatePendingInvitesLeft();
            }
            else if (invitesToAdd.Any())
            {
                var invitesItemModelTBs = ProducePendingInviteItemModel(invitesToAdd.First());
                if (TryReplaceSendInviteItemViewModelWhileAddingNewItem(invitesItemModelTBs))
                {
                    return;
                }

                var lastPendingInviteItemModel = ItemCollection.OfType<AccountSelectionPendingInviteItemModel>().LastOrDefault();
                // With no invite item, Count - 2 plus the 1 below inserts just before the last
                // item. Example: [U1, Send] has count 2, so the invite goes to index 1.
                var itemIndexBeforeToAdd = lastPendingInviteItemModel != null
                    ? ItemCollection.IndexOf(lastPendingInviteItemModel)
                    : ItemCollection.Count - 2;

                ItemCollection.Insert(itemIndexBeforeToAdd + 1, invitesItemModelTBs);

                UpdatePendingInvitesLeft();
            }
            else if (usersToRemove.Any())
            {
                var userToRemove = usersToRemove.First();
                var userItemModel = ItemCollection.OfType<AccountSelectionUserItemModel>()
                    .FirstOrDefault(model => model.User.Id == userToRemove.Id);
                // If no matching item exists, nothing is removed, but the invite count is still
                // recalculated.
                if (userItemModel != null)
                {
                    if (TryReplaceLastItemOrReloadCollectionWhileRemovingItem(userItemModel, updatedUsers, updatedInvites))
                    {
                        return;
                    }

                    ItemCollection.Remove(userItemModel);
                }

                UpdatePendingInvitesLeft();
            }
            else if (invitesToRemove.Any())
            {
                var inviteToRemove = invitesToRemove.First();
                var invitesItemModel = ItemCollection.OfType<AccountSelectionPendingInviteItemModel>()
                    .FirstOrDefault(model => model.User?.Id == inviteToRemove?.Id);
                if (invitesItemModel != null)
                {
                    if (TryReplaceLastItemOrReloadCollectionWhileRemovingItem(invitesItemModel, updatedUsers, updatedInvites))
                    {
                        return;
                    }

                    ItemCollection.Remove(invitesItemModel);
                }

                UpdatePendingInvitesLeft();
            }
        }

        /// <summary>
        /// Example: 2 users and 1 invite make 3 items, so a send-invite slot showing 2 invites left
        /// is appended. With 5 or more items, no slot is added.
        /// </summary>
        private void ReloadFullCollection(IList<User> updatedUsers, IList<User> invites)
        {
            var items = new List<BaseViewModel>();
            
            var userModels = updatedUsers.Select(ProduceUserItemModel);
            items.AddRange(userModels);
                    
            var inviteModels = invites.Select(ProducePendingInviteItemModel);
            items.AddRange(inviteModels);

            if (items.Count < 5)
            {
                var invitesLeft = 5 - items.Count;
                items.Add(ProduceSendInviteItemModel(invitesLeft));
            }

            if (!IsCollectionLoaded.Value)
            {
                IsCollectionLoaded.Value = true;
            }

            // ReplaceWith swaps the contents in one call, rather than clearing the list and adding
            // items one at a time.
            ItemCollection.ReplaceWith(items);
        }
        
        private (IList<User> usersToAdd, IList<User> usersToRemove) GetUsersToAddAndRemove(IList<User> currentUsers, IList<User> updatedUsers)
        {
            var equalityComparer = new UserEqualityComparer();
            // Except uses the comparer and yields distinct items, so duplicates in either list
            // count once.
            var usersToAdd = updatedUsers.Except(currentUsers, equalityComparer).ToList();
            var usersToRemove = currentUsers.Except(updatedUsers, equalityComparer).ToList();
            return (usersToAdd, usersToRemove);
        }

        private (IList<User> invitesToAdd, IList<User> invitesToRemove) GetInvitesToAddAndRemove(IList<User> currentInvites, IList<User> updatedInvites)
        {
            var equalityComparer = new UserEqualityComparer();
            
            // Null entries are split off and compared by count rather than by value. Example: 1
            // null now and 3 fetched means the last 2 nulls count as added; the reverse means 2
            // nulls removed.
            var nullCurrentInvites = currentInvites.Where(u => u == null).ToList();
            var nonNullCurrentInvites = currentInvites.Where(u => u != null).ToList();
            var nullUpdatedInvites = updatedInvites.Where(u => u == null).ToList();
            var nonNullUpdatedInvites = updatedInvites.Where(u => u != null).ToList();
            
            var invitesToAdd = nonNullUpdatedInvites.Except(nonNullCurrentInvites, equalityComparer).ToList();
            var nullInvitesToAdd = nullUpdatedInvites.Count - nullCurrentInvites.Count;
            var addedNullInvites = nullInvitesToAdd > 0 ? nullUpdatedInvites.Skip(nullCurrentInvites.Count).ToList() : new List<User>();
            invitesToAdd.AddRange(addedNullInvites);
            
            var invitesToRemove = nonNullCurrentInvites.Except(nonNullUpdatedInvites, equalityComparer).ToList();
            var nullInvitesToRemove = nullCurrentInvites.Count - nullUpdatedInvites.Count;
            var removedNullInvites = nullInvitesToRemove > 0 ? nullCurrentInvites.Skip(nullUpdatedInvites.Count).ToList() : new List<User>();
            invitesToRemove.AddRange(removedNullInvites);

            return (invitesToAdd, invitesToRemove);
        }

        private AccountSelectionUserItemModel ProduceUserItemModel(User user) => new AccountSelectionUserItemModel(localSettings, api, user);

        private AccountSelectionPendingInviteItemModel ProducePendingInviteItemModel(User invitedUser) => new AccountSelectionPendingInviteItemModel(localSettings, invitedUser);
        
        private AccountSelectionSendInviteItemModel ProduceSendInviteItemModel(int invitesLeft)
        {
            // Without an authenticated user, the slot gets no upgrade icon and no invite action.
            if (api?.CurrentlyAuthenticatedUser == null)
            {
                return new AccountSelectionSendInviteItemModel(localSettings, invitesLeft, false);
            }
            
            // The upgrade icon is shown only for a primary account on the free subscription type.
            var shouldShowUpgradeIcon =
                !api.CurrentlyAuthenticatedUser.IsSecondary 
                && api.CurrentlyAuthenticatedUser.SubscriptionType == User.SubscriptionTypes.Free;
            
            return new AccountSelectionSendInviteItemModel(localSettings, invitesLeft, shouldShowUpgradeIcon, InviteUser);
        }

        private void UpdatePendingInvitesLeft()
        {
            var sendInviteViewModel = ItemCollection.OfType<AccountSelectionSendInviteItemModel>().FirstOrDefault();
            // The + 1 leaves the slot itself out of the count. Example: [U1, U2, Send] has count
            // 3, giving 3 invites left, which is 5 minus 2 entries.
            sendInviteViewModel?.UpdateInvitesLeft(5 - ItemCollection.Count + 1);
        }

        private bool TryReplaceSendInviteItemViewModelWhileAddingNewItem(BaseViewModel itemToAdd)
        {
            // With five or more items and a slot present, there are four entries plus the slot, so
            // the fifth entry fills the slot's position.
            if (ItemCollection.Count < 5)
            {
                return false;
            }

            var sendInviteItemModel = ItemCollection.OfType<AccountSelectionSendInviteItemModel>().FirstOrDefault();
            if (sendInviteItemModel == null)
            {
                return false;
            }
                    
            return TryReplaceItem(sendInviteItemModel, itemToAdd);
        }
        
        private bool TryReplaceLastItemOrReloadCollectionWhileRemovingItem(BaseViewModel itemToRemove, IList<User> updatedUsers, IList<User> updatedInvites)
        {
            // The special handling applies only to a full list. If a slot already exists, the
            // caller removes the item normally.
            if (ItemCollection.Count < 5)
            {
                return false;
            }
            
            var sendInviteItemModel = ItemCollection.OfType<AccountSelectionSendInviteItemModel>().FirstOrDefault();
            var userIsRemovedBeforeShowingCount = sendInviteItemModel != null;
            if (userIsRemovedBeforeShowingCount)
            {
                return false;
            }

            // Removing from the middle of a full list would need the rest shifted and a slot
            // added, so the collection is rebuilt instead, and true stops the caller from removing
            // again.
            var isNotLastIndex = ItemCollection.IndexOf(itemToRemove) != ItemCollection.Count - 1;
            if (isNotLastIndex)
            {
                ReloadFullCollection(updatedUsers, updatedInvites);
                return true;
            }

            // The last entry of a full five-entry list becomes a slot with exactly one invite
            // left.
            var sendInviteModel = ProduceSendInviteItemModel(1);
            return TryReplaceItem(itemToRemove, sendInviteModel);
        }
        
        private bool TryReplaceItem(BaseViewModel originalItem, BaseViewModel newItem)
        {
            // Returns false without changing anything if the original item is no longer in the
            // collection.
            var index = ItemCollection.IndexOf(originalItem);
            if (index < 0)
            {
                return false;
            }

            // Assigning by index replaces the item at that position rather than removing one item
            // and inserting another.
            ItemCollection[index] = newItem;
            return true;
        }

        private async Task RefreshUsers()
        {
            // Refresh is disabled before the load. If the load throws, the cooldown timer never
            // starts, and refresh stays disabled until the next OnViewShown.
            IsRefreshUsersAvailable.Value = false;
            await LoadUsersAndInvitations();
            StartEnableRefreshUsersInterval();
        }
        
        private void OnEnableRefreshIntervalElapsed(long arg)
        {
            // Re-enables refresh on the first tick and stops the timer so it doesn't keep firing.
            IsRefreshUsersAvailable.Value = true;
            StopEnableRefreshUsersInterval();
        }
    }
}
