namespace Shire.Core.Services.Competition
{
    /// <summary>
    /// A participant as the post-workout page reads it (moved here from CompetitionCohortRetriever, which stays out
    /// of the build, so that the leaderboard's web-view provider has it).
    /// </summary>
    public static class CompetitionParticipantExtensions
    {
        /// <summary>
        /// Anonymous object with lowercase names, shaped for serialization after the workout.
        /// </summary>
        public static object PostWorkoutParticipantClean(this CompetitionParticipant participant)
        {
            var clean = new
            {
                name = participant.Name,
                age = participant.Age,
                gender = participant.Gender,
                id = participant.UserId,
                rank = participant.Rank,
                avatar = participant.AvatarUrl,
                distance = participant.TotalDistance,
                type = participant.Type.ToString()
            };
            return clean;
        }
    }
}
