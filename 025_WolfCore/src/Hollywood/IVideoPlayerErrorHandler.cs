/*
 * Declares an asynchronous handler for exceptions raised by the video player.
 */
using System;
using System.Threading.Tasks;

namespace Wolf.Core.Hollywood
{
    public interface IVideoPlayerErrorHandler
    {
        Task HandleVideoPlayerError(Exception exception);
    }
}
