/*
 * Lets a guest pick a body weight in kilograms or pounds, then stores it and pushes it to an
 * attached fitness console. Init loads the saved weight, which is held in kilograms, and the
 * metric preference, then shows the weight in the chosen unit. Whenever the unit changes, the
 * bounds and UpdateValues convert the shown number into the new unit and clamp it. Saving converts
 * back to kilograms, writes the unit and guest weight, sets the console weight when a workout
 * console exists, and closes the warm-up/cool-down modals through the shared UI service.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Collections;
using fenreVio.Logger;
using fenreVio.Mathematics;
using MathNet.Numerics;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Pelrenia.Core.Console;
using Pelrenia.Core.Facades;
using Pelrenia.Core.Util;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.WorkoutContainer;
using Shire.Core.PropertyDependency.Attributes;
using UnitConversion;
using Shire.Core;

namespace Wolf.Core.ViewModels.InWorkout.Pages
{
    public class GuestWeightLogModalViewModel : WarmCoolModalViewModel
    {
        private const int RoundingDigits = 2;
        private readonly ISettingsRouter settingsRouter;

        /// <summary>
        /// The kilogram floor is rounded up to a whole number: ceil(45.36) gives 46. The pounds
        /// floor converts the same value at two decimals and is also rounded up.
        /// </summary>
        public static int MinWeightKg => (int)Math.Ceiling(45.36);
        public static int MinWeightLbs => (int)Math.Ceiling(UnitUtil.EnsureLbs(WeightUnit.Kilograms, 45.36, RoundingDigits));

        public MvxCommand<int> ValueChanged => new MvxCommand<int>(OnValueChanged);

        public string HeaderText => AppStrings.club_guest_enter_weight_header_text;

        public readonly ImprovedObservableCollection<string> WeightUnitOfMeasure = new ImprovedObservableCollection<string>();
        public readonly INC<int> SelectedWeight = new NC<int>();
        public readonly INC<string> SelectedUnitOfMeasure = new NC<string>();
        public string ButtonText = AppStrings.club_guest_enter_weight_button_text.ToUpper();

        /// <summary>
        /// Compares against the localized kilogram string, so a null unit or any other value counts
        /// as pounds here.
        /// </summary>
        private bool SelectedUnitOfMeasureIsMetric
            => SelectedUnitOfMeasure?.Value == AppStrings.kg;

        public GuestWeightLogModalViewModel(ILocalSettings localSettings, ISettingsRouter settingsRouter, IInWorkoutWarmCoolUiService inWorkoutWarmCoolUiService)
            : base(localSettings, inWorkoutWarmCoolUiService)
        {
            WeightUnitOfMeasure.AddRange(new[]
            {
                AppStrings.kg,
                AppStrings.lbs
            });
            this.settingsRouter = settingsRouter;
        }

        public async Task Init()
        {
            var userWeightTask = settingsRouter.GetWeightKgs();
            var isMetricTask = settingsRouter.GetIsMetric(false);

            // Both settings reads run concurrently, and awaiting the finished tasks afterwards
            // only unwraps their results.
            await Task.WhenAll(userWeightTask, isMetricTask);

            var userWeight = await userWeightTask;
            bool isMetric = await isMetricTask;

            SelectedUnitOfMeasure.Value = isMetric
                ? AppStrings.kg
                : AppStrings.lbs;

            if (!isMetric)
            {
                userWeight = UnitUtil.EnsureLbs(WeightUnit.Kilograms, userWeight, RoundingDigits);
            }

            // The unit is assigned before the weight, so whatever the unit change recomputes is
            // replaced by the stored weight. Convert.ToInt32 rounds to the nearest integer, with
            // ties going to even.
            SelectedWeight.Value = Convert.ToInt32(userWeight);
        }

        [DependsOn(nameof(SelectedUnitOfMeasure))]
        public int WeightMinValue
        {
            get
            {
                if (!SelectedUnitOfMeasureIsMetric)
                {
                    return MinWeightLbs;
                }

                return MinWeightKg;
            }
        }

        [DependsOn(nameof(SelectedUnitOfMeasure))]
        public int WeightMaxValue
        {
            get
            {
                // Uses the active console's maximum weight when one is reported and a fixed
                // fallback otherwise, then caps it at 240 kg or 530 lbs. Example: with no console
                // info and the metric unit, min(136.078, 240) truncates to 136.
                double max = currentConsoleService.ActiveConsole?.ConsoleInfo?.MaxWeight ?? 136.078;
                max = SelectedUnitOfMeasureIsMetric ? max : UnitUtil.EnsureLbs(WeightUnit.Kilograms, max, RoundingDigits);

                const int maxKg = 240;
                const int maxLbs = 530;

                int des2 = SelectedUnitOfMeasureIsMetric ? maxKg : maxLbs;

                return (int)Math.Min(max, des2);
            }
        }

        /// <summary>
        /// Runs when the unit changes, while SelectedWeight still holds the number in the previous
        /// unit. Switching to kg reads that number as pounds, and switching to lbs reads it as
        /// kilograms. Example: 200 shown in pounds, switched to kg, becomes about 90.72, rounds to
        /// 91, and is then clamped to the new unit's min and max.
        /// </summary>
        [DependsOn(nameof(SelectedUnitOfMeasure))]
        private void UpdateValues()
        {
            double value = 0;

            if (SelectedUnitOfMeasureIsMetric)
            {
                value = UnitUtil.EnsureKgs(WeightUnit.Pounds, SelectedWeight.Value, RoundingDigits);
            }
            else
            {
                value = UnitUtil.EnsureLbs(WeightUnit.Kilograms, SelectedWeight.Value, RoundingDigits);
            }

            value = Math.Round(value);
            value = value.Clamp(WeightMinValue, WeightMaxValue);
            SelectedWeight.Value = Convert.ToInt32(value);
        }

        private void OnValueChanged(int value)
        {
            SelectedWeight.Value = value;
        }

        public MvxAsyncCommand SaveWeight => new MvxAsyncCommand(SaveUserWeight);

        private async Task SaveUserWeight()
        {
            // Any value other than the pounds string is treated as metric, and the weight is
            // converted to kilograms before anything is stored.
            var isMetric = SelectedUnitOfMeasure.Value != AppStrings.lbs;
            var selectedWeight = (double)SelectedWeight.Value;
            if (!isMetric)
            {
                selectedWeight = UnitUtil.EnsureKgs(WeightUnit.Pounds, selectedWeight, RoundingDigits);
            }

            // A guest's units are the local setting's and the weight the preferences' guest weight
            // (the club settings router reads both for guests).
            localSettings.IsMetric = isMetric;
            if (MvvmCross.Platform.Mvx.TryResolve(out IPreferenceResolver preferenceResolver))
            {
                preferenceResolver.GuestWeight = selectedWeight;
            }

            // The console is written only when a workout runner with a console exists; otherwise
            // only the settings are saved.
            if (workoutSettings.WorkoutContainer?.WorkoutRunner?.Console != null)
            {
                await SetConsoleWeight(selectedWeight)
                    .ConfigureAwait(false);
            }

            // Passing Modal.None fires the shared close signal, which each WarmCoolModalViewModel
            // answers by calling DoClose, and clears the current modal.
            inWorkoutWarmCoolUiService?.CloseChildModals(Modal.None);
        }

        private async Task SetConsoleWeight(double weightKgs)
        {
            try
            {
                IFitnessConsole console = workoutSettings.WorkoutContainer?.WorkoutRunner?.Console;

                if (console != null)
                {
                    IWeightFacade weightFacade = facadeFactoryDependencies.WeightFacade;
                    bool success = await weightFacade.SetWeightAsync(weightKgs)
                        .ConfigureAwait(false);

                    var consoleWeight = await weightFacade.GetWeightAsync()
                        .ConfigureAwait(false);

                    // The weight is read back and compared with a tolerance, so a console that
                    // reports success but holds a different weight is still logged as a failure.
                    // Exceptions are logged and do not propagate out of the save.
                    if (!consoleWeight.AlmostEqual(weightKgs) || !success)
                    {
                        Log.Error(LogTags.Connection,
                            $"Setting weight to console was unsuccessful - weightKgs {weightKgs} - ConsoleWeight {consoleWeight} - Success {success}");
                    }
                    else
                    {
                        Log.Trace(LogTags.Connection,
                            $"Setting weight to console was successful");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(LogTags.Connection, "GuestWeightLogModalViewModel - Failed to set weight to console", ex);
            }
        }
    }
}
