using Shire.Core.Ble.Headphone;
using fenreVio.Api.DataObjects;
using MvvmCross.Platform;

namespace Shire.Core.Music.FeedFm
{
    public interface IFeedFmAvailabilityService {
        /// <summary>
        /// Music may be enabled for one workout and not another, so the check takes the workout.
        /// </summary>
        bool IsFeedFmFeatureEnabledForWorkout(Workout workout);

        bool IsFeedFmFeatureEnabledForDevice();

        bool ShouldUseStationChangeViewModels();

        bool ShouldShowStationChanger();

        bool IsFeedFmTrainerSelectFeatureEnabledForDevice();

        bool IsFeedFmTrainerFavoritesFeatureEnabledForDevice();

        /// <summary>
        /// Whether music starts enabled for a user who has not chosen.
        /// </summary>
        bool GetDefaultEnabledState();
    }
}
