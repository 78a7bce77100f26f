/*
 * Checks asynchronously whether the video currently in a given player has captions.
 */
using fenreVio.Video;
using System.Threading.Tasks;

namespace Wolf.Core
{
    public interface IClosedCaptionsLanguagesDetector
    {
        Task<bool> CurrentVideoHasCaptions(fenreVio.Video.ICombinedAudioVideoPlayer videoPlayer);
    }
}
