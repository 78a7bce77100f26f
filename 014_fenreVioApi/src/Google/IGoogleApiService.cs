using Akavache;

namespace fenreVio.Api.Google
{
    /// <summary>
    /// The maps web services client (places, geocoding, directions) with the cache the map screens
    /// keep their images in.
    /// </summary>
    public interface IGoogleApiService
    {
        IBlobCache Cache { get; }

        IGoogleApi Service { get; }

        /// <summary>The key every request carries.</summary>
        string Key { get; }

        /// <summary>Language of the returned names and addresses; null leaves it to the service.</summary>
        string Language { get; }
    }
}
