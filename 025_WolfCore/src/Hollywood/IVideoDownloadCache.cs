using System;
using System.Threading.Tasks;
using Shire.Core.Util;

namespace Wolf.Core.Hollywood
{
    public interface IVideoDownloadCache : IDisposable
    {
        /// <summary>
        /// Download and cache/or retrieve the found cached video path
        /// </summary> 
        Task<string> DownloadOrRetrieveCachedVodVideoPath(string workoutId);
        IObservable<IDownloadUpdate> WhenDownloadProgressChanged { get; }
    }
}
