/*
 * Assembles the participant list for a competition: first the trainer built from the workout's
 * controls, then the logged-in user, then the cohort when the NativeLeaderboardCohortEnabled flag
 * is on. The same list is also stored in Cohorts, replacing any earlier load.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;

namespace Shire.Core.Services.Competition
{
    public class NativeCompetitionDatabase : INativeCompetitionDatabase
    {
        private IFenrevioApiService fenrevioApi;
        private readonly ICurrentConsoleService consoleService;

        private readonly IWorkoutControlToParticipantConverter controlConverter;

        private readonly ICompetitionCohortRetriever cohortRetriever;

        public List<CompetitionParticipant> Cohorts { get; set; } = new List<CompetitionParticipant>();

        private readonly IFeatureFlagManager featureFlagManager;

        public NativeCompetitionDatabase(IFenrevioApiService fenrevioApi, ICurrentConsoleService consoleService, IWorkoutControlToParticipantConverter controlConverter, IFeatureFlagManager featureFlagManager, ICompetitionCohortRetriever cohortRetriever)
        {
            this.fenrevioApi = fenrevioApi;
            this.consoleService = consoleService;
            this.controlConverter = controlConverter;
            this.cohortRetriever = cohortRetriever;
            this.featureFlagManager = featureFlagManager;
        }

        public async Task<List<CompetitionParticipant>> LoadParticipants(Workout workout)
        {
            var participants = new List<CompetitionParticipant>();

            // The trainer's ProgressPercent of 0 and the user's of 1 stay in place when no cohort
            // is added, because NativeCompetitionService only recomputes progress for more than
            // two participants.
            var trainer = await controlConverter.Create(workout, consoleService, fenrevioApi);
            trainer.ProgressPercent = 0;
            participants.Add(trainer);

            // The name is the first name alone when the last name is null or empty, otherwise the
            // first name plus the last initial; for example Ann and Lee give "Ann L.". Stats
            // starts as an empty list that the service appends to on each time update.
            var user = new CompetitionParticipant()
            {
                UserId = fenrevioApi.CurrentlyAuthenticatedUser.Id,
                Name = string.IsNullOrEmpty(fenrevioApi.CurrentlyAuthenticatedUser.Lastname)
                    ? $"{fenrevioApi.CurrentlyAuthenticatedUser.Firstname}"
                    : $"{fenrevioApi.CurrentlyAuthenticatedUser.Firstname} {fenrevioApi.CurrentlyAuthenticatedUser.Lastname[0]}.",
                AvatarUrl = fenrevioApi.CurrentlyAuthenticatedUser.ImageUrl,
                Type = ParticipantType.You,
                ProgressPercent = 1,
                ProgressOpacity = 0.8,
                Stats = new ParticipantStats(),
            };
            participants.Add(user);

            // The order matters: the service treats a list of exactly two as trainer and user
            // only.
            if (featureFlagManager.IsFeatureEnabled(FeatureFlags.NativeLeaderboardCohortEnabled, false))
            {
                var everyoneElse = await cohortRetriever.GetCompetitionCohort(workout);

                participants.AddRange(everyoneElse);
            }
            Cohorts = participants;

            return participants;
        }
    }
}
