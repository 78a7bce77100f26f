using fenreVio.Api.DataObjects;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Shire.Core.Services.Competition
{
    /// <summary>
    /// Returns a list of participants for one workout. Callers should be ready for the list to be
    /// empty.
    /// </summary>
    public interface ICompetitionCohortRetriever
    {
        /// <summary>
        /// Returns the list of competition participants based on the workout.
        /// </summary>
        /// <param name="workout">The workout to get the cohort for</param>
        /// <returns>Competition cohorts for the given workout</returns>
        Task<List<CompetitionParticipant>> GetCompetitionCohort(Workout workout);
    }
}
