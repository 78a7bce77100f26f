using MvvmCross.Core.ViewModels;
using Shire.Core.Music.FeedFm;
using Shire.Core.ViewModelResolvers;
using Wolf.Core.Music.ViewModels;

namespace Wolf.Core.Music.ViewModelResolvers
{
    /// <summary>
    /// Overrides <see cref="InWorkoutMusicControlsViewModel"/>.
    /// This is optional and sometimes the View shouldn't be overriden at all such as when it is Mvx.IocConstruct()'d
    /// </summary>
    [ViewModelOverride(typeof(InWorkoutMusicControlsViewModel))]
    public class InWorkoutMusicControlsViewModelOverride : IViewModelOverride
    {
        private readonly IFeedFmAvailabilityService feedFmAvailabilityService;

        /// <summary>
        /// Constructs the <see cref="InWorkoutMusicControlsViewModelOverride"/>
        /// </summary>
        public InWorkoutMusicControlsViewModelOverride(IFeedFmAvailabilityService feedFmAvailabilityService)
        {
            this.feedFmAvailabilityService = feedFmAvailabilityService;
        }

        /// <summary>
        /// Overrides <see cref="InWorkoutMusicControlsViewModel"/>
        /// </summary>
        public MvxViewModelRequest OverrideRequest(MvxViewModelRequest request)
        {
            // Swaps in the station-changing audio settings screen only when FeedFm is available
            // for this user and device; otherwise the request passes through unchanged.
            if (feedFmAvailabilityService.ShouldUseStationChangeViewModels())
            {
                request.ViewModelType = typeof(InWorkoutAudioSettingsViewModel);
            }

            // The same request object is returned, mutated in place when overridden.
            return request;
        }
    }
}
