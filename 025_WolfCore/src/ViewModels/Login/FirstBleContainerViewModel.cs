/*
 * Runs the first Bluetooth setup step after login. Each time the view appears it asks for
 * Bluetooth to be turned on and opens the scanning dialog. That dialog gets CloseAndShowDashboard
 * and DoSkip as its actions. Start loads the current user in the background into CurrentUser and
 * logs any failure instead of throwing.
 */
using System;
using System.Windows.Input;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.WebBrowser;
using Wolf.Core.Interfaces;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Ble;
using Shire.Core.Services;
using Pelrenia.Core.Ble.Service;

namespace Wolf.Core.ViewModels.Login
{
    public class FirstBleContainerViewModel : BaseBleViewModel, IHasUserInfo
    {
		#region Variables
		private readonly IMvxWebBrowserTask browserTask;
		private readonly IFenrevioApiService api;
		#endregion

		#region Binding Properties
		public ICommand Skip
		{
			get { return new MvxCommand (DoSkip); }
		}

		public ICommand OpenSupportSite {
			get{ return new MvxCommand (DoOpenSupportSite); }
		}

		private User _currentUser;
		public User CurrentUser {
			get {
				return _currentUser;
			}
			// Raises the change notification so bindings update once the background load sets the
			// user.
			private set{
				_currentUser = value;
				RaisePropertyChanged ("CurrentUser");
			}
		}
		#endregion

		#region Constructor
		public FirstBleContainerViewModel (ILocalSettings localSettings,
			IMvxWebBrowserTask browserTask,
			IFenrevioApiService api,
			IBleRadioStatusService bleRadioStatusService,
			IBleConsoleService bleConsoleService = null) : base(localSettings, bleRadioStatusService, bleConsoleService)
		{
			this.browserTask = browserTask;
			this.api = api;
			ParentType = GetType ();
		}
		#endregion

		public override async Task OnViewShown ()
		{
			await base.OnViewShown ();

            // The radio request runs before the console-service check, and a missing radio service
            // only skips the request.
            bleRadioStatusService?.RequestEnableBluetooth(true, null);

            if (IsBleConsoleServiceNull ("OnViewShown"))
                return;

			ShowBleScanningDialog (true, true,
                new Action(CloseAndShowDashboard), new Action(DoSkip));
		}

		public override void Start ()
		{
			base.Start ();
			// Fire-and-forget: Start returns before the user is loaded, and LoadUserData catches
			// its own errors.
			Task.Run(LoadUserData);
		}

		private async Task LoadUserData(){
			try {
				CurrentUser = await User.GetMe (api, true, false);
			} catch (Exception ex) {
				Log.Error ("Api", "Error retrieving user status", ex);
			}
		}

		#region Private Methods
		/// <summary>
		/// With a console already saved in settings, skipping goes straight to the dashboard.
		/// Otherwise a confirmation dialog appears, and only its confirm action runs
		/// CloseAndShowDashboard.
		/// </summary>
		private void DoSkip(){
            if (IsBleConsoleServiceNull ("DoSkip"))
                return;

            if (localSettings?.Console != null)
            {
                CloseAndShowDashboard();
                return;
            }

            this.ShowSimpleConfirmationDialog(AppStrings.ble_dialog_skip_title.ToUpper(), AppStrings.ble_dialog_skip_description, CloseAndShowDashboard, AppStrings.no_connect.ToUpper(), AppStrings.yes_skip.ToUpper(), null, null, true, true, "");
		}

		private void CloseAndShowDashboard(){
			NavigateToDashboardViewModel ();
		}

		private void DoOpenSupportSite(){
			browserTask.ShowWebPage ("https://helpdesk.example/hc/en-us/articles/216815908-Quick-Guide-for-Bluetooth-Tablet-App");
		}
		#endregion
    }
}
