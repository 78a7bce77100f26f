/*
 * Shows the signed-in user's resting and maximum heart rate and five heart rate zones as bindable
 * values. When the view appears, OnViewShown sets the logged-in user and awaits
 * LoadHeartRateSettings. It then starts RefreshHeartRateZones in the background to fetch the same
 * data again with refresh flags. Both paths store the result in hrSettings and call UpdateValues
 * to fill the bound fields. The two commands open the resting and max heart rate editors with the
 * current hrSettings, and do nothing while isLoading is set.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Support;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.InWorkout.HRZones;

namespace Wolf.Core.ViewModels.Settings.InWorkout
{
    public class MyHeartRateZoneViewModel : BaseViewModel
    {
        /// <summary>
        /// Set only while LoadHeartRateSettings runs. The navigation commands check it, and the
        /// background refresh does not set it.
        /// </summary>
        private bool isLoading;
        /// <summary>
        /// Holds whichever fetch finished last, either the initial load or the background refresh.
        /// It is passed to both editor screens and stays null until a fetch succeeds.
        /// </summary>
        private UserHeartRateSettings hrSettings;
        private readonly IFenrevioApiService api;
        protected User User { get; set; }
        
        public ICommand OnRestHRClicked => new MvxCommand(DoOpenRestingHeartRateScreen);
        public ICommand OnMaxHRClicked => new MvxCommand(DoMaxHeartRateScreen);

        public readonly INC<string> ToolbarTitle = new NC<string>(AppStrings.my_hr_zone_title);
        public readonly INC<User> LoggedInUser = new NC<User>();
        public readonly INC<string> HRZoneDescription = new NC<string>(AppStrings.my_hr_zones_settings_description);

        public readonly INC<string> RestingHR = new NC<string>(AppStrings.resting_hr);
        /// <summary>
        /// Placeholder formatted with zero until UpdateValues replaces it.
        /// </summary>
        public readonly INC<string> RestingHRvalue = new NC<string>(string.Format(AppStrings.ph_bpm, 0));
        public readonly INC<string> MaxHR = new NC<string>(AppStrings.max_hr);
        public readonly INC<string> MaxHRvalue = new NC<string>(string.Format(AppStrings.estimated_ph_bpm, 0));

        public readonly INC<string> HRZoneTitle = new NC<string>(AppStrings.my_hr_zone_breakdown);
        /// <summary>
        /// Null until UpdateValues runs, and stays null if the settings have no zone with that
        /// number.
        /// </summary>
        public INC<UserHRZoneUIAdapter> Zone5 = new NC<UserHRZoneUIAdapter>();
        public INC<UserHRZoneUIAdapter> Zone4 = new NC<UserHRZoneUIAdapter>();
        public INC<UserHRZoneUIAdapter> Zone3 = new NC<UserHRZoneUIAdapter>();
        public INC<UserHRZoneUIAdapter> Zone2 = new NC<UserHRZoneUIAdapter>();
        public INC<UserHRZoneUIAdapter> Zone1 = new NC<UserHRZoneUIAdapter>();
        
        public MyHeartRateZoneViewModel(ILocalSettings localSettings, IFenrevioApiService api) : base(localSettings)
        {
            try
            {
                this.api = api;
            }
            finally
            {
                // Runs in finally, so the handlers are attached even if the assignment throws.
                // Dispose detaches them.
                RegisterChangeHandlers();
            }
        }
        
        public override async Task OnViewShown()
        {
            await base.OnViewShown();

            LoggedInUser.Value = api.CurrentlyAuthenticatedUser;

            await LoadHeartRateSettings();
            
            // Not awaited, so the screen shows the loaded values first and updates them when the
            // background fetch completes.
            RefreshHeartRateZones();
        }

        private void UpdateValues()
        {
             RestingHRvalue.Value = string.Format(AppStrings.ph_bpm, hrSettings.RestingHeartRate);
             // Uses the estimated format only when the stored max equals the default that
             // MaxHeartRateUtils gives for User. If that default is 185, a stored 185 shows the
             // estimated text and 186 shows the plain bpm text.
             MaxHRvalue.Value = string.Format(hrSettings.MaxHeartRate == MaxHeartRateUtils.UserDefaultMaxHR(User) ? AppStrings.estimated_ph_bpm : AppStrings.ph_bpm, hrSettings.MaxHeartRate);

             // Takes the first zone with ZoneNumber 5. Later duplicates are ignored, and a missing
             // zone gives null.
             Zone5.Value = hrSettings.Zones.Where(x => x.ZoneNumber == 5).Select(x => new UserHRZoneUIAdapter(x)).FirstOrDefault();
             Zone4.Value = hrSettings.Zones.Where(x => x.ZoneNumber == 4).Select(x => new UserHRZoneUIAdapter(x)).FirstOrDefault();
             Zone3.Value = hrSettings.Zones.Where(x => x.ZoneNumber == 3).Select(x => new UserHRZoneUIAdapter(x)).FirstOrDefault();
             Zone2.Value = hrSettings.Zones.Where(x => x.ZoneNumber == 2).Select(x => new UserHRZoneUIAdapter(x)).FirstOrDefault();
             Zone1.Value = hrSettings.Zones.Where(x => x.ZoneNumber == 1).Select(x => new UserHRZoneUIAdapter(x)).FirstOrDefault();
        }

        private void RefreshHeartRateZones()
        {
            // Any failure here is only logged, so no dialog appears and the values from
            // LoadHeartRateSettings remain.
            Task.Run(async () =>
            {
                try
                {
                    var user = await User.GetMe(api, true, false);
                    // Overwrites hrSettings, so editors opened afterwards receive the refreshed
                    // settings. UpdateValues still compares against User from
                    // LoadHeartRateSettings rather than this local user.
                    hrSettings = await user.GetHeartRateSettings(api, forceLocalRefresh: true);
                    UpdateValues();
                }
                catch (Exception e)
                {
                    Log.Error(nameof(MyHeartRateZoneViewModel), "Error refreshing HR values", e);
                }
            });
        }

        public async Task LoadHeartRateSettings()
        {
            try
            {
                isLoading = true;
                // UpdateValues needs User to compute the default max heart rate.
                User = await User.GetMe(api);
                hrSettings = await User.GetHeartRateSettings(api);
                UpdateValues();
            }
            catch (ConnectivityException)
            {
                // Connectivity failures get their own message and are not logged. DoClose is
                // passed as the dialog's action.
                ShowSimpleConfirmationDialog(AppStrings.error, AppStrings.internet_connection_error, DoClose, "", (AppStrings.ok.ToUpper()), null, cancellable: true);
            }
            catch (Exception e)
            {
                Log.Error(nameof(MyHeartRateZoneViewModel), "Error initializing HR values", e);
                ShowSimpleConfirmationDialog(AppStrings.error, AppStrings.settings_sync_error, DoClose, "", (AppStrings.ok.ToUpper()), null, cancellable: true);
            }
            finally
            {
               // Cleared after both success and failure, so the commands are not blocked after an
               // error.
               isLoading = false;
            }
        }
        
        private void DoOpenRestingHeartRateScreen()
        {
            if (isLoading) return;
            ShowViewModel<SettingsRestingHRViewModel>(hrSettings);
        }

        private void DoMaxHeartRateScreen()
        {
            if (isLoading) return;
            ShowViewModel<MaxHeartRateViewModel>(hrSettings);
        }
        
		[global::System.CodeDom.Compiler.GeneratedCode("Processed by DependsOn.Fody", "1.0")]
        private void HandlePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            string property = args.PropertyName;
        }
        
        
		
		[global::System.CodeDom.Compiler.GeneratedCode("Processed by DependsOn.Fody", "1.0")]
		private void RegisterOnPropertyChanged()
		{
			PropertyChanged += HandlePropertyChanged;
		}
		
		[global::System.CodeDom.Compiler.GeneratedCode("Processed by DependsOn.Fody", "1.0")]
		private void RegisterChangeHandlers()
		{
			// RegisterIncChangedHandlers has an empty body, so the PropertyChanged subscription is
			// the only handler attached.
			RegisterOnPropertyChanged();
			RegisterIncChangedHandlers();
		}

		
		[global::System.CodeDom.Compiler.GeneratedCode("Processed by DependsOn.Fody", "1.0")]
		private void UnregisterOnPropertyChanged()
		{
			PropertyChanged -= HandlePropertyChanged;
		}
		
		[global::System.CodeDom.Compiler.GeneratedCode("Processed by DependsOn.Fody", "1.0")]
		private void UnregisterChangeHandlers()
		{
			UnregisterOnPropertyChanged();
			UnregisterIncChangedHandlers();
		}

		[global::System.CodeDom.Compiler.GeneratedCode("Processed by DependsOn.Fody", "1.0")]
		public override void Dispose() 
		{
			// Disposes the base first, then detaches the handlers attached in the constructor.
			base.Dispose();
			this.UnregisterChangeHandlers();
		}
		
		[global::System.CodeDom.Compiler.GeneratedCode("Processed by DependsOn.Fody", "1.0")]
		private void RegisterIncChangedHandlers()
		{
		}
		
		[global::System.CodeDom.Compiler.GeneratedCode("Processed by DependsOn.Fody", "1.0")]
		private void UnregisterIncChangedHandlers()
		{
		}
    }
}
