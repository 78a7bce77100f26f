using Refit;
using fenreVio.Logger;

namespace Shire.Core.Api.Tuner
{
    public static class TunerApiService
    {
        /// <summary>
        /// "/v1" is appended as is, so a trailing slash in url gives "//v1". Returns null when
        /// Refit rejects the URL, so callers must check for it.
        /// </summary>
        public static ITunerApi Factory(string url)
        {
            string fullUrl = url + "/v1";

            try
            {
                return RestService.For<ITunerApi>(fullUrl);
            }
            catch (System.FormatException fe)
            {
                Log.Warn("Tuner", $"TunerApiService could not make RestService for '{fullUrl}'", fe);
                return null;
            }
        }
    }
}
