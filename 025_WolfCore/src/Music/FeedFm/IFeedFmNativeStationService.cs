/*
 * Declares a lookup of the FeedFm mix for a given workout.
 */
using Shire.Core.Music.FeedFm;
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Music.FeedFm
{
    public interface IFeedFmNativeStationService
    {
        Mix FeedFmMixForWorkout(Workout workout);
    }
}
