/*
 * Sends one video-view event for the given video id.
 */
using System.Net.Http;
using fenreVio.Api.Support;
using System.Threading.Tasks;

namespace fenreVio.Api.Brightcove
{
    public interface IBrightcoveMetricsService
    {
        Task SendVideoView(string videoId);
    }
}
