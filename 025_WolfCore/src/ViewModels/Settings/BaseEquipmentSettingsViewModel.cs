/*
 * Backs an equipment settings screen: it fills a fixed six-entry video quality list and saves the
 * chosen entry to local settings, toggles units of measurement through the units service and reads
 * them back from the settings router for display, and writes the TV closed-caption switch back
 * through the router. Init must run with the fromClubOwnerSettings flag before the units label or
 * captions value is meaningful, because every router call passes that flag. Change handlers are
 * registered at the end of construction and unregistered at the end of Dispose, both in finally
 * blocks, so the pair still runs when setup or teardown throws.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.PropertyDependency.Attributes;
using Pelrenia.Core;
using Wolf.Core.Analytics;
using Wolf.Core.ControlModels.SpinnerModels;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Util;
using fenreVio.Api;
using fenreVio.Logger;
using fenreVio.Video;
using System.Collections.ObjectModel;
using System.Linq;
using System.CodeDom.Compiler;
using System.Windows.Input;

namespace Wolf.Core.ViewModels.Settings
{
    public abstract class BaseEquipmentSettingsViewModel : BaseViewModel
    {
        /// <summary>
        /// A new command is built on each read of the property; executing it calls SwitchValue on
        /// TvClosedCaptionsEnabled, which TvClosedCaptionsValueUpdated is declared to depend on.
        /// </summary>
        public ICommand TvClosedCaptionsClicked { get =>
            new MvxCommand(TvClosedCaptionsEnabled.SwitchValue); 
        }

        /// <summary>
        /// Also rebuilt on each read; it runs ToggleUnitOfMeasurement asynchronously.
        /// </summary>
        public ICommand DoUnitOfMeasurement { get =>
            new MvxAsyncCommand(ToggleUnitOfMeasurement);
        }

        /// <summary>
        /// Filled once in the constructor with six entries, indexed 0 to 5 from Auto down to
        /// UltraLow, and cleared on Dispose.
        /// </summary>
        public readonly ObservableCollection<VideoQualitySpinnerModel> VideoQualityData = new ObservableCollection<VideoQualitySpinnerModel>();

        /// <summary>
        /// Set by Init and after every toggle to the text built by FormattedUnitOfMeasurement.
        /// </summary>
        public readonly INC<string> UnitOfMeasurementContent = new NC<string>();
        public readonly INC<VideoQualitySpinnerModel> SelectedVideoQuality = new NC<VideoQualitySpinnerModel>();

        public readonly INC<string> WorkoutClosedCaptionsTitle = new NC<string>();
        public readonly INC<string> TvClosedCaptionsTitle = new NC<string>();

        public readonly BooleanCycle TvClosedCaptionsEnabled = new BooleanCycle(false);

        public readonly INC<bool> ShowQuality = new NC<bool>();

        public BooleanCycle ClosedCaptionsFeatureEnabled = new BooleanCycle(false);

        /// <summary>
        /// Set by Init and passed to every settings router and units call, so those calls are told
        /// which settings scope to use.
        /// </summary>
        public readonly INC<bool> FromClubOwnerSettings = new NC<bool>();

        public virtual string UnitOfMeasurementTitle { get; }

        /// <summary>
        /// Only an IsAvailable that equals true reports the tuner as available.
        /// </summary>
        public bool TelevisionTunerAvailable => televisionTunerService.IsAvailable == true;

        protected readonly ISettingsRouter settingsRouter;

        private readonly ITelevisionTunerService televisionTunerService;
        private readonly IWolfAnalytics wolfAnalytics;
        private readonly ISetUnitsService setUnitsService;
        protected readonly IFenrevioApiService fenrevioApi;

        public BaseEquipmentSettingsViewModel(ILocalSettings localSettings,
                                              ISettingsRouter settingsRouter,
                                              IFenrevioApiService fenrevioApi,
                                              ITelevisionTunerService televisionTunerService,
                                              IWolfAnalytics wolfAnalytics,
                                              ISetUnitsService setUnitsService) : base(localSettings)
        {
            try
            {
                this.televisionTunerService = televisionTunerService;
                this.settingsRouter = settingsRouter;
                this.fenrevioApi = fenrevioApi;
                this.wolfAnalytics = wolfAnalytics;
                this.setUnitsService = setUnitsService;

                InitializeVideoQuality(
                    VideoQualityData,
                    SelectedVideoQuality,
                    localSettings.VideoQuality
                );

                // The initial selection is made before this subscription, so restoring the saved
                // quality is not written straight back through OnVideoQualityChanged.
                SelectedVideoQuality.Changed += OnVideoQualityChanged;
            }
            finally
            {
                // Runs even if the setup above throws.
                RegisterChangeHandlers();
            }
        }

        public virtual async Task Init(bool fromClubOwnerSettings)
        {
            FromClubOwnerSettings.Value = fromClubOwnerSettings;
            // FromClubOwnerSettings is assigned first because this lookup and the units lookup
            // both read it.
            TvClosedCaptionsEnabled.Value = settingsRouter.GetShowTvClosedCaptions(FromClubOwnerSettings.Value);

            try
            {
                UnitOfMeasurementContent.Value = FormattedUnitOfMeasurement(await settingsRouter.GetIsMetric(FromClubOwnerSettings.Value).ConfigureAwait(false));
            }
            catch (Exception)
            {
                // Any failure, from the router or from formatting, is logged and swallowed;
                // UnitOfMeasurementContent keeps its previous value and Init still completes.
                Log.Error("Settings", "EquipmentInfoViewModel Init() - Unable to update units of measurement");
            }
        }

        private void InitializeVideoQuality(ObservableCollection<VideoQualitySpinnerModel> models, INC<VideoQualitySpinnerModel> currentModel, VideoQuality currentQuality)
        {
            // Quality is shown only on a built-in device whose console is not known to be a club
            // unit; if the console service, console or its info is null, the ?. chain yields null,
            // null != true is true, and a built-in device still shows the option.
            ShowQuality.Value = deviceInfo.IsBuiltIn && currentConsoleService?.Console?.ConsoleInfo?.IsClubUnit != true;

            // The index passed with each entry matches its position in the list.
            models.Add(new VideoQualitySpinnerModel(0, VideoQuality.Auto));
            models.Add(new VideoQualitySpinnerModel(1, VideoQuality.Ultra));
            models.Add(new VideoQualitySpinnerModel(2, VideoQuality.High));
            models.Add(new VideoQualitySpinnerModel(3, VideoQuality.Medium));
            models.Add(new VideoQualitySpinnerModel(4, VideoQuality.Low));
            models.Add(new VideoQualitySpinnerModel(5, VideoQuality.UltraLow));

            // The first entry whose Quality equals the saved value becomes the selection.
            foreach (var model in models)
            {
                if (model.Quality == currentQuality)
                {
                    currentModel.Value = model;
                    return;
                }
            }

            // A saved value matching none of the six falls back to the last entry, UltraLow; the
            // list is never empty here, so LastOrDefault does not return null.
            currentModel.Value = models.LastOrDefault();
        }

        private void OnVideoQualityChanged(object sender, EventArgs e)
        {
            // Persists the selected entry's quality to local settings on every selection change.
            localSettings.VideoQuality = SelectedVideoQuality.Value.Quality;
        }

        private async Task ToggleUnitOfMeasurement()
        {
            var clubOwner = FromClubOwnerSettings.Value;

            // Reads the stored value, writes its opposite, then reads it back, so the label shows
            // what was actually stored. Example: a stored false leads to SetUnits(true,
            // clubOwner); if the re-read returns true, the metric text is shown and no rower
            // dialog appears.
            var isMetric = await settingsRouter.GetIsMetric(clubOwner).ConfigureAwait(false);
            await setUnitsService.SetUnits(!isMetric, clubOwner);
            isMetric = await settingsRouter.GetIsMetric(clubOwner).ConfigureAwait(false);
            UnitOfMeasurementContent.Value = FormattedUnitOfMeasurement(isMetric);
            CheckForAndDisplayRowerMessage(isMetric);

            // Sent only after the label and any dialog are handled; an exception earlier in the
            // method skips it.
            await wolfAnalytics.ChangedUoM().ConfigureAwait(false);
        }

        /// <summary>
        /// Produces "&lt;unit name&gt; (&lt;speed unit&gt;)" with the speed abbreviation
        /// upper-cased: mph for standard, kph for metric.
        /// </summary>
        protected string FormattedUnitOfMeasurement(bool isMetric) =>
            !isMetric
                ? string.Format("{0} ({1})", AppStrings.settings_unit_standard, AppStrings.mph.ToUpper())
                : string.Format("{0} ({1})", AppStrings.settings_unit_metric, AppStrings.kph.ToUpper());

        private void CheckForAndDisplayRowerMessage(bool isMetric)
        {
            // && binds tighter than ||, so this returns for any console that is neither CrewRower
            // nor Rower, and for metric on any console; the dialog appears only when a rower
            // console ends up on standard units.
            if (currentConsoleService.ConsoleType != ConsoleType.CrewRower && currentConsoleService.ConsoleType != ConsoleType.Rower || isMetric) { return; }

            ShowSimpleConfirmationDialog(this,
                new Dialogs.SimpleConfirmation.ConfirmationInitializationData(
                AppStrings.settings_equipment_info,
                AppStrings.rower_workout_data_metric,
                AppStrings.ok.ToUpper(),
                false, false));
        }

#region Change Handling
#region Cleanup functions

        /// <summary>
        /// Writes the current switch value to the router under the same club-owner scope that Init
        /// read it from.
        /// </summary>
        [DependsOn(nameof(TvClosedCaptionsEnabled))]
        public void TvClosedCaptionsValueUpdated() => 
            settingsRouter.SetShowTvClosedCaptions(TvClosedCaptionsEnabled.Value, FromClubOwnerSettings.Value);

        public override void Dispose()
        {
            try
            {
                base.Dispose();

                // Removes the handler added in the constructor, then empties the quality list.
                SelectedVideoQuality.Changed -= OnVideoQualityChanged;

                VideoQualityData?.Clear();
            }
            finally
            {
                // In finally, so the handlers registered at construction are released even if the
                // steps above throw.
                UnregisterChangeHandlers();
            }
        }
#endregion
#endregion
    }
}
