using fenreVio.Api.DataObjects;
using Shire.Core.Api.FenreVio.DataObjects;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Shire.Core.Services.Competition
{
    /// <summary>
    /// Cohorts are loaded only once per StartCompetitionAsync. A license change in settings takes
    /// effect only after a new start. ParticipantsUpdated fires on each change to Participants.
    /// </summary>
    public interface INativeCompetitionService
    {
        /// <summary>
        /// The list of current competition participants.
        /// </summary>
        List<CompetitionParticipant> Participants { get; }

        /// <summary>
        /// Observes each time the participants are updated.
        /// </summary>
        IObservable<bool> ParticipantsUpdated { get; }

        /// <summary>
        /// Starts a new competition, taking in workout object.
        /// Note: Cohors are loaded once per start. Updates to license in settings does NOT pull latest cohorts.
        /// </summary>
        /// <param name="workout">Starts a competition with the given workout.</param>
        /// <exception cref="RequestFailedException">Thrown when a request was completed, but did not succeed.</exception>
        /// <exception cref="WorkoutDisconnectedException">Thrown when the workout is not connected. This could be because a machine disconnected or the</exception>
        Task StartCompetitionAsync(Workout workout);

        /// <summary>
        /// This is a plain settable flag, so set it before starting a competition if it should
        /// apply to that run.
        /// </summary>
        bool IsGoogleMap { get; set; }

        /// <summary>
        /// Ends the competition.
        /// </summary>
        /// <param name="workoutFinished">True if workout finishs, False if workout is interrupted.</param>
        void EndCompetition(bool workoutFinished);
    }
}
