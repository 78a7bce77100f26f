/*
 * Backs the manage-accounts page. It loads the signed-in user's account group into four slots,
 * decides whether more secondary users may be invited, and lists the filled slots with remove
 * actions for the primary user. Init runs its steps in a fixed order, since the invite limit needs
 * the slots and the pending-invite count, and the list needs the resulting allow state. Invites
 * and removals report back through the secondary-user service's status stream, which sets a
 * message and reruns Init.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using System.Windows.Input;
using MoreLinq;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform.Converters;
using Shire.Core.ShireMvx;
using Shire.Core.Util.Extensions;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Wolf.Core.Controls.NavigationDrawer;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using UserViewModel = Wolf.Core.ViewModels.NavigationDrawer.UserAccountViewModel;
using Pelrenia.Core.Util;

namespace Wolf.Core.ViewModels.Settings.ManageAccounts
{
	public class ManageAccountsViewModel : UserViewModel
	{
		public enum BottomButtonType {
			None,
			AddAccount,
			NoMoreSecondary
		}

		public enum AddUsersAllowedState
		{
			Allowed,
			DeniedMaxReached,
			DeniedNotAllowedByPlan,
			DeniedUserNotPrimary,
			RemainingIsZero,
			MembersIsZero
		}

		public INC<bool> IsLoading = new NC<bool>();
		public INC<BottomButtonType> BottomButton = new NC<BottomButtonType>(BottomButtonType.None);

		public readonly INC<int> NumPendingInvites = new NC<int>();
		public readonly INC<string> AccountMessage = new NC<string>();

		/// <summary>
		/// On a CoachPlus plan, secondary users and pending invites together may not exceed three.
		/// </summary>
		private const int CoachPlusAllowedSecondaryUsers = 3;

		public readonly INC<bool> IsPrimaryUser = new NC<bool>(true);

		/// <summary>
		/// The accounts listed (User1..User4 that are set): the primary user may remove each secondary one.
		/// </summary>
		public MvxObservableCollection<UserAccountMenuItemModel> Users { get; } = new MvxObservableCollection<UserAccountMenuItemModel>();

		/// <summary>
		/// How many more secondary users may be invited (0 while adding is not allowed).
		/// </summary>
		public readonly INC<int> InvitesLeft = new NC<int>();
		public readonly INC<AddUsersAllowedState> AllowAddingState = new NC<AddUsersAllowedState>(AddUsersAllowedState.DeniedNotAllowedByPlan);

		protected readonly ISecondaryUsersService secondaryUserService;

		public ManageAccountsViewModel(ILocalSettings localSettings, IFenrevioApiService fenreVioApi, IDialogPresenter dialogPresenter, ISecondaryUsersService secondaryUserService) : base(localSettings, fenreVioApi, dialogPresenter)
		{
			this.secondaryUserService = secondaryUserService;
		}

		/// <summary>
		/// Maps the primary flag to a row image: a delete icon for true, none for false.
		/// </summary>
		public class IsPrimaryToRightImageValueConverter : MvxValueConverter<bool, UserViewRightImageType>
		{
			protected override UserViewRightImageType Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
			{
				if (!value)
				{
					return UserViewRightImageType.None;
				}
				return UserViewRightImageType.Delete;
			}
		}

		/// <summary>
		/// Counts the filled slots User2 to User4; the first slot is not counted.
		/// </summary>
		protected int NumSecondaryUsers
		{
			get
			{
				int users = 0;

				if (User2.Value != null)
				{
					users++;
				}

				if (User3.Value != null)
				{
					users++;
				}

				if (User4.Value != null)
				{
					users++;
				}

				return users;
			}
		}

		public ICommand RemoveUserCmd
		{
			get
			{
				return new MvxCommand<INC<User>>(DoRemoveUser);
			}
		}

		public ICommand ShowAddUserCmd
		{
			get
			{
				return new MvxCommand(DoShowAddUser);
			}
		}

		/// <summary>
		/// IsLoading is cleared only when every step completes without throwing.
		/// </summary>
		public async Task Init()
		{
			IsLoading.Value = true;

			var userList = await GetSecondaryUserList();

			PopulateUserList(userList);

			SetPrimaryUserFlag(userList);

			await SetNumPendingInvites();

			SetAllowAdditionalUsersFlag();

			ListUsers();

			IsLoading.Value = false;
		}


		/// <summary>
		/// Reruns the whole Init each time it executes.
		/// </summary>
		public IMvxAsyncCommand CheckUserCount
		{
			get
			{
				return new MvxAsyncCommand(Init);
			}
		}

		void ListUsers()
		{
			// Empty slots are skipped, so the list holds one row per filled slot.
			var slots = new[] { User1, User2, User3, User4 };
			Users.Clear();
			for (var i = 0; i < slots.Length; i++)
			{
				var slot = slots[i];
				if (slot.Value == null)
					continue;
				// The primary user (the first slot) is never removed; a secondary user is removed by the primary one.
				var canRemove = i > 0 && IsPrimaryUser.Value;
				// slot and canRemove are declared inside the loop, so each row's callback removes
				// its own slot and does nothing for a row that cannot be removed.
				Users.Add(new UserAccountMenuItemModel(localSettings, api, slot.Value,
					canRemove ? UserViewRightImageType.Delete : UserViewRightImageType.None,
					user => { if (canRemove) DoRemoveUser(slot); return Task.CompletedTask; },
					false, false));
			}

			// For example, 2 secondary users and 0 pending invites leave 3 − 2 − 0 = 1 invite; any
			// state other than Allowed shows 0.
			InvitesLeft.Value = AllowAddingState.Value == AddUsersAllowedState.Allowed
				? CoachPlusAllowedSecondaryUsers - NumSecondaryUsers - NumPendingInvites.Value
				: 0;
		}

		protected void DoShowAddUser()
		{
			// A signed-in user goes to adding an account; otherwise open dialogs are cleared and a
			// login is shown, as a cancellable child view on built-in consoles.
			if (HasLoggedInUser)
			{
				if (IsTablet)
				{
					ShowAddAccountDialogTablet();
				}
				else {
					ShowViewModel<AddAccountPhoneViewModel>();
				}
			}
			else
			{
				ClearDialogs();
				if (localSettings.IsBuiltIn)
				{
					ShowLoginViewModel(new NavObjects.PreLoginNavObject()
					                   {
						AllowCancel = true
					},
					                   ShireViewParams.ChildView<Prelogin.Login.LoginFenrevioViewModel>());
				}
				else
				{
					ShowLoginViewModel();
				}
			}
		}

		private void DoRemoveUser(INC<User> user)
		{
			
			// Both paths read the user's Id, so user.Value must be non-null here.
			if (IsTablet)
			{
				ShowRemoveAccountDialogTablet(user);
			}
			else {
				ShowViewModel<RemoveAccountViewModel>(new RemoveAccountViewModel.NavObject()
				                                                       {
					Id = user.Value.Id
				});
			}

		}

		public override async Task OnViewShown()
		{
			await base.OnViewShown();
			RegisterForStartButton();

			// Subscribes only once, so later view shows reuse the existing subscription, which
			// Dispose releases.
			secondaryServiceSubscription = secondaryServiceSubscription 
				?? secondaryUserService.SecondaryOpStatus.SubscribeAsync(HandleSecondaryServiceResult);
		}

		protected Task<SecondaryUserListResult> GetSecondaryUserList()
		{
			return secondaryUserService.RetrieveUsers(LoggedInUser.Value);
		}


		protected virtual void PopulateUserList(SecondaryUserListResult secondaryUserList)
		{
			var users = secondaryUserList.UserList;

			// A null list, or one shorter than four, leaves the remaining slots null.
			User1.Value = users?.ElementAtOrDefault(0);
			User2.Value = users?.ElementAtOrDefault(1);
			User3.Value = users?.ElementAtOrDefault(2);
			User4.Value = users?.ElementAtOrDefault(3);
		}

		protected virtual void SetPrimaryUserFlag(SecondaryUserListResult secondaryUserList)
		{
			IsPrimaryUser.Value = secondaryUserList.UserIsPrimary;
		}

		protected virtual void SetAllowAdditionalUsersFlag()
		{
			// Only a primary user on a CoachPlus plan can be allowed. For example, with 2
			// secondary users, 0 pending invites passes 0 < 1 and allows adding, while 1 pending
			// invite fails and shows the no-more button.
			if (IsPrimaryUser.Value)
			{
				if (LoggedInUser.Value.SubscriptionType == User.SubscriptionTypes.CoachPlus)
				{
					if (NumPendingInvites.Value < CoachPlusAllowedSecondaryUsers - NumSecondaryUsers)
					{
						AllowAddingState.Value = AddUsersAllowedState.Allowed;
						BottomButton.Value = BottomButtonType.AddAccount;
					}
					else {
						AllowAddingState.Value = AddUsersAllowedState.DeniedMaxReached;
						BottomButton.Value = BottomButtonType.NoMoreSecondary;
					}
				}
				else {
					AllowAddingState.Value = AddUsersAllowedState.DeniedNotAllowedByPlan;
					BottomButton.Value = BottomButtonType.None;
				}
			}
			else {
				AllowAddingState.Value = AddUsersAllowedState.DeniedUserNotPrimary;
				BottomButton.Value = BottomButtonType.None;
			}
		}

		protected async Task SetNumPendingInvites()
		{
			try
			{
				var pendingInvites = await User.GetInvites(api, api.CurrentlyAuthenticatedUserId);

				NumPendingInvites.Value = pendingInvites.Count;

			}
			catch (Exception ex)
			{
				Log.Error("Api", "User.GetInvites exception: " + ex.Message, null);
				Log.Error("Api", "Current ID: " + api.CurrentlyAuthenticatedUserId, null);
				Log.Error("Api", ex.StackTrace, null);
				// Setting the count to int.MaxValue on failure makes SetAllowAdditionalUsersFlag
				// deny adding as max reached, and InvitesLeft then shows 0.
				NumPendingInvites.Value = int.MaxValue;
			}
		}

		public override void Dispose()
		{
			secondaryServiceSubscription?.Dispose();
			base.Dispose();
		}

		protected async Task HandleSecondaryServiceResult(SecondaryOperationResult result)
		{
			// Results other than these four set no message, but the list is still refreshed.
			switch (result)
			{
				case SecondaryOperationResult.InviteSent:
					AccountMessage.Value = AppStrings.settings_invite_success;
					break;

				case SecondaryOperationResult.ErrorSendingInvite:
					AccountMessage.Value = AppStrings.settings_invite_error;
					break;

				case SecondaryOperationResult.SecondaryRemoved:
					AccountMessage.Value = AppStrings.settings_remove_user_success;
					break;

				case SecondaryOperationResult.ErrorRemovingSecondary:
					AccountMessage.Value = AppStrings.settings_remove_user_failed;
					break;
			}

			await Init(); //refresh user list
		}


		protected void ShowAddAccountDialogTablet()
		{
			// The add-account page is presented as a dialog over this page.
			ShowViewModel<ManageAccountsViewModel>(
				presentationBundle: ShireViewParams.DialogView<AddAccountViewModel>());
		}

		protected void ShowRemoveAccountDialogTablet(INC<User> user)
		{
			ShowViewModel<ManageAccountsViewModel>(
				new RemoveAccountViewModel.NavObject()
				{
					Id = user.Value.Id
				},
				presentationBundle: ShireViewParams.DialogView<RemoveAccountViewModel>());
		}
	}
}
