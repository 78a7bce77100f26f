/*
 * Edits the in-workout settings and writes each change straight back to ILocalSettings. The
 * constructor loads the stored map views, warm-up length, video quality and slider choice into
 * bindable fields, builds the warm-up and video-quality choice lists, and only then subscribes to
 * the two selection events. That order keeps the initial selections from writing back to settings.
 * Map-view toggles go through BooleanCycle fields and DependsOn methods that refuse to leave fewer
 * than two views selected. Dispose undoes the event subscriptions.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using fenreVio.Api.Brightcove;
using fenreVio.Video;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.PropertyDependency.Attributes;
using Wolf.Core.ControlModels.SpinnerModels;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.InWorkout.Pages;
using Pelrenia.Core;

namespace Wolf.Core.ViewModels.Settings {
    public class SettingsInWorkoutViewModel : BaseViewModel {
        public readonly INC<bool> IsBuiltIn = new NC<bool>();

        public readonly ObservableCollection<WorkoutIntervalSpinnerModel> WarmupData = new ObservableCollection<WorkoutIntervalSpinnerModel>();

        public readonly ObservableCollection<VideoQualitySpinnerModel> VideoQualityData = new ObservableCollection<VideoQualitySpinnerModel>();

        public INC<WorkoutIntervalSpinnerModel> SelectedWarmup = new NC<WorkoutIntervalSpinnerModel>();

        public INC<VideoQualitySpinnerModel> SelectedVideoQuality = new NC<VideoQualitySpinnerModel>();

        public INC<string> Message = new NC<string>();

        public readonly INC<string> StreetViewText = new NC<string>(AppStrings.street_view);

        /// <summary>
        /// Each map-view flag mirrors one bit of localSettings.MapCycleViews; its Clicked command
        /// flips it and its DependsOn method saves the bit.
        /// </summary>
        public readonly BooleanCycle StreetViewEnabled = new BooleanCycle(false);

        public readonly INC<string> MapViewText = new NC<string>(AppStrings.map_view);

        public readonly BooleanCycle MapViewEnabled = new BooleanCycle(false);

        public readonly INC<string> SatelliteViewText = new NC<string>(AppStrings.satellite_view);

        public readonly BooleanCycle SatelliteViewEnabled = new BooleanCycle(false);

        public readonly INC<string> ShowSlidersText = new NC<string>(AppStrings.show_sliders_title);

        public readonly INC<string> ShowSlidersDescription = new NC<string>(AppStrings.show_sliders_description);

        public readonly BooleanCycle ShowSlidersEnabled = new BooleanCycle(false);

        /// <summary>
        /// Unlike ShowSlidersEnabled, this value is not saved; it only tells the view whether to
        /// offer the slider option at all.
        /// </summary>
        public readonly INC<bool> ShowSliders = new NC<bool>();

        /// <summary>
        /// Each read builds a new command that calls SwitchValue on the matching BooleanCycle.
        /// </summary>
        public ICommand StreetViewClicked
        {
            get { return new MvxCommand(StreetViewEnabled.SwitchValue); }
        }

        public ICommand MapViewClicked
        {
            get { return new MvxCommand(MapViewEnabled.SwitchValue); }
        }

        public ICommand SatelliteViewClicked
        {
            get { return new MvxCommand(SatelliteViewEnabled.SwitchValue); }
        }

        public ICommand ShowSlidersClicked
        {
            get { return new MvxCommand(ShowSlidersEnabled.SwitchValue); }
        }

        public SettingsInWorkoutViewModel(ILocalSettings localSettings) : base(localSettings)
        {
            IsBuiltIn.Value = localSettings.IsBuiltIn;
            this.StreetViewEnabled.Value = this.localSettings.MapCycleViews.HasFlag(MapView.StreetView);
            this.MapViewEnabled.Value = this.localSettings.MapCycleViews.HasFlag(MapView.Map);
            this.SatelliteViewEnabled.Value = this.localSettings.MapCycleViews.HasFlag(MapView.Satellite);
            // Seconds are turned into whole minutes by integer division: 180 gives 3, but 150
            // gives 2, which matches no choice and falls back to 3 minutes.
            InitializeInterval(WarmupData, SelectedWarmup, this.localSettings.WarmUpSeconds / 60);
            InitializeVideoQuality(VideoQualityData, SelectedVideoQuality, localSettings.VideoQuality);
            this.ShowSlidersEnabled.Value = this.localSettings.ShowSliders;
            // False only when the connected console reports the Gemini machine type; with no
            // console or no console info the comparison is false, so sliders are offered.
            this.ShowSliders.Value = !(this.localSettings.Console?.ConsoleInfo?.MachineType == ConsoleType.Gemini);
            // Subscribed after the initial values are set above, so loading does not count as a
            // user change.
            this.SelectedWarmup.Changed += OnWarmupChanged;
            this.SelectedVideoQuality.Changed += OnVideoQualityChanged;
        }

        /// <summary>
        /// Fills the three warm-up choices of 1, 3 and 5 minutes and selects the one equal to
        /// currentMinutes.
        /// </summary>
        private void InitializeInterval(ObservableCollection<WorkoutIntervalSpinnerModel> model, INC<WorkoutIntervalSpinnerModel> current, int currentMinutes)
        {
            model.Add(new WorkoutIntervalSpinnerModel(0, 1));
            model.Add(new WorkoutIntervalSpinnerModel(1, 3));
            model.Add(new WorkoutIntervalSpinnerModel(2, 5));
            foreach (var interval in model)
            {
                if (interval.Minutes == currentMinutes)
                {
                    current.Value = interval;
                    return;
                }
            }

            // No exact match, for example a stored 120 seconds, selects the 3-minute entry.
            current.Value = model[1];
        }

        /// <summary>
        /// Fills the quality choices in High, Medium, Low order and selects the stored quality.
        /// </summary>
        private void InitializeVideoQuality(ObservableCollection<VideoQualitySpinnerModel> model, INC<VideoQualitySpinnerModel> currentModel, VideoSource.Quality currentQuality)
        {
            model.Add(new VideoQualitySpinnerModel(0, VideoSource.Quality.High));
            model.Add(new VideoQualitySpinnerModel(1, VideoSource.Quality.Medium));
            model.Add(new VideoQualitySpinnerModel(2, VideoSource.Quality.Low));
            // Auto is offered only when HLS is reported as supported, and it is always added last.
            if (this.localSettings.CheckForHlsSupport() == HlsSupported.Supported)
            {
                model.Add(new VideoQualitySpinnerModel(3, VideoSource.Quality.Auto));
            }
            foreach (var relation in model)
            {
                if (relation.Quality == currentQuality)
                {
                    currentModel.Value = relation;
                    return;
                }
            }
            // With no match the last entry wins: Auto when HLS is supported, otherwise Low, for
            // example when Auto is stored but HLS is not available.
            currentModel.Value = model.LastOrDefault();
        }

        private void OnWarmupChanged(object sender, EventArgs e)
        {
            // Stored in seconds, so picking the 5-minute entry saves 300.
            this.localSettings.WarmUpSeconds = this.SelectedWarmup.Value.Minutes * 60;
        }

        private void OnVideoQualityChanged(object sender, EventArgs e)
        {
            // Reads the stored quality before the next line overwrites it, so the flag is set
            // whenever the previous stored quality was Auto.
            if (this.localSettings.VideoQuality == VideoSource.Quality.Auto)
            {
                this.localSettings.HasManuallyChangedVideoQualityFromAuto = true;
            }
            this.localSettings.VideoQuality = this.SelectedVideoQuality.Value.Quality;
        }

        /// <summary>
        /// Runs when StreetViewEnabled changes. If the toggle would leave fewer than two views on,
        /// it turns the flag back on and returns without touching MapCycleViews; otherwise it sets
        /// or clears the StreetView bit.
        /// </summary>
        [DependsOn(nameof(StreetViewEnabled))]
        private void StreetViewUpdate()
        {
            if (!AreTwoCyclesSelected())
            {
                this.StreetViewEnabled.Value = true;
                return;
            }
            if (StreetViewEnabled.Value)
            {
                this.localSettings.MapCycleViews |= MapView.StreetView;
            }
            else
            {
                this.localSettings.MapCycleViews &= ~MapView.StreetView;
            }
        }

        /// <summary>
        /// Same rule as StreetViewUpdate for the Map bit: with Map and Satellite on and Street off,
        /// switching Map off gives a count of 1, so Map is switched back on and the warning is
        /// shown.
        /// </summary>
        [DependsOn(nameof(MapViewEnabled))]
        private void MapViewUpdate()
        {
            if (!AreTwoCyclesSelected())
            {
                this.MapViewEnabled.Value = true;
                return;
            }
            if (MapViewEnabled.Value)
            {
                this.localSettings.MapCycleViews |= MapView.Map;
            }
            else
            {
                this.localSettings.MapCycleViews &= ~MapView.Map;
            }
        }

        /// <summary>
        /// Same rule as StreetViewUpdate for the Satellite bit.
        /// </summary>
        [DependsOn(nameof(SatelliteViewEnabled))]
        private void SatelliteViewUpdate()
        {
            if (!AreTwoCyclesSelected())
            {
                this.SatelliteViewEnabled.Value = true;
                return;
            }
            if (SatelliteViewEnabled.Value)
            {
                this.localSettings.MapCycleViews |= MapView.Satellite;
            }
            else
            {
                this.localSettings.MapCycleViews &= ~MapView.Satellite;
            }
        }

        /// <summary>
        /// Counts how many of the three view flags are on. When fewer than two are on it also sets
        /// Message to the warning text, so calling it can change what the view shows.
        /// </summary>
        public bool AreTwoCyclesSelected()
        {
            var selectionCount = new[] { this.StreetViewEnabled.Value, this.MapViewEnabled.Value, this.SatelliteViewEnabled.Value }.Count(x => x);
            if (selectionCount < 2)
            {
                this.Message.Value = AppStrings.settings_map_view_need_two_cycles;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves the slider choice as soon as its toggle changes, without any validation.
        /// </summary>
        [DependsOn(nameof(ShowSlidersEnabled))]
        private void ShowSlidersValueUpdated()
        {
            this.localSettings.ShowSliders = ShowSlidersEnabled.Value;
        }

        /// <summary>
        /// Removes both selection handlers so they stop writing to settings, and empties the choice
        /// lists.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.SelectedWarmup.Changed -= OnWarmupChanged;
            this.SelectedVideoQuality.Changed -= OnVideoQualityChanged;
            this.WarmupData?.Clear();
            this.VideoQualityData?.Clear();
        }
    }
}
