using fenreVio.Api.DataObjects;
using Shire.Core.Api.FenreVio.DataObjects;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Shire.Core.Services.Competition
{
    /// <summary>
    /// Cohorts holds what LoadParticipants loaded. Trainer workouts are not split, while Distance
    /// and Time workouts are split evenly over distance or time, with the excluded rates set to 0.
    /// Loading can throw IOException or CohortRetrievalException.
    /// </summary>
    public interface INativeCompetitionDatabase
    {
        /// <summary>
        /// Contains the list of competition participants (cohorts).
        /// Formatting - The competition splits based on equal distribution of either the workout Distance or WorkoutTime. The excluding workout rates will be 0 in those splits.
        /// Note: The competition splits non-distributed workout rates.
        /// </summary>
        List<CompetitionParticipant> Cohorts { get; }

        /// <summary>
        /// Loads the participants (category and name).
        /// The current workout type (Trainer, Distance, or Time) will determine whether split (trainer will not be split, while the latter two will be evenly split).
        /// </summary>
        /// <param name="workout">Determines the cohorts loaded.</param>
        /// <exception cref="IOException">Thrown if an error occurs while performing an I/O.</exception>
        /// <exception cref="CohortRetrievalException">Thrown when creation of cohort fails.</exception>
        Task<List<CompetitionParticipant>> LoadParticipants(Workout workout);
    }
}
