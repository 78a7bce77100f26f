/*
 * Lets the user pick a resting heart rate from 30 to 120 BPM and saves each pick to the API. The
 * constructor fills the spinner data with one model per BPM, whose index equals the BPM less 30,
 * and selects the 65 BPM default before subscribing to changes, so that first selection is not
 * saved. After that, any change of SelectedHeartRateRest, whether from the user, Init or a reset,
 * runs SaveRestingHeartRate. That method rejects values above the user's maximum heart rate and
 * rolls the selection back when a save throws.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using Wolf.Core.ControlModels.SpinnerModels;
using Wolf.Core.Services;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.Services;
using Shire.Core.PropertyDependency.Attributes;
using Wolf.Core.Resources;
using fenreVio.Logger;
using fenreVio.Collections;

namespace Wolf.Core.ViewModels.Settings.InWorkout
{
    public class SettingsRestingHRViewModel : BaseViewModel
    {
        private readonly IFenrevioApiService apiService;
        /// <summary>
        /// Last value known to be stored: set by Init and after each successful save, and used to
        /// roll back the selection when a save throws.
        /// </summary>
        private int savedRestHR = DefaultRestHR;

        [DependsOn(nameof(SelectedHeartRateRest))]
        public string SelectedRestHeartRateText => SelectedHeartRateRest?.Value?.Caption ?? string.Format("{0} BPM", DefaultRestHR);

        public ICommand ResetRestingToDefaultCommand => new MvxCommand(DoResetRestingHRWithDialog);

        public const int DefaultRestHR = 65;
        private const int MinimumRestHR = 30;
        private const int MaximumRestHR = 120;

        public readonly INC<HeartRateSpinnerModel> SelectedHeartRateRest = new NC<HeartRateSpinnerModel>();
        /// <summary>
        /// Assigned only by ResetRestingHeartRate.
        /// </summary>
        public readonly INC<int> SelectedHeartRateRestIndex = new NC<int>();

        public readonly ObservableCollection<HeartRateSpinnerModel> HeartRateRestData = new ObservableCollection<HeartRateSpinnerModel>();

        public SettingsRestingHRViewModel(ILocalSettings localSettings, IFenrevioApiService apiService) : base(localSettings)
        {
            this.apiService = apiService;
            PopulateHRRestOptions();

            SelectedHeartRateRest.Changed += SelectedHeartRateRest_Changed;
        }

        private void SelectedHeartRateRest_Changed(object sender, EventArgs e)
        {
            SaveRestingHeartRate();
        }

        public void Init(UserHeartRateSettings settings)
        {
            // update display
            savedRestHR = settings.RestingHeartRate;
            // A BPM outside 30 to 120 finds no entry and sets null, which SaveRestingHeartRate
            // ignores; any other value can trigger a save through Changed.
            SelectedHeartRateRest.Value = HeartRateRestData?.FirstOrDefault(md => md.Bpm == settings.RestingHeartRate);
        }

        /// <summary>
        /// Runs from the Changed handler without being awaited. It fetches the user and rejects a
        /// BPM above their maximum heart rate; otherwise it sends the new resting value and records
        /// it in savedRestHR.
        /// </summary>
        private async Task SaveRestingHeartRate()
        {
            if (SelectedHeartRateRest.Value == null)
                return;

            try
            {
                User user = await User.GetMe(apiService);
                var hrSettings = await user.GetHeartRateSettings(apiService);
                if (SelectedHeartRateRest.Value.Bpm > user.HeartRateSettings.MaxHeartRate)
                {
                    this.ShowSimpleConfirmationDialog(AppStrings.invalid_resting_hr_title, AppStrings.invalid_resting_hr_message);
                    // Reselecting the stored value can raise Changed again and send that value
                    // back through this method.
                    DoSetRestingHR(user.HeartRateSettings.RestingHeartRate.ToString());
                    return;
                }
                var bpmToSave = SelectedHeartRateRest.Value.Bpm;
                user.HeartRateSettings.RestingHeartRate = bpmToSave;
                await user.UpdateHeartRateSettings(apiService);
                savedRestHR = bpmToSave;
            }
            catch (Exception ex)
            {
                Log.Error("Settings", ex.Message, null);
                // Rolls back only when the failed pick differs from the last saved value; the
                // reselection can itself re-enter this method.
                if (SelectedHeartRateRest.Value != null && SelectedHeartRateRest.Value.Bpm != savedRestHR)
                {
                    this.ShowSimpleConfirmationDialog(AppStrings.error, ex.Message);
                    DoSetRestingHR(savedRestHR.ToString());
                }
            }
        }

        private void PopulateHRRestOptions()
        {
            // Range(30, 91) yields 30 through 120 inclusive, and each model's index is x - 30, so
            // 120 BPM sits at index 90.
            Enumerable.Range(MinimumRestHR, MaximumRestHR - MinimumRestHR + 1)
                .Select(x => new HeartRateSpinnerModel(x - MinimumRestHR, x))
                .DoForEach(HeartRateRestData.Add);
            DoResetRestingHR();
        }

        private void ConfirmResetRestingHR(Action confirmAction)
        {
            this.ShowSimpleConfirmationDialog(
                AppStrings.resting_heartrate_reset_dialog_title,
                AppStrings.resting_heartrate_dialog_message,
                confirmAction,
                AppStrings.no.ToUpper(),
                AppStrings.yes.ToUpper(),
                null,
                null,
                true);
        }

        public void DoResetRestingHRWithDialog()
        {
            // ResetRestingHeartRate is handed to the dialog as its confirm action.
            ConfirmResetRestingHR(ResetRestingHeartRate);
        }

        public void ResetRestingHeartRate()
        {
            // The index is the BPM less MinimumRestHR; 65 - 30 = 35 gives the 65 BPM entry.
            SelectedHeartRateRest.Value = HeartRateRestData[DefaultRestHR - MinimumRestHR];
            SelectedHeartRateRestIndex.Value = HeartRateRestData.IndexOf(SelectedHeartRateRest.Value);
        }

        public void DoResetRestingHR()
        {
            // Unlike ResetRestingHeartRate, this leaves SelectedHeartRateRestIndex unchanged; in
            // the constructor it runs before the Changed subscription and so saves nothing.
            SelectedHeartRateRest.Value = HeartRateRestData[DefaultRestHR - MinimumRestHR];
        }

        public void DoSetRestingHR(string bpm)
        {
            // Null, non-numeric and out-of-range input leave the selection unchanged; for example
            // "121" gives index 91, which is above 90, while "30" gives index 0.
            if (bpm == null || !int.TryParse(bpm, out var bpmInt))
                return;

            var bpmInd = bpmInt - MinimumRestHR;
            if ((bpmInd <= (MaximumRestHR - MinimumRestHR)) && bpmInd >= 0)
            {
                SelectedHeartRateRest.Value = HeartRateRestData[bpmInd];
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // Removing the handler stops later selection changes from reaching the API.
            SelectedHeartRateRest.Changed -= SelectedHeartRateRest_Changed;
        }
    }
}
