/*
 * Declares a Refit HTTP client that fetches a cohort by workout id from GET
 * /v1/cohort/{workoutId}, and a service exposing that client together with a cache service.
 */
using Shire.Core.Api.FenreVio.DataObjects;
using System.Threading.Tasks;
using UnitConversion;
using fenreVio.Api.Util;
using Refit;

namespace fenreVio.Api.Juno
{
    public interface IIFitJunoApi
    {
        [Get("/v1/cohort/{workoutId}")]
        [Headers("Authorization: Bearer")]
        Task<Cohort> GetCohorts(string workoutId);
    }

    public interface IIFitJunoApiService
    {
        IBlobCacheService CacheService { get; }

        IIFitJunoApi Service { get; }
    }
}
