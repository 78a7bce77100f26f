/*
 * Backs a settings screen where the user picks a maximum heart rate from a spinner of 100 to 250
 * bpm, resets it to a computed default, or starts a heart-rate test workout. Init has to run
 * first: it fetches the user, applies the passed heart-rate settings and selects the matching
 * spinner entry. Each change to SelectedHRMax starts an asynchronous save, but only between
 * OnViewShown and OnViewHidden, which set and clear allowMaxHeartRateSave. A value below the
 * resting heart rate is refused with a dialog, and a failed API call restores the previous value
 * on the user object.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.FieldBinding;
using Wolf.Core.Analytics;
using System.Collections.ObjectModel;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Wolf.Core.ControlModels.SpinnerModels;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.PreWorkout;
using Wolf.Core.Services;
using static fenreVio.Collections.EnumerableExtensions;
using System.Linq;

namespace Wolf.Core.ViewModels.Settings.InWorkout
{
    public class MaxHeartRateViewModel : BaseViewModel
    {
        private User user;
        /// <summary>
        /// Stays false until the view is shown, so selections made during construction and Init
        /// select an entry without saving it.
        /// </summary>
        private bool allowMaxHeartRateSave;
        private readonly IFenrevioApiService apiService;
        private readonly IHRTrainingService hrTrainingService;

        /// <summary>
        /// Holds one entry per bpm from MinimumHRMax to MaximumHRMax, so an entry's position is its
        /// bpm minus MinimumHRMax; for example 185 bpm sits at index 85. SetHeartRateMax relies on
        /// this mapping.
        /// </summary>
        public readonly ObservableCollection<HeartRateSpinnerModel> SpinnerHRMaxValues = new ObservableCollection<HeartRateSpinnerModel>();

        public readonly INC<string> Title = new NC<string>(AppStrings.settings_maxhr_max_heart_rate_title);
        public readonly INC<string> MaxHeartRateTitle = new NC<string>(AppStrings.settings_maxhr_max_heart_rate_calculate);
        public readonly INC<string> MaxHeartRateDescription = new NC<string>(AppStrings.settings_maxhr_max_heart_rate_description);
        public readonly INC<string> MyMaxHeartRateTitle = new NC<string>(AppStrings.settings_maxhr_my_max_heart_rate_title);
        public readonly INC<string> MyMaxHeartRateReset = new NC<string>(AppStrings.settings_maxhr_my_max_heart_rate_reset);
        public readonly INC<string> MaxHeartRateTestTitle = new NC<string>(AppStrings.settings_maxhr_max_heart_rate_test_title);
        public readonly INC<string> MaxHeartRateTestCompleted = new NC<string>(AppStrings.settings_maxhr_max_heart_rate_test_completed);
        public readonly INC<string> MaxHeartRateTestButtonTitle = new NC<string>(AppStrings.settings_maxhr_max_heart_rate_test_button_title);


        /// <summary>
        /// Uses the estimated-bpm format when the stored max equals
        /// MaxHeartRateUtils.UserDefaultMaxHR for the user, otherwise the plain bpm format, and
        /// shows 185 when nothing is selected. It reads user, so it needs Init to have run.
        /// </summary>
        [DependsOn(nameof(SelectedHRMax))]
        public string SelectedMaxHeartRateText => string.Format(user.HeartRateSettings.MaxHeartRate == MaxHeartRateUtils.UserDefaultMaxHR(user) ? AppStrings.settings_maxhr_my_max_heart_rate_estimated_bpm : AppStrings.settings_maxhr_my_max_heart_rate_bpm, (SelectedHRMax?.Value?.Bpm)?.ToString() ?? 185.ToString().ToUpper()).ToUpper();

        private int MinimumHRMax => 100;

        private int MaximumHRMax => 250;

        public readonly INC<bool> IsLoading = new NC<bool>();
        public readonly INC<int> SelectedMaxHRIndex = new NC<int>();
        public readonly INC<HeartRateSpinnerModel> SelectedHRMax = new NC<HeartRateSpinnerModel>();

        public ICommand OnResetToDefaultClicked => new MvxCommand(DoResetToDefault);

        public ICommand OnTakeTheTestClicked => new MvxCommand(DoTakeTheTest);


        public MaxHeartRateViewModel(ILocalSettings localSettings, IFenrevioApiService apiService, IHRTrainingService hrTrainingService) : base(localSettings)
        {
            this.apiService = apiService;
            this.hrTrainingService = hrTrainingService;
            PopulateHRMaxOptions();
            // Subscribed after PopulateHRMaxOptions has made its first selection, so that
            // assignment does not reach the handler.
            SelectedHRMax.Changed += SelectedHeartRateMax_Changed;
        }

        public override void Dispose()
        {
            base.Dispose();
            SelectedHRMax.Changed -= SelectedHeartRateMax_Changed;
        }

        public async Task Init(UserHeartRateSettings settings)
        {
            // force: true asks for a fresh user, whose heart-rate settings are then overwritten by
            // the passed ones.
            user = await User.GetMe(apiService, force: true);
            user.UpdateHeartRateSettingsDirectly(settings);
            SetHeartRateMax(settings.MaxHeartRate);
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            // Re-selects the stored max each time the view appears, before saving is enabled, so
            // this re-selection is not saved. If Init has not set user, the argument is null and
            // the selection is left alone.
            SetHeartRateMax(user?.HeartRateSettings.MaxHeartRate);
            allowMaxHeartRateSave = true;
        }

        protected override void OnViewHidden()
        {
            base.OnViewHidden();
            allowMaxHeartRateSave = false;
        }

        private void PopulateHRMaxOptions()
        {
            // Builds 151 entries (250 - 100 + 1); each gets index x - 100 and bpm x.
            Enumerable.Range(MinimumHRMax, MaximumHRMax - MinimumHRMax + 1).Select(x => new HeartRateSpinnerModel(x - MinimumHRMax, x, AppStrings.settings_maxhr_my_max_heart_rate_bpm)).DoForEach(SpinnerHRMaxValues.Add);
            SelectedHRMax.Value = SpinnerHRMaxValues[0];
        }

        public void SetHeartRateMax(string bpm)
        {
            // Null or non-numeric text leaves the current selection unchanged.
            if (bpm == null || !int.TryParse(bpm, out var result))
            {
                return;
            }

            SetHeartRateMax(result);
        }

        private void SetHeartRateMax(int? bpm)
        {
            if (!bpm.HasValue)
            {
                return;
            }

            // Example: 190 bpm gives offset 90, within 0..150, so entry 90 is selected. 260 gives
            // 160, which is out of range, so the old selection stays, but the index below is still
            // synced to it.
            int num = bpm.Value - MinimumHRMax;
            int num2 = MaximumHRMax - MinimumHRMax;
            if (num >= 0 && num <= num2)
            {
                SelectedHRMax.Value = SpinnerHRMaxValues[num];
            }

            SelectedMaxHRIndex.Value = SpinnerHRMaxValues.IndexOf(SelectedHRMax.Value);
        }

        private void DoResetToDefault()
        {
            this.ShowSimpleConfirmationDialog(AppStrings.settings_maxhr_reset_label, AppStrings.settings_maxhr_reset_text, ResetToDefaultMaxHR, AppStrings.settings_dialog_cancel, AppStrings.settings_maxhr_reset_label);
        }

        private void ResetToDefaultMaxHR()
        {
            // Changing the selection here raises Changed, and that event saves the default through
            // SaveMaxHeartRate.
            var defaultMaxHr = MaxHeartRateUtils.UserDefaultMaxHR(user);
            SetHeartRateMax(defaultMaxHr);
        }

        private void DoTakeTheTest()
        {
            // The test workout is chosen by the machine type of the current console.
            var workoutId = hrTrainingService.RetrieveHRTestWorkoutId(currentConsoleService.Console.ConsoleInfo.MachineType);
            var navObject = new PreWorkoutViewModel.NavObject
            {
                WorkoutId = workoutId,
                WorkoutSource = WorkoutSource.TestHR,
                DashboardIndex = -1
            };
            ShowViewModel<PreWorkoutViewModel>(navObject);
        }

        /// <summary>
        /// Must be async void to match the event signature; SaveMaxHeartRate catches API failures
        /// itself.
        /// </summary>
        private async void SelectedHeartRateMax_Changed(object sender, EventArgs e)
        {
            await SaveMaxHeartRate();
        }

        private async Task SaveMaxHeartRate()
        {
            if (!allowMaxHeartRateSave || SelectedHRMax.Value == null || user == null)
            {
                return;
            }

            // Example: with a resting rate of 60, picking 55 shows the dialog and moves the
            // spinner back to the stored max instead of saving.
            if (SelectedHRMax.Value.Bpm < user.HeartRateSettings.RestingHeartRate)
            {
                var title = AppStrings.invalid_max_hr_title;
                var message = AppStrings.invalid_max_hr_message;
                this.ShowSimpleConfirmationDialog(title, message);
                SetHeartRateMax(user.HeartRateSettings.MaxHeartRate);
                return;
            }

            // Set for the duration of the API call, and cleared below whether the save worked or
            // failed.
            IsLoading.Value = true;
            var previousMaxHeartRate = user.HeartRateSettings.MaxHeartRate;
            var saved = false;
            try
            {
                // The user object is updated before the API call and restored if the save throws.
                user.HeartRateSettings.MaxHeartRate = SelectedHRMax.Value.Bpm;
                await user.UpdateHeartRateSettings(apiService);
                saved = true;
            }
            catch (Exception ex)
            {
                Log.Error("Settings", "Unable to save max heart rate: [" + ex.Message + "]", ex);
                user.HeartRateSettings.MaxHeartRate = previousMaxHeartRate;
            }

            IsLoading.Value = false;

            // Only a changed selection is reverted; reverting to the same value would save it again.
            if (!saved && SelectedHRMax.Value?.Bpm != previousMaxHeartRate)
            {
                SetHeartRateMax(previousMaxHeartRate);
            }
        }
    }
}
