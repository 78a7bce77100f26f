using Shire.Core.Api.Tuner;
using System;
using System.Threading.Tasks;

namespace Wolf.Core.Services
{
    /// <summary>
    /// Reports tuner availability through a nullable flag and a task, so callers can either poll
    /// IsAvailable or await IsAvailableCheck before making tuner calls.
    /// </summary>
    public interface ITelevisionTunerService
    {
        /// <summary>
        /// Obtains a new url needed to operate the TelevisionTunerService
        /// </summary>
        void UpdateUrl();

        /// <summary>
        /// Is not null after the first attempt to obtain the urls for the Television Tuner Api is completed. 
        /// True if successfully initialized. 
        /// False if ready, but had some problem initializing.
        /// </summary>
        bool? IsAvailable { get; }

        /// <summary>
        /// Is complete after the first attempt completes. 
        /// Always attempts to get the Tuner Api's urls.
        /// </summary>
        Task IsAvailableCheck { get; }

        /// <summary>
        /// Wraps a function and checks if it's availible before attepmting to call a method from Shire's ITunerApi,
        /// Logs the attempt eresult of the attempt to the analytics's, then sucessfully returns the repsonse to the caller.
        /// </summary>
        /// <param name="func">The function to the ITunerAPi method you want it to call</param>
        /// <param name="methodName">The name of the method for that function, for example nameof(ITunerAPi.GetLaunchUri)</param>
        /// <returns></returns>
        Task<Response> AwaitAndLogResponse(Func<ITunerApi, Task<Response>> func, string methodName);

        /// <summary>
        /// Gives the stream address as a string, so callers should await this rather than build the
        /// address themselves.
        /// </summary>
        Task<string> GetStreamUri();
    }

}
