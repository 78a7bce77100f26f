/*
 * Declares an async, cancellable test that picks a video quality for workout playback.
 */
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Video;

namespace Wolf.Core.Hollywood
{
    public interface IWorkoutVideoSpeedTest
    {
        Task<VideoQuality> DetermineVideoQuality(CancellationToken token);
    }
}
