/*
 * Builds the drawer's list of signed-in accounts and turns each into a menu item whose click
 * switches to that user, opens the profile, or falls back to login. The constructor sets the
 * logged-in user, fills the list, and then registers change handlers, which Dispose unregisters.
 * Two commands lead to adding an account or to the manage-accounts screen, clearing or closing the
 * drawer on the way.
 */
namespace Wolf.Core.ViewModels.NavigationDrawer
{
	using System.Threading.Tasks;
	using fenreVio.Api;
	using fenreVio.Api.DataObjects;
	using MoreLinq;
	using MvvmCross.Core.ViewModels;
	using MvvmCross.FieldBinding;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows.Input;
	using System.Globalization;
	using MvvmCross.Platform.Converters;
	using Shire.Core.ShireMvx;
	using Shire.Core.Services;
	using Wolf.Core.Controls.NavigationDrawer;
	using Wolf.Core.NavObjects;
	using Wolf.Core.Services;
	using Wolf.Core.Services.UploadWorkoutLogs;
	using Wolf.Core.ViewModels.Onboarding;
	using Wolf.Core.ViewModels.Settings.ManageAccounts;
	using Wolf.Core.ViewModels.Settings.MyProfile;

	public class AccountsContentViewModel : BaseContentViewModel
	{		
		public ICommand AddAccountClicked => new MvxCommand(DoShowAddUser);
		public ICommand NavManageAccounts => new MvxCommand(DoNavManageAccounts);

		/// <summary>
		/// The signed-in accounts, the active one first.
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<UserAccountMenuItemModel> Users { get; } = new System.Collections.ObjectModel.ObservableCollection<UserAccountMenuItemModel>();

		/// <summary>
		/// Starts at 1 and is overwritten with the real count once the list is populated.
		/// </summary>
		public readonly INC<int> UserCount = new NC<int>(1);
		/// <summary>
		/// True only when the active user's subscription type is CoachPlus.
		/// </summary>
		public readonly INC<bool> IsFamilyPlan = new NC<bool>();

		public AccountsContentViewModel(
			ILocalSettings localSettings,
			IFenrevioApiService api,
			IDialogPresenter dialogPresenter,
			IFailedUploadMonitor failedUploadMonitor
			) : base(localSettings, api, dialogPresenter, failedUploadMonitor)
		{
			// Handler registration sits in finally so it still happens if reading the users or
			// building the list throws.
			try
			{
				LoggedInUser.Value = api.CurrentlyAuthenticatedUser;
				PopulateUserList(api.AuthenticatedUsers);
			}
			finally
			{
				RegisterChangeHandlers();
			}				
		}
				
		private void PopulateUserList(List<User> authenticatedUsers)
		{
			// Drops the active user by Id, keeps the first of any duplicate Ids, and sorts by
			// first name ignoring case. Example: active user 1 and users [Bob(3), ann(2), ann(2)]
			// give [ann, Bob], then the insert below gives [active, ann, Bob] and UserCount 3.
			List<User> usersToTransform = authenticatedUsers
				.Where(x => x.Id != api.CurrentlyAuthenticatedUserId)
				.DistinctBy(x => x.Id)
				.OrderBy(x => x.Firstname, StringComparer.CurrentCultureIgnoreCase)
				.ToList();

			//add the active user to top
			usersToTransform.Insert(0, api.CurrentlyAuthenticatedUser);

			// Each item gets DoSwitchUserAsync as its click action.
			foreach (User authenticatedUser in usersToTransform)
			{
				Users.Add
				(
					new UserAccountMenuItemModel
						(
							localSettings: localSettings,
							api: api,
							authenticatedUser: authenticatedUser,
							rightImageType: UserViewRightImageType.None,
							onMenuClickAction: (DoSwitchUserAsync),
							havingProblem: false,
							needsUpload: false
							)
				);
			}
			UserCount.Value = Users.Count;
			IsFamilyPlan.Value = api.CurrentlyAuthenticatedUser.SubscriptionType == User.SubscriptionTypes.CoachPlus;
		}

		protected async Task DoSwitchUserAsync(User toUser)
		{
			// Clicks carrying no user are ignored.
			if (toUser == null)
				return;

			// Clicking the account already in use opens its profile instead of switching.
			if (toUser.Equals(LoggedInUser.Value))
			{
				ShowViewModel<MyProfileViewModel>();
			}
			else
			{
				ClearDialogs();
                webviewHolderFactory.WebviewHolderStore.FlushAll();
                
				try
				{
					// A throw from the switch or the settings refresh skips the steps below and
					// lands in the catch.
					await api.SwitchUser(toUser.Id);
					// the account's PT settings (SmartAdjust, ActivePulse), read for the user before, synced as the logins do
					if (personalTrainingSettings != null)
						await personalTrainingSettings.RefreshUserSettings();
					// Cookies are cleared, the drawer closed and navigation reset only after the
					// switch succeeded.
					ClearCookies();
					DoClose();
					HardResetNavigation();
                }
				catch (Exception)
				{
					// On failure the login screen opens with the target account's username filled
					// in.
					ShowLoginViewModel(new PreLoginNavObject {UserName = toUser.Username}, null, true);
				}
			}
		}

		protected void DoShowAddUser()
		{
			ClearDialogs();
			// The feature flag decides whether the add-account path uses the web onboarding flow
			// or the pre-login screen; both ask for the login to be shown.
			if (featureFlagManager.IsFeatureEnabled(FeatureFlags.ShowCommonOnboardingWebFlow))
			{
				ShowLoginViewModel(new OnboardingWebViewModel.NavObject() {ShowLogin = true}, null, false);
			}
			else
			{
				ShowLoginViewModel(new PreLoginNavObject {AllowCancel = true, ShowLogin = true}, null, false);
			}
		}

		private void DoNavManageAccounts()
		{
			// The manage-accounts screen is requested before the drawer closes.
			ShowViewModel<ManageAccountsViewModel>();
			DoClose();
		}

		private void HandlePropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			var prop = args.PropertyName;
		}

		private void RegisterOnPropertyChanged()
		{
			PropertyChanged += HandlePropertyChanged;
		}

		private void RegisterChangeHandlers()
		{
			RegisterOnPropertyChanged();
			RegisterIncChangedHandlers();
		}

		private void UnregisterOnPropertyChanged()
		{
			PropertyChanged -= HandlePropertyChanged;
		}

		private void UnregisterChangeHandlers()
		{
			UnregisterOnPropertyChanged();
			UnregisterIncChangedHandlers();
		}

		public override void Dispose()
		{
			base.Dispose();
			UnregisterChangeHandlers();
		}

		private void RegisterIncChangedHandlers()
		{
		}

		private void UnregisterIncChangedHandlers()
		{
		}

		/// <summary>
		/// Maps the active flag to the row's right image: true gives Check, false gives Switch.
		/// </summary>
		public class IsActiveToRightImageValueConverter : MvxValueConverter<bool, UserViewRightImageType>
		{
			protected override UserViewRightImageType Convert(bool value, Type targetType, object parameter, CultureInfo culture)
			{
				return value ? UserViewRightImageType.Check : UserViewRightImageType.Switch;
			}
		}
	}
}
