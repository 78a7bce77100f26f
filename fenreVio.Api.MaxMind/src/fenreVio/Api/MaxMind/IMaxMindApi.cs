/*
 * Declares the country lookup for Refit's generated client; its bare Basic header is filled in by
 * the authenticating handler.
 */
using System.Net.Http;
using System.Threading.Tasks;
using fenreVio.Api.MaxMind.DataObjects;
using Refit;

namespace fenreVio.Api.MaxMind
{
    public interface IMaxMindApi
    {
        [Headers("Authorization: Basic")]
        [Get("/country/me")]
        Task<CountryResponse> GetCountryResponse();
    }

    public interface IMaxMindApiService
    {
        IMaxMindApi Service { get; }
    }
}
