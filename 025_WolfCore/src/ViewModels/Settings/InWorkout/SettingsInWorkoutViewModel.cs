/*
 * Builds the in-workout settings screen: map view cycling, warm-up length, sliders, closed-caption
 * language, SmartAdjust and Active Pulse toggles, and the maximum treadmill speed. The constructor
 * fills every option and reads the stored values with the change handlers unregistered, then
 * registers them again in a finally block so later edits write back. Map view choices go to local
 * settings, warm-up and sliders to workout settings, the two coaching toggles to personal training
 * settings, and max speed to the API user's workout scaling settings. Init must be awaited after
 * construction to load the saved max speed and flip IsLoaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Support;
using fenreVio.Collections;
using fenreVio.Logger;
using fenreVio.Mathematics;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using MvvmCross.Platform.WeakSubscription;
using Pelrenia.Core;
using Pelrenia.Core.Connection;
using Pelrenia.Core.Console;
using Pelrenia.Core.Mock.Nonconnected;
using Pelrenia.Core.Util;
using Wolf.Core.Analytics;
using Wolf.Core.ControlModels.SpinnerModels;
using Wolf.Core.ErrorHandling;
using Wolf.Core.Services;
using Wolf.Core.Source.ControlModels.SpinnerModels;
using Wolf.Core.Util;
using Wolf.Core.Util.Dashboard;
using Wolf.Core.ViewModels.InWorkout.Pages;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Shire.Core.Source.ErrorHandling;
using UnitConversion;
using UserSettings = fenreVio.Api.DataObjects.UserSettings;
using fenreVio.Video.ClosedCaptions;
using Wolf.Core.Hollywood.ClosedCaptions;
using Wolf.Core.Resources;
using Enum = System.Enum;

namespace Wolf.Core.ViewModels.Settings.InWorkout
{
    /// <summary>
    /// Adds the in-workout options on top of the shared equipment settings, whose services and
    /// change-handler registration come from the base class.
    /// </summary>
    public class SettingsInWorkoutViewModel : BaseEquipmentSettingsViewModel
    {
        /// <summary>
        /// Max treadmill speed range in whole units, mph or kph; the constructor picks one pair
        /// from the metric setting.
        /// </summary>
        private const int MinMph = 4;
        private const int MaxMph = 15;
        private const int MinKph = 6;
        private const int MaxKph = 24;
        /// <summary>
        /// Set once in the constructor from the unit system, and read by both
        /// PopulateMaxTreadmillOptions and InitializeMaxTreadmillSpeed to turn speeds into option
        /// indices.
        /// </summary>
        private readonly int MinimumMaxTreadmillSpeed;
        private readonly int MaximumMaxTreadmillSpeed;
        private readonly double RoundingStep;

        /// <summary>
        /// Each read of these properties builds a new command; the toggles only switch the cycle
        /// value, and the DependsOn handlers below react to the change.
        /// </summary>
        public ICommand StreetViewClicked => new MvxCommand(StreetViewEnabled.SwitchValue);
        public ICommand MapViewClicked => new MvxCommand(MapViewEnabled.SwitchValue);
        public ICommand SatelliteViewClicked => new MvxCommand(SatelliteViewEnabled.SwitchValue);
        public ICommand SmartAdjustViewClicked => new MvxCommand(SmartAdjustEnabled.SwitchValue);
        public ICommand SmartHRtrainingViewClicked => new MvxCommand(SmartHRtrainingViewEnabled.SwitchValue);
        public ICommand OpenHeartRateZoneScreen => new MvxCommand(DoOpenHeartRateZoneScreen);
        public ICommand ShowSlidersClicked => new MvxCommand(ShowSlidersEnabled.SwitchValue);


        public bool ActivePulseFeatureEnabled { get; private set; }
        public bool SmartAdjustFeatureEnabled { get; private set; }
        /// <summary>
        /// Recomputed whenever IsLoaded changes, so it is true until Init has finished loading the
        /// max speed.
        /// </summary>
        [DependsOn(nameof(IsLoaded))]
        public bool IsLoading => !IsLoaded.Value;
        public bool ShouldShowMapSettings => !IsStrengthMirror;

        public readonly INC<bool> IsBuiltIn = new NC<bool>();

        /// <summary>
        /// Label and option list for the warm-up spinner, filled by InitializeInterval.
        /// </summary>
        public readonly INC<string> WarmupText = new NC<string>(AppStrings.warm_up);

        public readonly ObservableCollection<WorkoutIntervalSpinnerModel> WarmupData = new ObservableCollection<WorkoutIntervalSpinnerModel>();

        public readonly INC<WorkoutIntervalSpinnerModel> SelectedWarmup = new NC<WorkoutIntervalSpinnerModel>();

        public readonly ObservableCollection<CaptionLanguageSpinnerModel> CaptionLanguagesData = new ObservableCollection<CaptionLanguageSpinnerModel>();

        /// <summary>
        /// Null when captions are turned off or no stored language matches;
        /// OnCaptionLanguageChanged then saves nothing.
        /// </summary>
        public INC<CaptionLanguageSpinnerModel> SelectedCaptionLanguage = new NC<CaptionLanguageSpinnerModel>();

        /// <summary>
        /// Set by AreTwoCyclesSelected when the user tries to leave fewer than two map views on.
        /// </summary>
        public readonly INC<string> Message = new NC<string>();
        // Street View
        public readonly INC<string> StreetViewText = new NC<string>(AppStrings.street_view);
        public readonly BooleanCycle StreetViewEnabled = new BooleanCycle(false);
        // Map View
        public readonly INC<string> MapViewText = new NC<string>(AppStrings.map_view);
        public readonly BooleanCycle MapViewEnabled = new BooleanCycle(false);
        // Satellite View
        public readonly INC<string> SatelliteViewText = new NC<string>(AppStrings.satellite_view);
        public readonly BooleanCycle SatelliteViewEnabled = new BooleanCycle(false);
        // Heart Rate
        public readonly INC<string> HeartRateTitle = new NC<string>(AppStrings.inworkout_settings_heart_rate);
        // SmartAdjust
        public readonly INC<string> SmartAdjustViewText = new NC<string>(AppStrings.inworkout_settings_smartadjust);
        public readonly INC<string> SmartAdjustViewDescription = new NC<string>(AppStrings.inworkout_settings_smartadjust_description);
        public readonly BooleanCycle SmartAdjustEnabled = new BooleanCycle(false);
        // Active Pulse
        public INC<string> SmartHRtrainingViewText = new NC<string>(AppStrings.inworkout_settings_smart_hr_training);
        public INC<string> SmartHRtrainingViewDescription = new NC<string>(AppStrings.inworkout_settings_smart_hr_description);
        public readonly BooleanCycle SmartHRtrainingViewEnabled = new BooleanCycle(false);
        // Heart Rate Zone
        public readonly INC<string> MyHRzonesText = new NC<string>(AppStrings.inworkout_settings_smart_hr_zones);
        // Max Speed
        public readonly INC<string> MaxTreadmillSpeedTitle = new NC<string>(AppStrings.inworkout_settings_max_treadmill_speed_title);
        public readonly INC<SpeedSpinnerModel> SelectedMaxTreadmillSpeed = new NC<SpeedSpinnerModel>();
        public readonly INC<string> MaxTreadMillSpeedDescription = new NC<string>(AppStrings.inworkout_settings_max_treadmill_speed_description);

        public readonly ObservableCollection<SpeedSpinnerModel> MaxTreadmillSpeedData = new ObservableCollection<SpeedSpinnerModel>();

        public readonly INC<string> ShowSlidersText = new NC<string>(AppStrings.show_sliders_title);
        public readonly INC<string> ShowSlidersDescription = new NC<string>(AppStrings.show_sliders_description);
        public readonly BooleanCycle ShowSlidersEnabled = new BooleanCycle(false);
        /// <summary>
        /// True only on consoles other than the spinning bike console, built-in club, strength
        /// mirror and headless bike theme.
        /// </summary>
        public readonly INC<bool> ShowSliders = new NC<bool>();

        public readonly INC<bool> ShowWarmupSeparator = new NC<bool>();
        /// <summary>
        /// Decides whether the max treadmill speed row appears; set once from
        /// ShouldShowMaxTreadmillSpeed.
        /// </summary>
        public readonly BooleanCycle ShowMaxTreadmillSpeed = new BooleanCycle(false);


        /// <summary>
        /// Set to true at the end of Init; until then the view can show IsLoading.
        /// </summary>
        public readonly INC<bool> IsLoaded = new NC<bool>();

        private bool shouldIgnoreThemeChange;
        private IDisposable selectedCaptionLanguageChangedSubscription;
        private IDisposable userSettingsRefreshedSubscription;
        private readonly IClosedCaptionsSettings closedCaptionsSettings;

        public SettingsInWorkoutViewModel(ILocalSettings localSettings, ISettingsRouter settingsRouter, IFenrevioApiService fenrevioApi,
            ITelevisionTunerService televisionTunerService, IWolfAnalytics wolfAnalytics,  IWorkoutFeatureService workoutFeatureService,
            IClosedCaptionsSettings closedCaptionsSettings, ISetUnitsService setUnitsService, IPreferenceResolver preferenceResolver) :
            base(localSettings, settingsRouter, fenrevioApi, televisionTunerService, wolfAnalytics, setUnitsService)
        {
            try
            {
                // the base's constructor registered them already; the initial values below (a map view turned off, read
                // while the other two are still off) must not run the handlers that keep two map views on
                UnregisterChangeHandlers();
                this.closedCaptionsSettings = closedCaptionsSettings;
                bool isMetric = localSettings.IsMetric;
                MinimumMaxTreadmillSpeed = isMetric ? MinKph : MinMph;
                MaximumMaxTreadmillSpeed = isMetric ? MaxKph : MaxMph;
                RoundingStep = isMetric ? WorkoutScalingSettings.MaxKphRoundingStep : WorkoutScalingSettings.MaxMphRoundingStep;
                // Fills the option list before SelectedMaxTreadmillSpeed.Changed is subscribed, so
                // picking the default last entry here saves nothing to the API.
                PopulateMaxTreadmillOptions();
                // Settings that come from services
                UpdateWithUserSettings(null);
                userSettingsRefreshedSubscription = personalTrainingSettings?.UserSettingsRefreshed.SubscribeWithErrorLogging(UpdateWithUserSettings);
                IsBuiltIn.Value = deviceInfo.IsBuiltIn;

                // Settings saved in localSettings
                StreetViewEnabled.Value = localSettings.MapCycleViews.HasFlag(MapView.StreetView);
                MapViewEnabled.Value = localSettings.MapCycleViews.HasFlag(MapView.Map);
                SatelliteViewEnabled.Value = localSettings.MapCycleViews.HasFlag(MapView.Satellite);
                // Warm Up
                InitializeInterval(WarmupData, SelectedWarmup, workoutSettings.WarmUpSeconds / 60);
                SelectedWarmup.Changed += OnWarmupChanged;
                // Show Sliders
                ShowSlidersEnabled.Value = workoutSettings.ShowSliders;
                // A weak subscription, so the caption settings can change without this model
                // holding a strong reference through the event; disposed in Dispose.
                selectedCaptionLanguageChangedSubscription = SelectedCaptionLanguage.WeakSubscribe(nameof(SelectedCaptionLanguage.Changed), OnCaptionLanguageChanged);

                ShowSliders.Value = currentConsoleService.CurrentConsoleType != ConsoleType.SPINNING_BIKE_CONSOLE && !currentConsoleService.IsBuiltinClub && !deviceInfo.IsStrengthMirror && !deviceInfo.UseHeadlessBikeTheme;
                WorkoutClosedCaptionsTitle.Value = AppStrings.workout_closed_captions;
                TvClosedCaptionsTitle.Value = AppStrings.tv_closed_captions_default;
                ShowSliders.Value = currentConsoleService.CurrentConsoleType != ConsoleType.SPINNING_BIKE_CONSOLE && !currentConsoleService.IsBuiltinClub && !deviceInfo.IsStrengthMirror && !deviceInfo.UseHeadlessBikeTheme;
                // The separator above warm-up is shown if any of the sliders, quality or TV tuner
                // rows is shown.
                ShowWarmupSeparator.Value = ShowSliders.Value || ShowQuality.Value || (televisionTunerService.IsAvailable == true);
                // Max Speed
                SelectedMaxTreadmillSpeed.Changed += OnMaxTreadmillSpeedChanged;
                // Feature Enabling
                if (DashboardNonConnectedUtils.GetMockTypeFromConsole(currentConsoleService) != MockType.SPINNING_BIKE)
                {
                    EnableActivePulseSettings(workoutFeatureService);
                    EnableSmartAdjustSettings(workoutFeatureService);
                }

                ShowMaxTreadmillSpeed.Value = ShouldShowMaxTreadmillSpeed(); 
                SetPulseText();

                // Not awaited; the constructor returns while the preferred language loads, and
                // failures go to InitializeCaptionLanguagesException.
                InitializeCaptionLanguages(CaptionLanguagesData).SafeFireAndForget(false, InitializeCaptionLanguagesException);
            }
            finally
            {
                // Runs even if a step above throws, so the handlers are always registered once
                // construction ends.
                RegisterChangeHandlers();
            }
        }

        /// <summary>
        /// Only an exception whose exact type is ConnectivityException shows the sync error dialog,
        /// which closes the screen when confirmed; subclasses and other errors are dropped here.
        /// </summary>
        private void InitializeCaptionLanguagesException(Exception ex)
        {
            if (ex.GetType() == typeof(ConnectivityException))
            {
                this.ShowSimpleConfirmationDialog(AppStrings.error,
                                             AppStrings.settings_sync_error,
                                             null,
                                             string.Empty,
                                             AppStrings.ok,
                                             DoClose,
                                             null,
                                             false,
                                             true,
                                             "",
                                             null,
                                             ErrorCode.SYNC_ERROR.HumanReadable(),
                                             true,
                                             true);
            }
        }

        /// <summary>
        /// Fills the "{0}" slot of both descriptions with the kind of control the console offers.
        /// Speed plus incline gives different words for each description; speed alone, or
        /// resistance or gear, gives the same word to both. With no console info the default texts
        /// stay as they are, and with none of these abilities the slot is replaced by an empty
        /// string.
        /// </summary>
        private void SetPulseText()
        {
            var consoleInfo = currentConsoleService?.Console?.ConsoleInfo;
            string activeSpeedIncline = string.Empty;
            string smartMeanSpeed = string.Empty;
            if (consoleInfo == null)
            {
                return;
            }

            if (consoleInfo.CanSetKph && consoleInfo.CanSetIncline)
            {
                activeSpeedIncline = AppStrings.inworkout_settings_speed_and_incline;
                smartMeanSpeed = AppStrings.inworkout_settings_speed_or_incline;
            }
            else if (consoleInfo.CanSetKph)
            {
                smartMeanSpeed = activeSpeedIncline = AppStrings.inworkout_settings_speed;
            }
            else if (consoleInfo.CanSetResistance || consoleInfo.CanSetGear)
            {
                smartMeanSpeed = activeSpeedIncline = AppStrings.inworkout_settings_resistance;
            }
            SmartHRtrainingViewDescription.Value = AppStrings.inworkout_settings_smart_hr_description.Replace("{0}", activeSpeedIncline);
            SmartAdjustViewDescription.Value = AppStrings.inworkout_settings_smartadjust_description.Replace("{0}", smartMeanSpeed);
        }

        /// <summary>
        /// The max speed row is hidden for non-connected strength consoles and for aerobic
        /// machines; an unknown console type counts as not aerobic.
        /// </summary>
        private bool ShouldShowMaxTreadmillSpeed()
        {
            bool isAerobicMachine, isNonConnected;
            var workoutMachineType = currentConsoleService.CurrentConsoleType;
            isAerobicMachine = workoutMachineType != null && workoutMachineType.GetValueOrDefault().IsAerobicMachine();
            isNonConnected = currentConsoleService.Console is NonconnectedStrengthFitnessConsole;
            return !isNonConnected && !isAerobicMachine;
        }

        /// <summary>
        /// Must be called after construction; IsLoaded becomes true even when loading the speed
        /// fails, since InitializeMaxTreadmillSpeed logs and swallows its errors.
        /// </summary>
        public async Task Init()
        {
            await InitializeMaxTreadmillSpeed().ConfigureAwait(false);
            IsLoaded.Value = true;
        }

        /// <summary>
        /// Adds three entries built with 1, 3 and 5 as their second argument and selects the one
        /// whose Minutes equals currentMinutes. If nothing matches, for example 2 minutes, the
        /// second entry is selected.
        /// </summary>
        private void InitializeInterval(ObservableCollection<WorkoutIntervalSpinnerModel> model, INC<WorkoutIntervalSpinnerModel> current, int currentMinutes)
        {
            model.Add(new WorkoutIntervalSpinnerModel(0, 1));
            model.Add(new WorkoutIntervalSpinnerModel(1, 3));
            model.Add(new WorkoutIntervalSpinnerModel(2, 5));

            foreach (var workoutIntervalSpinnerModel in model)
            {
                if (workoutIntervalSpinnerModel.Minutes != currentMinutes)
                {
                    continue;
                }

                current.Value = workoutIntervalSpinnerModel;
                return;
            }

            current.Value = model[1];
        }

        /// <summary>
        /// Leaves captions off when the flag manager is missing or the captions flag is off, and
        /// also on a strength mirror without the mirror flag.
        /// </summary>
        private async Task InitializeCaptionLanguages(ObservableCollection<CaptionLanguageSpinnerModel> languageModelsCollection)
        {
            var noCcMirrorSupport = IsStrengthMirror && !(featureFlagManager?.IsFeatureEnabled(FeatureFlags.ClosedCaptioningMirrorEnabled) ?? false);
            if (!(featureFlagManager?.IsFeatureEnabled(FeatureFlags.ClosedCaptioningEnabled) ?? false) || noCcMirrorSupport)
            {
                ClosedCaptionsFeatureEnabled.Value = false;
                return;
            }

            var languageModels = closedCaptionsSettings.ClosedCaptionsLanguages;
            if (languageModels == null)
            {
                Log.Warn("ClosedCaptions", "languages shouldn't be null.");
                SelectedCaptionLanguage.Value = null;
                ClosedCaptionsFeatureEnabled.Value = false;
                return;
            }

            // The spinner index is the language's position in the settings list.
            for (int i = 0; i < languageModels.Count; i++)
            {
                ClosedCaptionLanguage language = languageModels[i];
                CaptionLanguageSpinnerModel model = new CaptionLanguageSpinnerModel(i, language);
                languageModelsCollection.Add(model);
            }

            var preferredLanguage = await closedCaptionsSettings.GetPreferredLanguage().ConfigureAwait(false);
            // A stored preference that matches no listed code leaves the selection null, and an
            // empty list does too; either way captions are turned off below.
            SelectedCaptionLanguage.Value = preferredLanguage != null ? languageModelsCollection.FirstOrDefault(model => model.Language.LanguageCode == preferredLanguage.LanguageCode) : languageModelsCollection.FirstOrDefault(); 
            ClosedCaptionsFeatureEnabled.Value = SelectedCaptionLanguage.Value != null;
        }

        /// <summary>
        /// Stores the choice back in seconds, for example 5 minutes becomes 300.
        /// </summary>
        private void OnWarmupChanged(object sender, EventArgs e)
        {
            workoutSettings.WarmUpSeconds = SelectedWarmup.Value.Minutes * 60;
        }

        private void OnCaptionLanguageChanged(object sender, EventArgs e)
        {
            if (SelectedCaptionLanguage?.Value?.Language == null)
            {
                return;
            }
            // The save is started but not awaited, so this handler returns before the preference
            // is stored.
            closedCaptionsSettings.SavePreferredLanguage(SelectedCaptionLanguage.Value.Language).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs after the street view toggle changes. If switching it off would leave fewer than
        /// two views on, it is switched back on and the method returns; setting it back runs this
        /// handler again with the value on, which keeps the flag set. Otherwise the StreetView flag
        /// is added to or removed from MapCycleViews.
        /// </summary>
        [DependsOn(nameof(StreetViewEnabled))]
        private void StreetViewUpdate()
        {
            if (!StreetViewEnabled.Value && !AreTwoCyclesSelected())
            {
                StreetViewEnabled.Value = true;
                return;
            }

            if (StreetViewEnabled.Value)
            {
                localSettings.MapCycleViews |= MapView.StreetView;
            }
            else
            {
                localSettings.MapCycleViews &= ~MapView.StreetView;
            }
        }

        /// <summary>
        /// Same rule as StreetViewUpdate for the Map flag: a change that would leave one view on is
        /// undone instead of saved.
        /// </summary>
        [DependsOn(nameof(MapViewEnabled))]
        private void MapViewUpdate()
        {
            if (!MapViewEnabled.Value && !AreTwoCyclesSelected())
            {
                MapViewEnabled.Value = true;
                return;
            }

            if (MapViewEnabled.Value)
            {
                localSettings.MapCycleViews |= MapView.Map;
            }
            else
            {
                localSettings.MapCycleViews &= ~MapView.Map;
            }
        }

        /// <summary>
        /// Same rule as StreetViewUpdate for the Satellite flag.
        /// </summary>
        [DependsOn(nameof(SatelliteViewEnabled))]
        private void SatelliteViewUpdate()
        {
            if (!SatelliteViewEnabled.Value && !AreTwoCyclesSelected())
            {
                SatelliteViewEnabled.Value = true;
                return;
            }

            if (SatelliteViewEnabled.Value)
            {
                localSettings.MapCycleViews |= MapView.Satellite;
            }
            else
            {
                localSettings.MapCycleViews &= ~MapView.Satellite;
            }
        }

        /// <summary>
        /// Counts the views as they are after the toggle. With all three on, turning one off leaves
        /// 2 and is allowed; with two on, turning one off leaves 1, so this returns false and sets
        /// Message as a side effect.
        /// </summary>
        public bool AreTwoCyclesSelected()
        {
            int count = new[] { StreetViewEnabled.Value, MapViewEnabled.Value, SatelliteViewEnabled.Value }.Count(x => x);
            if (count < 2)
            {
                Message.Value = AppStrings.settings_map_view_need_two_cycles;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each change of the sliders toggle is written straight to workout settings.
        /// </summary>
        [DependsOn(nameof(ShowSlidersEnabled))]
        private void ShowSlidersValueUpdated()
        {
            workoutSettings.ShowSliders = ShowSlidersEnabled.Value;
        }

        /// <summary>
        /// Turning SmartAdjust off also turns Active Pulse off when it is on, so Active Pulse is
        /// never left on without SmartAdjust.
        /// </summary>
        [DependsOn(nameof(SmartAdjustEnabled))]
        private void ToggleSmartAdjust()
        {
            if (!SmartAdjustEnabled.Value && SmartHRtrainingViewEnabled.Value)
            {
                SmartHRtrainingViewClicked.Execute(null); //setting to false
            }
            personalTrainingSettings.SmartAdjustEnabled = SmartAdjustEnabled.Value;
        }

        /// <summary>
        /// The other half of that rule: turning Active Pulse on also turns SmartAdjust on first,
        /// then the new state is stored.
        /// </summary>
        [DependsOn(nameof(SmartHRtrainingViewEnabled))]
        private void DoSwapHRZonesEnabled()
        {
            if (SmartHRtrainingViewEnabled.Value && !SmartAdjustEnabled.Value)
            {
                SmartAdjustViewClicked.Execute(null);
            }
            personalTrainingSettings.ActivePulseEnabled = SmartHRtrainingViewEnabled.Value;
        }

        /// <summary>
        /// Removes every handler and subscription added in the constructor and empties the option
        /// lists; the caption subscription is not null-checked because the constructor always
        /// assigns it.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            SelectedWarmup.Changed -= OnWarmupChanged;
            selectedCaptionLanguageChangedSubscription.Dispose();
            selectedCaptionLanguageChangedSubscription = null;
            userSettingsRefreshedSubscription?.Dispose();
            userSettingsRefreshedSubscription = null;
            SelectedMaxTreadmillSpeed.Changed -= OnMaxTreadmillSpeedChanged;
            WarmupData?.Clear();
            MaxTreadmillSpeedData?.Clear();
            UnregisterChangeHandlers();
        }

        private void DoOpenHeartRateZoneScreen()
        {
            // Opens the heart rate zone screen when the zones row is tapped.
            this.ShowViewModel<MyHeartRateZoneViewModel>();
        }

        /// <summary>
        /// The argument is ignored; both toggles are reread from personal training settings, which
        /// can run ToggleSmartAdjust and DoSwapHRZonesEnabled when handlers are registered.
        /// </summary>
        private void UpdateWithUserSettings(object x)
        {
            SmartAdjustEnabled.Value = personalTrainingSettings.SmartAdjustEnabled;
            SmartHRtrainingViewEnabled.Value = personalTrainingSettings.ActivePulseEnabled;
        }

        /// <summary>
        /// With no active console machine type the flag keeps its default false, which hides
        /// SmartAdjust.
        /// </summary>
        private void EnableSmartAdjustSettings(IWorkoutFeatureService workoutFeatureService)
        {
            var consoleType = currentConsoleService?.ActiveConsole?.ConsoleInfo?.MachineType;
            if (consoleType != null)
            {
                SmartAdjustFeatureEnabled = workoutFeatureService.IsSmartAdjustAvailable(consoleType, true);
            }
        }

        /// <summary>
        /// Same check as EnableSmartAdjustSettings, for Active Pulse.
        /// </summary>
        private void EnableActivePulseSettings(IWorkoutFeatureService workoutFeatureService)
        {
            var consoleType = currentConsoleService?.ActiveConsole?.ConsoleInfo?.MachineType;
            if (consoleType != null)
            {
                ActivePulseFeatureEnabled = workoutFeatureService.IsActivePulseAvailable(consoleType, true);
            }
        }

        /// <summary>
        /// Builds one option per rounding step, both ends included. With a step of 0.5 in mph: (15
        /// - 4) * 2 + 1 = 23 options, from 4.0 to 15.0, each index equal to its position.
        /// </summary>
        private void PopulateMaxTreadmillOptions()
        {
            double count = ((MaximumMaxTreadmillSpeed - MinimumMaxTreadmillSpeed) * (1 / RoundingStep)) + 1;
            for (var increment = 0; increment < count; increment++)
            {
                SpeedSpinnerModel speedModel = new SpeedSpinnerModel(increment, MinimumMaxTreadmillSpeed + (increment * RoundingStep), localSettings.IsMetric);
                MaxTreadmillSpeedData.Add(speedModel);
            }
            // Until Init loads the saved value, the highest speed is selected.
            SelectedMaxTreadmillSpeed.Value = MaxTreadmillSpeedData.Last();
        }

        private async Task InitializeMaxTreadmillSpeed()
        {
            try
            {
                // The server stores the speed in meters per second; it is converted to mph, or to
                // kph when the unit system is metric.
                var apiSpeedInMps = (await fenrevioApi.CurrentlyAuthenticatedUser.GetWorkoutScalingSettings(fenrevioApi)).MaxTreadmillMPS;
                var isMetric = localSettings.IsMetric;
                var speedInPreferredUnit = UnitUtil.EnsureMph(SpeedUnit.SPEED_METERS_SECOND, apiSpeedInMps);
                if (isMetric)
                {
                    speedInPreferredUnit = UnitUtil.EnsureKph(SpeedUnit.SPEED_METERS_SECOND, apiSpeedInMps);
                }
                var precisionFactoringFactor = 1 / RoundingStep;
                // Rounds to the nearest step so the value lands on an option. With a step of 0.5
                // in mph, 10.2 becomes round(20.4) / 2 = 10.0.
                speedInPreferredUnit = (Math.Round(speedInPreferredUnit * precisionFactoringFactor) / precisionFactoringFactor);

                // The option index is the distance from the minimum in steps: (10.0 - 4) * 2 = 12,
                // which is the 10.0 entry; speeds below the range clamp to 0 and above it to the
                // last index.
                var usableInitialOption = (speedInPreferredUnit - MinimumMaxTreadmillSpeed) * precisionFactoringFactor;
                var maximumPossibleOption = (MaximumMaxTreadmillSpeed - MinimumMaxTreadmillSpeed) * precisionFactoringFactor;

                var indexPosition = (int)MathUtils.Clamp(usableInitialOption, 0, maximumPossibleOption);
                if (MaxTreadmillSpeedData.CountSafe() > 0 && indexPosition < MaxTreadmillSpeedData.CountSafe())
                {
                    // OnMaxTreadmillSpeedChanged is already subscribed at this point, so a change
                    // here also goes through SaveMaxTreadmillSpeed.
                    SelectedMaxTreadmillSpeed.Value = MaxTreadmillSpeedData[indexPosition];
                }
            }
            catch (Exception e)
            {
                // On any failure the selection stays at the highest speed set by
                // PopulateMaxTreadmillOptions.
                Log.Error("Settings", "Unable to retrieve Max Treadmill Speed: " + e.Message, e);
            }
        }

        /// <summary>
        /// The save task is not awaited; SaveMaxTreadmillSpeed catches and logs its own errors.
        /// </summary>
        private void OnMaxTreadmillSpeedChanged(object sender, EventArgs e)
        {
            SaveMaxTreadmillSpeed();
        }

        /// <summary>
        /// Converts the chosen mph or kph value back to meters per second, writes it into the
        /// user's cached scaling settings, then sends those settings to the API.
        /// </summary>
        private async Task SaveMaxTreadmillSpeed()
        {
            if (SelectedMaxTreadmillSpeed.Value == null)
            {
                return;
            }
            try
            {
                var isMetric = localSettings.IsMetric;
                var selectedMaxTreadmillSpeedInMps = isMetric ? UnitUtil.EnsureMps(SpeedUnit.SPEED_KILOMETERS_HOUR, SelectedMaxTreadmillSpeed.Value.Speed) : UnitUtil.EnsureMps(SpeedUnit.SPEED_MILES_HOUR, SelectedMaxTreadmillSpeed.Value.Speed);
                fenrevioApi.CurrentlyAuthenticatedUser.WorkoutScalingSettings.MaxTreadmillMPS = selectedMaxTreadmillSpeedInMps;
                await fenrevioApi.CurrentlyAuthenticatedUser.UpdateWorkoutScalingSettings(fenrevioApi);
            }
            catch(Exception e)
            {
                Log.Error("Settings", e.Message);
            }
        }
    }
}
