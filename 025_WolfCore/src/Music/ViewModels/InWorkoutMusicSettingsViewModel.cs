/*
 * Backs the music page of the in-workout audio settings. On construction it copies the user's
 * toggle, builds the station list from the music service's selectable stations, and subscribes to
 * music-state and trainer-select changes. Selecting a station switches the feed, marks that
 * station selected and playing, and stores it as the signed-in user's preferred station. Toggling
 * saves the user setting. Both actions publish InWorkoutMusicSettingsActionMessage, and the
 * visibility of the station changer and the trainer-select text is worked out again from the
 * toggle, the trainer-select flag and the station count. Dispose ends both subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using fenreVio.Api;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.FieldBinding;
using MvvmCross.Plugins.Messenger;
using Shire.Core.Music.FeedFm;
using Wolf.Core.Media;
using Wolf.Core.Media.Services;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels;

namespace Wolf.Core.Music.ViewModels
{
    /// <summary>
    /// The music page of the in-workout audio settings: the music toggle and the station changer.
    /// Each action is told to the audio settings screen (InWorkoutMusicSettingsActionMessage), which
    /// shows the station loading and restarts its auto-dismiss countdown.
    /// </summary>
    public class InWorkoutMusicSettingsViewModel : BaseViewModel
    {
        public class InWorkoutMusicSettingsActionMessage : MvxMessage
        {
            public bool StationIsLoading { get; }
            public bool ShouldChangeMusicState { get; }

            /// <summary>
            /// ShouldChangeMusicState defaults to true; the page passes false after a toggle and
            /// after a failed station change.
            /// </summary>
            public InWorkoutMusicSettingsActionMessage(object sender, bool stationIsLoading, bool shouldChangeMusicState = true) : base(sender)
            {
                StationIsLoading = stationIsLoading;
                ShouldChangeMusicState = shouldChangeMusicState;
            }
        }

        private const string Tag = "Music";

        private readonly IMediaService mediaService;
        private readonly IFeedFmToggleSettingService feedFmToggleSettingService;
        private readonly IFeedFmAvailabilityService feedFmAvailabilityService;
        private readonly IMvxMessenger mvxMessenger;
        private IDisposable musicStateSub;
        private IDisposable trainerSelectSub;

        public readonly INC<bool> FeedFmEnabledByUser = new NC<bool>();
        public readonly INC<MusicState> FeedFmMusicState = new NC<MusicState>(MusicState.NotLoaded);
        public readonly INC<bool> StationChangerVisible = new NC<bool>();
        public readonly INC<bool> TrainerSelectStationTextVisible = new NC<bool>();
        public readonly INC<string> YoureListeningToTrainerSelectStation = new NC<string>(AppStrings.feed_fm_simulcast_playing_trainer_select_station);

        public MvxObservableCollection<StationChangerItemViewModel> Stations { get; } = new MvxObservableCollection<StationChangerItemViewModel>();

        /// <summary>
        /// Null when no item is selected, as when the active station is not among the selectable
        /// ones.
        /// </summary>
        public StationChangerItemViewModel CurrentStation => Stations.FirstOrDefault(x => x.Selected.Value);

        public ICommand HandleStationSelected { get; }
        public ICommand FeedFmToggled { get; }

        private IMusicService Music => mediaService?.Music;

        public InWorkoutMusicSettingsViewModel(ILocalSettings localSettings, IMediaService mediaService,
            IFeedFmToggleSettingService feedFmToggleSettingService, IMvxMessenger mvxMessenger = null, IFeedFmAvailabilityService feedFmAvailabilityService = null) : base(localSettings)
        {
            this.mediaService = mediaService;
            this.feedFmToggleSettingService = feedFmToggleSettingService;
            this.feedFmAvailabilityService = feedFmAvailabilityService;
            this.mvxMessenger = mvxMessenger;

            HandleStationSelected = new MvxCommand<StationChangerItemViewModel>(SelectStation);
            FeedFmToggled = new MvxCommand<bool>(ToggleFeedFm);

            // Set before UpdateVisibility runs, which hides both the changer and the
            // trainer-select text while music is off.
            FeedFmEnabledByUser.Value = feedFmToggleSettingService?.FeedFmEnabledForCurrentUser ?? false;
            LoadStations();

            if (Music != null)
            {
                FeedFmMusicState.Value = Music.FeedFmMusicState;
                // The ?. on each observable leaves the subscription null when the service exposes
                // none, and Dispose handles that case.
                musicStateSub = Music.OnFeedFmMusicStateChange?.Subscribe(state => FeedFmMusicState.Value = state);
                trainerSelectSub = Music.CurrentStationIsTrainerSelectChanged?.Subscribe(_ => UpdateVisibility());
            }
            UpdateVisibility();
        }

        /// <summary>
        /// The selectable stations of the music service, in their sort order; the playing one selected.
        /// </summary>
        private void LoadStations()
        {
            Stations.Clear();
            var feedFm = Music?.FeedFm;
            // Sorted by SortOrder with a missing order treated as an empty string, so stations
            // without an order come first.
            var stations = feedFm?.Stations?.Where(x => x.IsSelectableStation) ?? Enumerable.Empty<AudioPlayerStation>();
            foreach (var station in stations.OrderBy(x => x.SortOrder ?? string.Empty))
            {
                var item = new StationChangerItemViewModel(station);
                item.Enabled.Value = true;
                // feedFm cannot be null here: when it is, the station sequence is empty and the
                // loop body never runs.
                item.Selected.Value = station.Id == feedFm.ActiveStation?.Id;
                item.Playing.Value = item.Selected.Value && feedFm.IsPlaying;
                Stations.Add(item);
            }
        }

        private void UpdateVisibility()
        {
            var trainerSelect = Music?.CurrentStationIsTrainerSelect == true;
            TrainerSelectStationTextVisible.Value = FeedFmEnabledByUser.Value && trainerSelect;
            // The changer needs music on, a station that is not trainer-select, at least two
            // stations and the availability service's approval; without an availability service it
            // stays hidden.
            StationChangerVisible.Value = FeedFmEnabledByUser.Value && !trainerSelect && Stations.Count > 1
                && feedFmAvailabilityService?.ShouldShowStationChanger() == true;
        }

        private void SelectStation(StationChangerItemViewModel item)
        {
            var feedFm = Music?.FeedFm;
            // Does nothing for a null item, a missing feed, the already selected station, or when
            // music is turned off.
            if (item == null || feedFm == null || item.Selected.Value || !FeedFmEnabledByUser.Value)
            {
                return;
            }

            // Looked up again by id in the feed's current list; a station no longer there is
            // logged, and nothing is published.
            var station = feedFm.Stations?.FirstOrDefault(x => x.Id == item.Id.Value);
            if (station == null)
            {
                Log.Error(Tag, $"Station {item.Id.Value} is no longer offered.");
                return;
            }

            item.IsLoading.Value = true;
            // Loading is announced before the switch and cleared after it, whether or not the
            // change succeeds.
            mvxMessenger?.Publish(new InWorkoutMusicSettingsActionMessage(this, stationIsLoading: true));

            var changed = feedFm.ChangeToStationWithName(station.InternalName);
            if (changed)
            {
                foreach (var other in Stations)
                {
                    // Only the picked item ends up selected and playing: picking the third of four
                    // stations clears the other three.
                    other.Selected.Value = other == item;
                    other.Playing.Value = other == item;
                }
                // the user's pick is the preferred station the music service plays first in the next workouts
                if (Mvx.TryResolve(out IPersistentMusicSettings musicSettings) && Mvx.TryResolve(out IFenrevioApiService api) && api.CurrentlyAuthenticatedUserId != null)
                {
                    var preferred = musicSettings.UserPreferredStations ?? new Dictionary<string, List<string>>();
                    preferred[api.CurrentlyAuthenticatedUserId] = new List<string> { station.Id };
                    // Assigned back so that the setter stores the dictionary, including a new one
                    // created when none existed.
                    musicSettings.UserPreferredStations = preferred;
                }
            }
            else
            {
                Log.Error(Tag, $"Could not change to station {station.InternalName}.");
            }
            item.IsLoading.Value = false;
            mvxMessenger?.Publish(new InWorkoutMusicSettingsActionMessage(this, stationIsLoading: false, shouldChangeMusicState: changed));
        }

        private void ToggleFeedFm(bool enabled)
        {
            // A repeat of the current value does nothing and publishes nothing.
            if (FeedFmEnabledByUser.Value == enabled)
            {
                return;
            }
            feedFmToggleSettingService?.SetFeedFmToggleSettingForCurrentUser(enabled);
            FeedFmEnabledByUser.Value = enabled;
            // The controls view model is told about the toggle separately from the settings
            // screen's action message.
            mvxMessenger?.Publish(new InWorkoutMusicControlsViewModel.InWorkoutFeedFmMusicToggledMessage(this, enabled));
            UpdateVisibility();
            mvxMessenger?.Publish(new InWorkoutMusicSettingsActionMessage(this, stationIsLoading: false, shouldChangeMusicState: false));
        }

        public override void Dispose()
        {
            musicStateSub?.Dispose();
            musicStateSub = null;
            trainerSelectSub?.Dispose();
            trainerSelectSub = null;
            base.Dispose();
        }
    }
}
