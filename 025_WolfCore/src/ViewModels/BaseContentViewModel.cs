using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using Shire.Core.ShireMvx;
using Wolf.Core.Services;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Onboarding;
using Wolf.Core.ViewModels.Onboarding.Wifi;
using Wolf.Core.ViewModels.Prelogin.Login;
using Wolf.Core.ViewModels.NavigationDrawer;
using Connectivity = Plugin.Connectivity.CrossConnectivity;

namespace Wolf.Core.ViewModels
{
	public abstract partial class BaseContentViewModel : UserAccountViewModel
	{
		protected BaseContentViewModel(ILocalSettings localSettings, fenreVio.Api.IFenrevioApiService api, IDialogPresenter dialogPresenter, IFailedUploadMonitor failedUploadMonitor)
			: base(localSettings, api, dialogPresenter, failedUploadMonitor)
		{
		}

		/// <summary>
		/// A new command is created on every read of this property.
		/// </summary>
		public IMvxCommand LogInOrLogOut => new MvxCommand(DoLogInOrLogOut);

		/// <summary>
		/// The drawer closes and the accounts drawer opens over the parent screen, as the drawer's
		/// accounts button does.
		/// </summary>
		public IMvxCommand OtherAccountsClicked => new MvxCommand(() =>
		{
			// The content's parent is the drawer: it closes (the content's own close leaves it open), and the accounts
			// drawer opens over the screen under it.
			var screen = dialogPresenter?.CurrentMainViewModel?.GetType() ?? ParentType;
			ClearDialogs();
			ShowViewModel(screen, null, ShireViewParams.DialogView<AccountsNavigationDrawerViewModel>(false));
		});


		//Controls how the drawer is animates when query locked
		public bool AnimateTransition { get; set; }		
		
		//Not used by all children content models so, we are using this for consistency anyhow
		public void Init(NavigationObject navigationObject)
		{
			if (navigationObject != null)
			{
				// Without a navigation object the value is left unchanged.
				AnimateTransition = navigationObject.AnimateTransition;//defaults to false
			}
		}

		private void DoLogInOrLogOut()
		{
			if (HasLoggedInUser)
			{
				// The main view model is captured before the drawer closes, because the
				// confirmation dialog is shown on it rather than on the drawer.
				var mainViewModel = dialogPresenter?.CurrentMainViewModel as BaseViewModel;
				DoClose();

				//Confirm logout by doing this BEFORE we logout
				mainViewModel?.ShowSimpleConfirmationDialog(
					AppStrings.profile_logout_confirmation_title,
					AppStrings.profile_logout_confirmation_description,
					LogoutFunc,
					AppStrings.profile_logout_cancel_button.ToUpper(),
					AppStrings.yes.ToUpper(),
					null, null);
			}
			else
			{
				DoClose();
				// Only built-in equipment with no connection goes to network setup; every other
				// signed-out case opens login.
				if (!Connectivity.Current.IsConnected && deviceInfo.IsBuiltIn)
				{
					ShowViewModel<OnBoardingSetupViewModel>(null, ShireViewParams.ChildView<WifiSelectionViewModel>());
				}
				else
				{
					//Builtin users relegate to the parent drawer given that we cannot go to the main portion of the app if not logged in OR without wifi
					//External with no internet - the app is not even useful so, they too relegate here
					//BuiltIn with internet go to main portion of the app - mirroring how to go to parent drawer when this happens
					//External go to login because the app is useful to that part of the app that needs internet
					ShowLoginViewModel(null, ShireViewParams.ChildView<LoginFenrevioViewModel>(), true);
				}
			}
		}

		/// <summary>
		/// Runs only once the user confirms in the dialog.
		/// </summary>
		private async Task<object> LogoutFunc(CancellationToken arg)
		{
			ClearCookies();
			Log.Trace("Settings", "Logout confirmation received");

			// The displayed user is cleared only when the API no longer reports anyone signed in.
			if (!api.HasLoggedInUser)
			{
				LoggedInUser.Value = null;
			}
			// Dialogs are cleared only after the logout finishes.
			await DoLogOut();
			ClearDialogs();
			// The return value is a placeholder required by the Task<object> signature.
			return 0;
		}
		
		/// <summary>
		/// No wifi is not like no internet.  The wifi is working but is not connected to the internet
		/// </summary>
		public override void DoShowNoWifiScreen()
		{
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

		public class NavigationObject
		{
			public bool AnimateTransition { get; set; }
		}
	}
}
